/*
 * Shared sprite loading for sprite resources. Load resolves the id through
 * ResourcesManager.GetString to a Resources path, loads the Sprite, records id and language, then
 * lets the subclass apply it through UpdateResource.
 */
using UnityEngine;

namespace RALBEDOR.Translations
{
    /// <summary>
    /// Provides structure for any script that uses a resources, like images or audio
    /// </summary>
    public abstract class ResourceSprite : Resource
    {
        protected int lastId = 0;
        protected Sprite originalSprite;

        protected override void Load(int language)
        {

            // Reloads when forced with -2, when nothing is loaded yet, or when the language
            // changed since the last load.
            if (language == -2 || originalSprite == null || lastLanguage != TranslationsLanguages.ActiveLanguage)
            {
                string path = ResourcesManager.GetString(id);
                lastId = id;
                originalSprite = Resources.Load<Sprite>(path);
                lastLanguage = TranslationsLanguages.ActiveLanguage;
                UpdateResource();
            }
        }

        protected abstract void UpdateResource();
    }
}
