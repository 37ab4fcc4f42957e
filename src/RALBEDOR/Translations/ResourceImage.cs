using UnityEngine;
using UnityEngine.UI;

namespace RALBEDOR.Translations
{
    /// <summary>
    /// UI Image resource. Definee the id of the image in the resources file and the script will change the image depending of the actual language.
    /// </summary>
    [RequireComponent(typeof(Image))]
    [ExecuteInEditMode]
	public class ResourceImage : ResourceSprite
	{
		private Image image;

		protected override void Awake()
		{
            // Starting equal to id means OnValidate reloads only after the id is edited.
            lastId = id;
			image = GetComponent<Image>();
		}


		void OnValidate()
		{
			if (image == null)
			{
				image = GetComponent<Image>();
			}
            // Only in edit mode. -2 forces ResourceSprite.Load to fetch the new path even when the
            // language has not changed.
            if (!Application.isPlaying && lastId != id)
            {
                Load(-2);
            }
        }

        protected override void UpdateResource()
        {
            // Null means the path from the resources file loaded nothing, including the
            // placeholder returned for an unknown id.
            if (originalSprite != null)
            {
                image.sprite = originalSprite;
            }
            else
            {
                Debug.LogError("Image does not exist. Insert the correct image path in the resources file."+"\n\n",this);
                image.sprite = null;
            }
        }
    }
}
