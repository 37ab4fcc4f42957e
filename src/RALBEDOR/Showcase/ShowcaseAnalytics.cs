/*
 * Sends signed GET requests to the configured server, one to record a showcase game click and one
 * to fetch the list of showcase games. Each request first tries to reload the two config assets
 * and the saved platform user IDs, then hashes a string of game identifier, request class id,
 * device id, timestamp and the config secret with SHA-1 and sends it beside the same values so the
 * server can rebuild it. The list request drives the downloader's state and hands the response
 * text to it for parsing.
 */
using System.Collections;
using UnityEngine;

namespace RALBEDOR.Showcase
{
	public static class ShowcaseAnalytics
	{
        static RALBEDORConfig config;
        static ShowcaseConfig showcaseConfig;

        static string baseData;
        static string facebookID;
        static string googleID;
        static string appleID;

        /// <summary>
        /// Stops after logging an error when either asset is missing; the user IDs then keep
        /// whatever values they had.
        /// </summary>
        static void InitConfigs()
        {
            config = Resources.Load("RALBEDOR/config") as RALBEDORConfig;
            if (config == null)
            {
                Debug.LogError("No config file found under 'Resources/RALBEDOR'. Create a new" +
                								" config file from the 'RALBEDOR>Cydenex Analytics' menu.");
                return;
            }

            showcaseConfig = Resources.Load("RALBEDOR/showcaseConfig") as ShowcaseConfig;
            if (showcaseConfig == null)
            {
                Debug.LogError("No Showcase config file found under 'Resources/RALBEDOR'. Create a new" +
                                                " config file from the 'RALBEDOR>Cydenex Showcase' menu.");
                return;
            }

            var data = new SaveGame<RALBEDORData>(new RALBEDORData(), "RalbedorData").Load();
            facebookID = data.facebookUserId;
            googleID = data.googleUserId;
            appleID = data.appleUserId;
        }

        static string DeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        static string BaseData(string classID, string dui, System.DateTime curDate)
        {
            // Same format as the cdt parameter, which carries this timestamp to the server.
            string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");

            return config.gameIdentifier + classID + dui + time + config.secret;
        }

        /// <summary>
		/// Sends information on the user click on one of the showcase game boxes.
		/// </summary>
		/// <returns>The showcase click.</returns>
		/// <param name="showcaseGameId">Selected Showcase Game Identifier.</param>
		public static IEnumerator SendShowcaseClick(int showcaseGameId)
		{
			InitConfigs();

            // Class id 18 marks a click request; 17 in GetShowcaseGames marks the list request.
            string classId = "18";
            System.DateTime curDate = System.DateTime.Now;
            string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");

			string baseData = BaseData(classId, DeviceId(), curDate);

			// The click hash also covers the game id, appended as its decimal text, so game 7 adds
			// "7" to the base string.
			string clientHash = CydenexSHA1.SHA1Sum(baseData + showcaseGameId);

            // Every parameter starts with '&', so config.URL must already contain a query string.
            string post_url = config.URL +
                "&gid=" + WWW.EscapeURL(config.gameIdentifier) +
                    "&cid=" + WWW.EscapeURL(classId) +
                    "&cha=" + WWW.EscapeURL(clientHash) +
                    "&ufb=" + WWW.EscapeURL(facebookID) +
                    "&ugo=" + WWW.EscapeURL(googleID) +
                    "&uap=" + WWW.EscapeURL(appleID) +
                    "&uim=" + DeviceId() +
                    "&cdt=" + WWW.EscapeURL(time) +
                    "&sgi=" + WWW.EscapeURL(showcaseGameId.ToString());

            // Send the request to the URL
            WWW hs_post = new WWW(post_url);
            yield return hs_post;
            // Disposed once the response arrives; the click request's response is not read.
            hs_post.Dispose();
		}

        /// <summary>
        /// Gets and parses the showcase games available for the game and user.
        /// </summary>
        /// <returns>The showcase games.</returns>
        /// <param name="downloader">Showcase game downloader object.</param>
        public static IEnumerator GetShowcaseGames(ShowcaseDownloader downloader)
        {
            InitConfigs();
            
            string classId = "17";
            System.DateTime curDate = System.DateTime.Now;
            string time = curDate.ToString("yyyy-MM-dd HH:mm:ss");

            string baseData = BaseData(classId, DeviceId(), curDate);

            string clientHash = CydenexSHA1.SHA1Sum(baseData);

            string post_url = config.URL +
                    "&gid=" + WWW.EscapeURL(config.gameIdentifier) +
                    "&cid=" + WWW.EscapeURL(classId) +
                    "&cha=" + WWW.EscapeURL(clientHash) +
                    "&ufb=" + WWW.EscapeURL(facebookID) +
                    "&ugo=" + WWW.EscapeURL(googleID) +
                    "&uap=" + WWW.EscapeURL(appleID) +
                    "&uim=" + DeviceId() +
                    "&cdt=" + WWW.EscapeURL(time);

            // The downloader's state moves from Downloading to Error, Parsing or Nothing depending
            // on the result.
            downloader.downloadState = DownloadStates.Downloading;
            // Send the request to the site and create a download object to get the result.
            WWW hs_post = new WWW(post_url);
            yield return hs_post; // Wait until the download is done

            if (hs_post.error != null)
            {
                downloader.downloadState = DownloadStates.Error;
            }
            else
            {
                if (!string.IsNullOrEmpty(hs_post.text))
                {
                    if (downloader != null)
                    {
                        downloader.downloadState = DownloadStates.Parsing;
                        // The icon base is the config URL cut down to scheme, host and port, which
                        // HandleShowcaseResponse joins with the configured image path.
                        downloader.HandleShowcaseResponse(hs_post.text, new System.Uri(config.URL).GetLeftPart(System.UriPartial.Authority),
                                                          showcaseConfig.imagePath);
                    }
                    
                }
                else
                {
                    // An empty body means no showcase games, kept apart from a request error.
                    downloader.downloadState = DownloadStates.Nothing;
                }
            }
            hs_post.Dispose();
        }
    }
}
