/*
 * Fetches the showcase game list once and keeps it across scene loads for other screens to read.
 * Awake starts a coroutine that waits for the analytics login flag and runs
 * ShowcaseAnalytics.GetShowcaseGames, which calls back into HandleShowcaseResponse to fill
 * showcaseItems and start one icon download per item. It then polls until every item has an icon,
 * sets downloadState to Done and raises onDownloadComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RALBEDOR.Showcase
{
    public class ShowcaseDownloader : MonoBehaviour
    {

        #region Properties
        [SerializeField]
        public List<ShowcaseItem> showcaseItems;

        [HideInInspector]
        public DownloadStates downloadState;

        public Action onDownloadComplete;
        #endregion

        public void Awake()
        {
            DontDestroyOnLoad(this);
            showcaseItems = new List<ShowcaseItem>();
            downloadState = DownloadStates.NotStarted;
            StartCoroutine(DownloadShowcase());
        }

        /// <summary>
        /// Check if the connection is going well and start the actual download of Showcase games.
        /// </summary>
        /// <returns>Coroutine.</returns>
        private IEnumerator DownloadShowcase()
        {
            while (!CydenexAnalytics.loggedInServer)
            {
                yield return null;
            }

            // Waits for the request and its parsing; icon downloads started during parsing are
            // still running afterwards.
            yield return StartCoroutine(ShowcaseAnalytics
                .GetShowcaseGames(this));

            bool imagePending = false;
            // Polls every 0.1 s until no item lacks an icon; it waits at least once even with no
            // items.
            do
            {
                imagePending = false;
                for (int i = 0; i < showcaseItems.Count; i++)
                {
                    if (showcaseItems[i].icon == null)
                        imagePending = true;
                }

                yield return new WaitForSeconds(0.1f);

            } while (imagePending);
            

            downloadState = DownloadStates.Done;

            if (onDownloadComplete != null)
                onDownloadComplete();
        }

        public void HandleShowcaseResponse(string postText, string serverURL, string imagePath)
        {
            // The response is a flat '|' list read six fields per game: id, name, description
            // tags, store URL, icon file name and featured flag, so
            // "7|Name|<English=Hi>|u|a.png|1" gives one featured game with id 7.
            string[] textValues = postText.Split('|');
            ShowcaseItem item = new ShowcaseItem();

            // Clearing replaces any earlier list with the new response.
            showcaseItems.Clear();

            for (int i = 0; i < textValues.Length; i++)
            {
                int n = i % 6;
                switch (n)
                {
                    case 0:
                        item = new ShowcaseItem();
                        if (!string.IsNullOrEmpty(textValues[i]))
                        {
                            // int.Parse throws on non-numeric text; an empty id becomes -1.
                            item.gameID = int.Parse(textValues[i]);
                        }
                        else
                        {
                            item.gameID = -1;
                        }
                        break;

                    case 1:
                        item.gameName = textValues[i];
                        break;

                    case 2:
                        item.FullDescription = textValues[i];
                        break;

                    case 3:
                        item.storeURL = textValues[i];
                        break;

                    case 4:
                        // Icon URL is the server authority, then the image path, then '/' and the
                        // file name.
                        string iconURL = serverURL + imagePath + "/" + textValues[i];
                        LoadShowcaseIcon(iconURL, item);
                        break;

                    case 5:
                        if (!string.IsNullOrEmpty(textValues[i]))
                        {
                            if (int.Parse(textValues[i]) >= 1)
                            {
                                item.featured = true;
                            }
                            else
                            {
                                item.featured = false;
                            }
                        }
                        else
                        {
                            item.featured = false;
                        }

                        // Items are added only on their sixth field, so a trailing incomplete
                        // group is dropped.
                        showcaseItems.Add(item);

                        item = null;
                        break;
                }
            }
        }

        private void LoadShowcaseIcon(string url, ShowcaseItem item)
        {
            StartCoroutine(DownloadIconFromServer(url, item));
        }

        private IEnumerator DownloadIconFromServer(string url, ShowcaseItem item)
        {
            WWW imageDownload = new WWW(url);

            yield return imageDownload;

            if (imageDownload != null)
            {
                // Writes into the shared item object, which is how the polling loop sees the icon
                // arrive.
                item.icon = imageDownload.texture;
            }
            imageDownload.Dispose();
        }
    }
}
