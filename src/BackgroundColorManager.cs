/*
 * Tints the attached sprite with the current character's colour from the shop listing, fading from
 * whatever colour it has now. Any code can invoke the static ChangeColor action to make every
 * enabled instance fade over transitionTime, while enabling an instance snaps the colour at once.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class BackgroundColorManager : MonoBehaviour 
{
	/// <summary>
	/// Loaded from Resources on first access through CharactersInfo and then shared by all
	/// instances.
	/// </summary>
	static CharacterShopItem[] charactersInfo;

	public static CharacterShopItem[] CharactersInfo
	{
		get {
			if (charactersInfo == null)
			{
				ShopItemListing shopListing = Resources.Load<ShopItemListing>("CebolaJumpShopListing");
				charactersInfo = shopListing.CharacterItens;
			}
			return charactersInfo;
		}
	}

	public static System.Action ChangeColor;

    SpriteRenderer sRenderer;

    [SerializeField]
    private float transitionTime = 1;

    void OnEnable()
    {
        sRenderer = GetComponent<SpriteRenderer>();
        // With a duration of 0 the fade loop never runs, so the final colour is set in the same
        // frame.
        SetColor(0);

        // Removing first keeps the handler registered at most once.
        ChangeColor -= SetColor;
        ChangeColor += SetColor;
    }

    void OnDisable()
    {
        ChangeColor -= SetColor;
    }

    void SetColor()
    {
        SetColor(transitionTime);
    }

    void SetColor(float totalTime)
    {
        Color finalColor = new Color(0.8235294f, 0.6392157f, 0.54509807f, 1f);

		// Falls back to the fixed default colour when the saved character index is past the end of
		// the listing.
		if (ApplicationModel.SaveData.CurrentCharacter < CharactersInfo.Length)
		{
			 finalColor = CharactersInfo[ApplicationModel.SaveData.CurrentCharacter].charColor;
		}

        StartCoroutine(SetColorAnimation(finalColor, totalTime));
    }

    IEnumerator SetColorAnimation(Color finalColor, float totalTime)
    {
        float time = 0;
        Color startColor = sRenderer.color;
        
        while (time < totalTime)
        {
            time += Time.deltaTime;
            sRenderer.color = Color.Lerp(startColor, finalColor, time / totalTime);

            yield return null;
        }

        sRenderer.color = finalColor;
    }
}
