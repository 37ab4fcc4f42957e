/*
 * Scrolls a vertical column of randomly chosen background sprites and recycles them so the column
 * never runs out. OnEnable seats this object on top of baseSprite and builds a chain of tiles,
 * each nested under the previous one and stacked above it, enough to cover the camera collider's
 * height. LateUpdate moves the root by speed and, once its trailing edge passes a line well below
 * the camera, shifts every tile up one place and gives the top tile a new random sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    [SerializeField]
    float spacing;

    SpriteRenderer spriteRenderer;
    [SerializeField] BoxCollider2D cameraCollider;
    int parts;

    [SerializeField]
    protected float speed = -1;

    [SerializeField] SpriteRenderer baseSprite;
    [SerializeField] Sprite[] possibleBackgrounds;
    List<SpriteRenderer> activeBackgrounds;

    protected virtual void OnEnable()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        // Puts this object's centre half its own height above the top of baseSprite, so the two
        // edges meet.
        transform.position = new Vector3(transform.position.x, baseSprite.bounds.max.y + spriteRenderer.bounds.extents.y, transform.position.z);

        float min = float.PositiveInfinity;

        for (int i = 0; i < possibleBackgrounds.Length; i++)
        {
            if (min > possibleBackgrounds[i].bounds.size.y)
            {
                min = possibleBackgrounds[i].bounds.size.y;
            }
        }

        // Enough tiles of the shortest sprite to span the camera: a collider 10 units tall with a
        // shortest sprite of 4 gives 3 parts, and the loop below adds one more.
        parts = Mathf.CeilToInt(cameraCollider.bounds.size.y / min);

        // Includes this object's own Transform at index 0, which is why existing children are read
        // from t[i + 1].
        Transform[] t = gameObject.GetComponentsInChildren<Transform>();

        activeBackgrounds = new List<SpriteRenderer>();
        activeBackgrounds.Add(spriteRenderer);

        for (int i = 0; i < parts + 1; i++)            
        {
            if (t.Length - 1 <= i) // need to clone
            {
                GameObject t_obj = t.Length > i + 1 ? t[i].gameObject : new GameObject(gameObject.name + " " + i);
                t_obj.transform.parent = activeBackgrounds[activeBackgrounds.Count - 1].transform;
                
                SpriteRenderer s = t_obj.AddComponent<SpriteRenderer>();
                s.sprite = possibleBackgrounds[Random.Range(0, possibleBackgrounds.Length)];

                t_obj.transform.localPosition = Vector3.zero;
                // Local offset above the parent tile: the parent's half height plus this sprite's
                // half height plus spacing.
                t_obj.transform.localPosition = new Vector3(0, activeBackgrounds[activeBackgrounds.Count - 1].bounds.extents.y + (s.sprite.bounds.extents.y + spacing), 0);

                s.sortingOrder = spriteRenderer.sortingOrder;
                s.sortingLayerID = spriteRenderer.sortingLayerID;
                activeBackgrounds.Add(s);
            }
            else
            {
                if (t[i + 1].name != gameObject.name)
                {
                    GameObject t_obj = t[i + 1].gameObject;
                    
                    SpriteRenderer s = t_obj.GetComponent<SpriteRenderer>();
                    s.sprite = possibleBackgrounds[Random.Range(0, possibleBackgrounds.Length)];

                    t_obj.transform.localPosition = Vector3.zero;
                    t_obj.transform.localPosition = new Vector3(0, s.sprite.bounds.size.y + spacing, 0);

                    s.sortingOrder = spriteRenderer.sortingOrder;
                    s.sortingLayerID = spriteRenderer.sortingLayerID;

                    activeBackgrounds.Add(s);
                }
            }
        }
    }

    protected virtual void LateUpdate()
    {
        gameObject.transform.localPosition += new Vector3(0, speed, 0) * Time.deltaTime;

        // Threshold line five half-heights of the camera collider below its centre; with the
        // camera at y 0 and a collider 10 tall it lies at y -25.
        float camPosY = cameraCollider.transform.position.y - cameraCollider.bounds.extents.y * 5;

        // Picks the root's trailing edge: for negative speed Mathf.Sign(-speed) is 1, so this is
        // the top edge.
        float bgPosY = gameObject.transform.position.y + spriteRenderer.sprite.bounds.extents.y * Mathf.Sign(-speed);

        float dif = speed < 0 ? camPosY - bgPosY : bgPosY - camPosY;

        if (dif > 0 && speed != 0)
        {
            // The root takes the second tile's place, and because the other tiles are its
            // descendants they move with it before being restacked below.
            transform.position = new Vector3(0, activeBackgrounds[1].transform.position.y, 0);

            for (int i = 0; i < activeBackgrounds.Count - 1; i++)
            {
                activeBackgrounds[i].sprite = activeBackgrounds[i + 1].sprite;
            }

            activeBackgrounds[activeBackgrounds.Count - 1].sprite = possibleBackgrounds[Random.Range(0, possibleBackgrounds.Length)];

            for (int i = 1; i < activeBackgrounds.Count; i++)
            {
                Vector3 pos = activeBackgrounds[i].transform.position;
                pos.y = activeBackgrounds[i - 1].bounds.max.y + activeBackgrounds[i].bounds.extents.y;
                activeBackgrounds[i].transform.position = pos;
            }
        }
    }
}
