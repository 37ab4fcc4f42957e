// Stand-in for the Facebook SDK for Unity's result objects (Facebook.Unity): the results that the
// stand-in FB hands to callbacks. The interfaces themselves are declared in src/Facebook/Unity.
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    /// <summary>
    /// A result built from the JSON text of an answer, or from an error message.
    /// </summary>
    internal class ResultBase : IResult
    {
        internal ResultBase(string rawResult, string error = null)
        {
            RawResult = rawResult;
            Error = error;
            ResultDictionary = Json.Deserialize(rawResult) as Dictionary<string, object>;
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }

        /// <summary>
        /// Reads a string value of the answer, or null.
        /// </summary>
        protected string Read(string key)
        {
            object value;
            return ResultDictionary != null && ResultDictionary.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }
    }

    internal sealed class LoginResult : ResultBase, ILoginResult
    {
        internal LoginResult(string rawResult, AccessToken token, string error = null) : base(rawResult, error)
        {
            AccessToken = token;
        }

        public AccessToken AccessToken { get; private set; }
    }

    internal sealed class GraphResult : ResultBase, IGraphResult
    {
        internal GraphResult(string rawResult, string error = null) : base(rawResult, error)
        {
        }

        public IList<object> ResultList { get { return null; } }
        public UnityEngine.Texture2D Texture { get { return null; } }
    }

    internal sealed class AppRequestResult : ResultBase, IAppRequestResult
    {
        internal AppRequestResult(string rawResult, string error = null) : base(rawResult, error)
        {
        }

        public string RequestID { get { return Read("request"); } }

        public IEnumerable<string> To
        {
            get
            {
                var ids = new List<string>();
                object to;
                if (ResultDictionary != null && ResultDictionary.TryGetValue("to", out to) && to is List<object>)
                {
                    foreach (object id in (List<object>)to)
                    {
                        ids.Add(id.ToString());
                    }
                }
                return ids;
            }
        }
    }

    internal sealed class ShareResult : ResultBase, IShareResult
    {
        internal ShareResult(string rawResult, string error = null) : base(rawResult, error)
        {
        }

        public string PostId { get { return Read("id"); } }
    }
}
