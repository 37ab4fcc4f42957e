/*
 * Configures a collectible coin by kind and moves the horizontally moving kind back and forth.
 * SetupCoin resets value, speeds, scale and colour before applying the kind, so a coin set up
 * again keeps no value, speed, scale or colour from its previous kind.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    [HideInInspector] 
	public CoinKinds kind;

    [HideInInspector] 
	private float xSpeed;
	[HideInInspector] 
	private float ySpeed;

    private Vector3 originalSize;

	[HideInInspector]
    public int value = 1;
    
    void Awake()
    {
        // Captured once so each SetupCoin scales from the same base; a base scale of 1 becomes
        // 0.625 for plain coins.
        originalSize = transform.localScale;
    }

    void Update()
    {
        if(kind == CoinKinds.HorizontalMovement)
        {
            transform.position = new Vector2(transform.position.x + xSpeed * Time.deltaTime, transform.position.y + ySpeed * Time.deltaTime);

            // Reverses only while the coin is past x ±2 and still heading outward, so it cannot
            // flip back and forth every frame outside the bounds.
            if (transform.position.x < -2 && xSpeed < 0 ||
                transform.position.x > 2 && xSpeed > 0)
            {
                xSpeed *= -1;
            }
        }
    }

    public void SetupCoin(CoinKinds kind)
    {
        value = 1;
        xSpeed = 0;
        ySpeed = 0;
        transform.localScale = originalSize / 1.6f;
        GetComponentInChildren<SpriteRenderer>().color = Color.white;

        this.kind = kind;
        switch (kind)
        {
            case CoinKinds.Big:
                transform.localScale = originalSize;
                GetComponentInChildren<SpriteRenderer>().color = Color.red;
                value = 5;
                break;
            case CoinKinds.HorizontalMovement:
                xSpeed = 1;
                value = 5;
                GetComponentInChildren<SpriteRenderer>().color = Color.green;
                break;
        }
    }
}
