/*
 * Shows an entry button for the showcase screen once the persistent ShowcaseDownloader has at
 * least one game. If the download is still running it subscribes a callback to onDownloadComplete,
 * otherwise it shows the button at once; ShowButton then picks the featured icon button, drawn
 * from the first game's icon, or the default button, based on the showcase config. Either button
 * only activates the showcase screen object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RALBEDOR.Showcase
{
    public class ShowcaseScreenController : MonoBehaviour
    {
        #region Properties
        [SerializeField]
        private Transform buttonParent;
        [SerializeField]
        private Transform showcaseScreen;
        [SerializeField]
        private Button defaultButton;
        [SerializeField]
        private Button featuredIconButton;

        private ShowcaseDownloader downloader;
        private System.Action downloadComplete;
        #endregion

        #region Events
        void OnEnable()
        {
            // Everything starts hidden so nothing shows when the game list is empty.
            buttonParent.gameObject.SetActive(false);

            defaultButton.gameObject.SetActive(false);
            featuredIconButton.gameObject.SetActive(false);

            defaultButton.onClick.AddListener(() => {
                OpenShowcaseScreen();
            });

            featuredIconButton.onClick.AddListener(() => {
                OpenShowcaseScreen();
            });

            GameObject downloaderObject = GameObject.Find("ShowcaseDownloader");
            downloader = downloaderObject != null ? downloaderObject.GetComponent<ShowcaseDownloader>() : null;
            if (downloader)
            {
                if (downloader.downloadState != DownloadStates.Done)
                {
                    // Stored in a field so OnDisable can unsubscribe the same delegate instance.
                    downloadComplete = () => {
                        // The item count is checked when the callback runs, not now, because the
                        // list is still filling.
                        if (downloader.showcaseItems.Count > 0)
                            ShowButton();
                    };
                    downloader.onDownloadComplete += downloadComplete;
                }
                else if (downloader.showcaseItems.Count > 0)
                {
                    buttonParent.GetComponent<Animator>().enabled = false;
                    ShowButton();
                }
            }
            else
            {
                Debug.LogError("No ShowcaseDownloader object found in the scene. Make sure this " +
                               "prefab is added to this scene or any scenes previous to it.");
            }
        }

        void OnDisable()
        {
            defaultButton.onClick.RemoveAllListeners();
            featuredIconButton.onClick.RemoveAllListeners();
            // downloadComplete is null when the download had already finished; removing null
            // leaves the event unchanged.
            if (downloader)
                downloader.onDownloadComplete -= downloadComplete;
        }
        #endregion

        #region Methods
        private void ShowButton()
        {
            buttonParent.gameObject.SetActive(true);

            // A missing config hides the entry point again after logging.
            var showcaseConfig = Resources.Load("RALBEDOR/showcaseConfig") as ShowcaseConfig;
            if (showcaseConfig == null)
            {
                Debug.LogError("No Showcase config file found under 'Resources/RALBEDOR'. Create a new" +
                                                " config file from the 'RALBEDOR>Cydenex Showcase' menu.");

                buttonParent.gameObject.SetActive(false);
                return;
            }


            // Featured mode needs the first game's icon; if it is missing, or there are no games,
            // the default button is used instead.
            if (showcaseConfig.useFeaturedIcon)
            {
                if (downloader.showcaseItems.Count > 0)
                {
                    Texture2D tex = downloader.showcaseItems[0].icon;
                    if (tex != null)
                    {
                        // Uses the whole texture as the sprite rectangle with the pivot at its
                        // centre.
                        Sprite iconSprite = Sprite.Create(tex,
                                                          new Rect(0f, 0f, tex.width, tex.height),
                                                          new Vector2(0.5f, 0.5f));
                        featuredIconButton.image.sprite = iconSprite;

                        featuredIconButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        defaultButton.gameObject.SetActive(true);
                    }
                }
                else
                {
                    defaultButton.gameObject.SetActive(true);
                }
            }
            else
            {
                defaultButton.gameObject.SetActive(true);
            }
        }

        void OpenShowcaseScreen()
        {
            showcaseScreen.gameObject.SetActive(true);
        }
        #endregion
    }
}
