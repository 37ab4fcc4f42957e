// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, AccessToken,
// IFacebookCallbackHandler): a sign-in service that answers from the local graph file (see
// LocalGraph.cs; path from the environment variable FB_GRAPH_FILE, default
// stubs/Facebook/graph.json). Every answer comes on a later frame, from a runner object that
// survives scene loads. Init and login succeed (login as the graph's "me" with the permissions
// asked for); FB.API answers graph paths; AppRequest answers {"to":[ids]} for the ids given;
// FeedShare succeeds. Each call prints one line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// The SDK's entry points.
    /// </summary>
    public static class FB
    {
        private static int requests;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static string AppId { get { return LocalGraph.AppId; } }

        /// <summary>
        /// Init always succeeds on the next frame and never calls onHideUnity, whereas the SDK
        /// calls that delegate when it shows or hides its own web content over the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            FacebookRunner.Later(() =>
            {
                IsInitialized = true;
                Print("initialized, app " + AppId);
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        /// <summary>
        /// No login dialog is shown, and read and publish logins are handled the same way: every
        /// permission asked for is granted and added to those the same user already holds.
        /// </summary>
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Print("logged out");
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            FacebookRunner.Later(() =>
            {
                string error;
                string answer = LocalGraph.Answer(query, method, formData, out error);
                Print(method + " " + query + (formData != null && formData.Count > 0 ? " " + Json.Serialize(formData) : string.Empty)
                    + (error != null ? " -> error: " + error : string.Empty));
                if (callback != null)
                {
                    callback(new GraphResult(answer, error));
                }
            });
        }

        /// <summary>
        /// filters, excludeIds, maxRecipients, data and title are ignored here; the SDK hands them
        /// to its request dialog, which this stub never shows.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Request(message, to, callback);
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Request(message + " (" + actionType + " " + objectId + ")", to, callback);
        }

        /// <summary>
        /// mediaSource is ignored and no share dialog is shown; the post id is built from the user
        /// id and the counter that app requests also use.
        /// </summary>
        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
            Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            FacebookRunner.Later(() =>
            {
                if (!IsLoggedIn)
                {
                    Print("share refused: not logged in");
                    if (callback != null)
                    {
                        callback(new ShareResult(null, "Not logged in"));
                    }
                    return;
                }
                string postId = AccessToken.CurrentAccessToken.UserId + "_" + (++requests);
                Print("shared to " + (string.IsNullOrEmpty(toId) ? "own feed" : toId) + ": " + linkName + " " + linkCaption + " " + linkDescription
                    + " " + link + " " + picture);
                if (callback != null)
                {
                    callback(new ShareResult(Json.Serialize(new Dictionary<string, object> { { "id", postId }, { "post_id", postId } })));
                }
            });
        }

        /// <summary>
        /// Only prints a line; the SDK logs an app activation event for the app's analytics.
        /// </summary>
        public static void ActivateApp()
        {
            Print("app activated");
        }

        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            List<string> asked = permissions == null ? new List<string>() : permissions.ToList();
            FacebookRunner.Later(() =>
            {
                Dictionary<string, object> me = LocalGraph.Me;
                object id = null;
                if (me == null || !me.TryGetValue("id", out id) || id == null)
                {
                    string error = LocalGraph.LoadError ?? "The graph file has no user id.";
                    Print("login failed: " + error);
                    if (callback != null)
                    {
                        callback(new LoginResult(null, null, error));
                    }
                    return;
                }
                AccessToken previous = AccessToken.CurrentAccessToken;
                IEnumerable<string> granted = previous != null && previous.UserId == id.ToString() ? previous.Permissions.Concat(asked) : asked;
                var token = new AccessToken(id.ToString(), granted.Distinct().ToList());
                AccessToken.CurrentAccessToken = token;
                Print("logged in as " + id + ", permissions: " + (token.Permissions.Any() ? string.Join(",", token.Permissions) : "none"));
                if (callback != null)
                {
                    callback(new LoginResult(Json.Serialize(new Dictionary<string, object>
                    {
                        { "user_id", token.UserId },
                        { "access_token", "local-token-" + token.UserId },
                        { "granted_permissions", token.Permissions.ToList() }
                    }), token));
                }
            });
        }

        private static void Request(string message, IEnumerable<string> to, FacebookDelegate<IAppRequestResult> callback)
        {
            List<string> ids = to == null ? new List<string>() : to.ToList();
            FacebookRunner.Later(() =>
            {
                if (!IsLoggedIn)
                {
                    Print("request refused: not logged in");
                    if (callback != null)
                    {
                        callback(new AppRequestResult(null, "Not logged in"));
                    }
                    return;
                }
                string requestId = (++requests).ToString();
                Print("request " + requestId + " \"" + message + "\" sent to " + ids.Count + " friend(s): " + string.Join(",", ids));
                if (callback != null)
                {
                    callback(new AppRequestResult(Json.Serialize(new Dictionary<string, object>
                    {
                        { "request", requestId },
                        { "to", ids.Cast<object>().ToList() }
                    })));
                }
            });
        }

        private static void Print(string line)
        {
            Debug.Log("[Facebook] " + line);
        }
    }

    /// <summary>
    /// The signed-in user's token: user id and granted permissions. Null when logged out.
    /// </summary>
    public class AccessToken
    {
        /// <summary>
        /// Unlike the SDK's AccessToken, which also carries TokenString and ExpirationTime, this
        /// token holds only the user id and the permissions.
        /// </summary>
        internal AccessToken(string userId, IList<string> permissions)
        {
            UserId = userId;
            Permissions = permissions.ToList().AsReadOnly();
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }
    }

    /// <summary>
    /// The receiver of the SDK's native completion messages; named only.
    /// </summary>
    public interface IFacebookCallbackHandler
    {
    }

    /// <summary>
    /// Runs the stand-in's answers one frame later, on an object kept across scene loads.
    /// </summary>
    internal sealed class FacebookRunner : MonoBehaviour
    {
        private static FacebookRunner instance;

        internal static void Later(Action answer)
        {
            if (instance == null)
            {
                var runner = new GameObject("FacebookStandIn");
                DontDestroyOnLoad(runner);
                instance = runner.AddComponent<FacebookRunner>();
            }
            instance.StartCoroutine(Run(answer));
        }

        private static IEnumerator Run(Action answer)
        {
            yield return null;
            answer();
        }
    }
}
