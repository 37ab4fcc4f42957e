/*
 * Shows one showcase game in a collapsible UI box and sends the user to its store page. Assigning
 * showcaseItem fills the icon, title, localized description and featured background and hooks up
 * the download button, which records the click through ShowcaseAnalytics before opening the store
 * URL. Tapping the box expands it after asking the parent list to shrink the others, or shrinks it
 * when already expanded; height changes are eased coroutines on the LayoutElement, and boxState
 * tracks which phase the box is in.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using RALBEDOR.Translations;

namespace RALBEDOR.Showcase
{
    public class ShowcaseBox : MonoBehaviour
    {
        #region Properties
        [HideInInspector]
        public ShowcaseListManager parentManager;

        Button boxBtn;

        [HideInInspector]
        public BoxStates boxState;

        [SerializeField]
        private Image gameIcon;
        [SerializeField]
        private Text gameTitle;
        [SerializeField]
        private Text desc;
        [SerializeField]
        private Button downloadBtn;
        [SerializeField]
        private Sprite featuredBG;

        private LayoutElement layout;
        private float maxHeight;
        private int serverID = -1;
        /// <summary>
        /// Kept so ShrinkBox can stop an expansion that is still running.
        /// </summary>
        private IEnumerator expandRoutine;

        [HideInInspector]
        public ShowcaseItem showcaseItem
        {
            set { SetupBox(value); }
        }
        #endregion

        #region Events
        void OnEnable()
        {
            boxBtn = GetComponent<Button>();

            boxBtn.onClick.AddListener(() =>
                {
                    ExpandBox();
                });

            layout = GetComponent<LayoutElement>();
            maxHeight = layout.preferredHeight; //set the currect height as the maximum 
            layout.preferredHeight = layout.minHeight; //set the minimum height as the start

            boxState = BoxStates.Shrinked;
        }

		void OnDisable()
		{
			boxBtn.onClick.RemoveAllListeners();
			downloadBtn.onClick.RemoveAllListeners();
		}
        #endregion

        #region Methods
        private void SetupBox(ShowcaseItem item)
        {
            serverID = item.gameID;
            gameIcon.sprite = Sprite.Create(item.icon, 
                                            new Rect(0f, 0f, item.icon.width, item.icon.height),
                                            new Vector2(0.5f, 0.5f));
            gameTitle.text = item.gameName;
            // Description lookup falls back from the active language's enum name to "English",
            // then to any stored entry, then to empty text.
            var languageName = ((TranslationsLanguages.Languages)TranslationsLanguages.ActiveLanguage).ToString();
            if (item.translatedDescriptions.ContainsKey(languageName))
            {
                desc.text = item.translatedDescriptions[languageName];
            }
            else if (item.translatedDescriptions.ContainsKey("English"))
            {
                desc.text = item.translatedDescriptions["English"];
            }
            else if  (item.translatedDescriptions.Count > 0)
            {
                var firstTranslation = item.translatedDescriptions.FirstOrDefault();
                var firstTranslationKey = firstTranslation.Key;
                desc.text = item.translatedDescriptions[firstTranslationKey];
            }
            else
            {
                desc.text = string.Empty;
            }

            if (item.featured)
            {
                GetComponent<Image>().sprite = featuredBG;
            }

            // The listener captures item, so each box opens its own store link.
            downloadBtn.onClick.AddListener(() => {
                RedirectToStore(item);
            });
        }

        void RedirectToStore(ShowcaseItem item)
        {
            StartCoroutine(ShowcaseAnalytics.SendShowcaseClick(item.gameID));

            // An empty store URL opens a fixed fallback address instead.
            if (!string.IsNullOrEmpty(item.storeURL))
            {
                Application.OpenURL(item.storeURL);
            }
            else
            {
                Application.OpenURL("http://www.example");
            }
        }

        private void ExpandBox()
        {
            // Taps during Expanding or Shrinking match neither branch and are ignored.
            if (boxState == BoxStates.Shrinked)
            {
                // Other boxes are shrunk first so they close as this one opens.
                parentManager.CloseAllBoxes();
                StartCoroutine(expandRoutine = ExpandCoroutine());
            }
            else if (boxState == BoxStates.Expanded)
            {
                ShrinkBox();
            }
        }

        public void ShrinkBox()
        {
            // Does nothing for a box that is shrunk or already shrinking; stopping expandRoutine
            // first keeps the two coroutines from both setting the height.
            if (boxState == BoxStates.Expanded || boxState == BoxStates.Expanding)
            {
                StopCoroutine(expandRoutine);
                StartCoroutine(ShrinkCoroutine());
            }
        }

        IEnumerator ExpandCoroutine()
        {
            boxState = BoxStates.Expanding;
            float originalHeight = layout.minHeight;
            float destinationHeight = maxHeight;
            float currentTime = 0;

            do
            {
                // Triple SmoothStep gives a steeper ease-in-out; SmoothStep clamps its fraction,
                // so a frame past boxExpansionTime cannot overshoot.
                layout.preferredHeight = Mathf.SmoothStep(originalHeight, destinationHeight, 
                                                          Mathf.SmoothStep(0, 1, 
                                                                           Mathf.SmoothStep(0, 1, currentTime/parentManager.boxExpansionTime)));
                currentTime += Time.deltaTime;
                yield return null;
            }
            while (currentTime <= parentManager.boxExpansionTime);

            boxState = BoxStates.Expanded;
        }

        IEnumerator ShrinkCoroutine()
        {
            boxState = BoxStates.Shrinking;
            // Starts from the current height, so a box interrupted mid-expansion shrinks from
            // where it stopped rather than jumping to full size.
            float originalHeight = layout.preferredHeight;
            float destinationHeight = layout.minHeight;
            float currentTime = 0;

            do
            {
                layout.preferredHeight = Mathf.SmoothStep(originalHeight, destinationHeight,
                                                          Mathf.SmoothStep(0, 1,
                                                                           Mathf.SmoothStep(0, 1, currentTime / parentManager.boxExpansionTime)));
                currentTime += Time.deltaTime;
                yield return null;
            }
            while (currentTime <= parentManager.boxExpansionTime);

            boxState = BoxStates.Shrinked;
        }
        #endregion
    }
}
