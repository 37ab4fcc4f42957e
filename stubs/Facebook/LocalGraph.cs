// Stand-in for the Facebook Graph API behind FB.API: answers from a local graph file, in memory.
// The file's path comes from the environment variable FB_GRAPH_FILE; without it,
// stubs/Facebook/graph.json relative to the working directory. The file is read when first
// needed and again whenever FB_GRAPH_FILE names another file; posted scores stay in memory.
// File layout (see graph.json): "app" {id, name, logo_url}, "me" and "friends" [{id, name,
// first_name, email, gender, birthday, picture, score}], "invitable_friends" [{id, name,
// first_name, picture}], "achievements" [{id, title, description, image, url}] (the app's) and
// "my_achievements" [achievement ids]. A picture that is not a URL is a file path relative to
// the graph file and is answered as a file: URL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    /// <summary>
    /// The local graph: the signed-in user, friends, invitable friends, scores and achievements.
    /// </summary>
    internal static class LocalGraph
    {
        internal const string FileVariable = "FB_GRAPH_FILE";
        internal const string DefaultFile = "stubs/Facebook/graph.json";
        private const int DefaultLimit = 25;

        private static string loadedPath;
        private static string folder;
        private static Dictionary<string, object> graph;

        /// <summary>
        /// Why the graph file could not be read, or null.
        /// </summary>
        internal static string LoadError { get; private set; }

        internal static string AppId
        {
            get
            {
                Dictionary<string, object> app = Node("app");
                return app != null ? Text(app, "id") : "0";
            }
        }

        internal static Dictionary<string, object> Me { get { return Node("me"); } }

        /// <summary>
        /// Answers a graph request with its JSON text, or sets error and answers the error JSON.
        /// </summary>
        internal static string Answer(string query, HttpMethod method, IDictionary<string, string> formData, out string error)
        {
            error = null;
            if (!Load())
            {
                return Fail(LoadError, out error);
            }
            if (AccessToken.CurrentAccessToken == null)
            {
                return Fail("An active access token must be used to query information about the current user.", out error);
            }

            string path = query ?? string.Empty;
            var args = new Dictionary<string, string>();
            int mark = path.IndexOf('?');
            if (mark >= 0)
            {
                foreach (string pair in path.Substring(mark + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int equals = pair.IndexOf('=');
                    string key = equals < 0 ? pair : pair.Substring(0, equals);
                    args[Uri.UnescapeDataString(key)] = equals < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(equals + 1));
                }
                path = path.Substring(0, mark);
            }
            if (formData != null)
            {
                foreach (KeyValuePair<string, string> pair in formData)
                {
                    args[pair.Key] = pair.Value;
                }
            }
            path = path.Trim('/');
            string[] parts = path.Split('/');
            string node = parts[0] == "me" ? Text(Me, "id") : parts[0];
            string edge = parts.Length > 1 ? parts[1] : null;
            string fieldsArg;
            List<string> fields = args.TryGetValue("fields", out fieldsArg) ? FieldNames(fieldsArg) : null;

            object answer = null;
            if (parts.Length > 2)
            {
                answer = null;
            }
            else if (node == AppId)
            {
                answer = AppAnswer(edge, method, args, fields, path);
            }
            else if (node == Text(Me, "id"))
            {
                answer = MeAnswer(edge, method, args, fields, path);
            }
            else if (edge == null && method == HttpMethod.GET)
            {
                // Any other id is answered only for a plain GET of a friend or invitable friend
                // listed in the file; other nodes and edges give error #803, where the Graph API
                // serves many more.
                Dictionary<string, object> user = Items("friends").Concat(Items("invitable_friends")).FirstOrDefault(u => Text(u, "id") == node);
                answer = user != null ? User(user, fields, "id", "name") : null;
            }
            if (answer == null)
            {
                return Fail("(#803) The local graph has no answer for " + method + " " + query, out error);
            }
            return Json.Serialize(answer);
        }

        private static object MeAnswer(string edge, HttpMethod method, Dictionary<string, string> args, List<string> fields, string path)
        {
            string scoreText;
            switch (edge)
            {
                case null:
                    return method == HttpMethod.GET ? User(Me, fields, "id", "name") : null;
                case "friends":
                    return method == HttpMethod.GET ? Page(Items("friends").Select(u => (object)User(u, fields, "id", "name")).ToList(), args, path) : null;
                case "invitable_friends":
                    return method == HttpMethod.GET ? Page(Items("invitable_friends").Select(u => (object)User(u, fields, "id", "name", "picture")).ToList(), args, path) : null;
                case "achievements":
                    return method == HttpMethod.GET ? Page(MyAchievements(), args, path) : null;
                case "scores":
                    if (method == HttpMethod.POST && args.TryGetValue("score", out scoreText))
                    {
                        long score;
                        if (!long.TryParse(scoreText, NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
                        {
                            return null;
                        }
                        Me["score"] = score;
                        return new Dictionary<string, object> { { "success", true } };
                    }
                    if (method == HttpMethod.DELETE)
                    {
                        Me.Remove("score");
                        return new Dictionary<string, object> { { "success", true } };
                    }
                    return Page(Me.ContainsKey("score") ? new List<object> { ScoreEntry(Me) } : new List<object>(), args, path);
                default:
                    return null;
            }
        }

        private static object AppAnswer(string edge, HttpMethod method, Dictionary<string, string> args, List<string> fields, string path)
        {
            Dictionary<string, object> app = Node("app");
            if (app == null)
            {
                return null;
            }
            switch (edge)
            {
                case null:
                    if (method != HttpMethod.GET)
                    {
                        return null;
                    }
                    var answer = new Dictionary<string, object> { { "id", Text(app, "id") } };
                    foreach (string field in fields ?? new List<string> { "name" })
                    {
                        object value;
                        if (app.TryGetValue(field, out value))
                        {
                            answer[field] = field == "logo_url" ? PictureUrl(value) : value;
                        }
                    }
                    return answer;
                case "achievements":
                    return method == HttpMethod.GET ? Page(AppAchievements().Select(a => (object)Achievement(a)).ToList(), args, path) : null;
                case "scores":
                    if (method == HttpMethod.DELETE)
                    {
                        foreach (Dictionary<string, object> user in Items("friends").Concat(new[] { Me }))
                        {
                            user.Remove("score");
                        }
                        return new Dictionary<string, object> { { "success", true } };
                    }
                    var scores = Items("friends").Concat(new[] { Me }).Where(u => u.ContainsKey("score"))
                        .OrderByDescending(u => Convert.ToInt64(u["score"], CultureInfo.InvariantCulture))
                        .Select(u => (object)ScoreEntry(u)).ToList();
                    return Page(scores, args, path);
                default:
                    return null;
            }
        }

        /// <summary>
        /// A user node with the fields asked for (id always), or with the default fields.
        /// </summary>
        private static Dictionary<string, object> User(Dictionary<string, object> user, List<string> fields, params string[] defaults)
        {
            var answer = new Dictionary<string, object> { { "id", Text(user, "id") } };
            foreach (string field in fields ?? defaults.ToList())
            {
                object value;
                switch (field)
                {
                    case "id":
                        break;
                    case "first_name":
                        // Without a first_name in the file, the first word of name is given
                        // instead, where the Graph API reports the user's own first name.
                        answer[field] = user.TryGetValue(field, out value) ? value : (Text(user, "name") ?? string.Empty).Split(' ')[0];
                        break;
                    case "picture":
                        if (user.TryGetValue("picture", out value))
                        {
                            answer[field] = Picture(value);
                        }
                        break;
                    case "score":
                    case "scores":
                        if (user.ContainsKey("score"))
                        {
                            answer[field] = new Dictionary<string, object> { { "data", new List<object> { ScoreEntry(user) } } };
                        }
                        break;
                    default:
                        if (user.TryGetValue(field, out value))
                        {
                            answer[field] = value;
                        }
                        break;
                }
            }
            return answer;
        }

        private static Dictionary<string, object> ScoreEntry(Dictionary<string, object> user)
        {
            return new Dictionary<string, object>
            {
                { "score", Convert.ToInt64(user["score"], CultureInfo.InvariantCulture) },
                { "user", User(user, null, "id", "name", "first_name", "picture") }
            };
        }

        private static Dictionary<string, object> Achievement(Dictionary<string, object> achievement)
        {
            var answer = new Dictionary<string, object>(achievement);
            object image;
            if (achievement.TryGetValue("image", out image))
            {
                answer["image"] = new List<object> { new Dictionary<string, object> { { "url", PictureUrl(image) } } };
            }
            answer["type"] = "game.achievement";
            return answer;
        }

        private static List<object> MyAchievements()
        {
            var mine = new List<object>();
            object ids;
            if (!graph.TryGetValue("my_achievements", out ids) || !(ids is List<object>))
            {
                return mine;
            }
            foreach (object id in (List<object>)ids)
            {
                Dictionary<string, object> achievement = AppAchievements().FirstOrDefault(a => Text(a, "id") == id.ToString());
                var described = new Dictionary<string, object> { { "id", id.ToString() } };
                if (achievement != null)
                {
                    described["title"] = Text(achievement, "title");
                    described["url"] = Text(achievement, "url");
                }
                mine.Add(new Dictionary<string, object>
                {
                    { "id", Text(Me, "id") + "_" + id },
                    { "type", "games.achieves" },
                    { "data", new Dictionary<string, object> { { "achievement", described } } }
                });
            }
            return mine;
        }

        /// <summary>
        /// One page of a list as the Graph API pages it: "data", and "paging" with cursors (item
        /// indexes), "next" when more follow and "previous" when some come before.
        /// </summary>
        private static Dictionary<string, object> Page(List<object> items, Dictionary<string, string> args, string path)
        {
            int limit = Number(args, "limit") ?? DefaultLimit;
            if (limit <= 0)
            {
                limit = DefaultLimit;
            }
            // Cursors here are item indexes written as decimal text, not the opaque strings the
            // Graph API gives. With 30 items and limit 25, the first page has items 0 to 24,
            // cursors "0" and "24" and next ending in after=24; after=24 gives start 25 and end
            // 30, so items 25 to 29, no next, and previous ending in before=25; before=25 gives
            // end 25 and start 0.
            int? after = Number(args, "after");
            int? before = Number(args, "before");
            int start;
            int end;
            if (after.HasValue)
            {
                start = Math.Min(items.Count, Math.Max(0, after.Value + 1));
                end = Math.Min(items.Count, start + limit);
            }
            else if (before.HasValue)
            {
                end = Math.Min(items.Count, Math.Max(0, before.Value));
                start = Math.Max(0, end - limit);
            }
            else
            {
                start = 0;
                end = Math.Min(items.Count, limit);
            }

            // next and previous are a path and query relative to the graph root, not the full
            // https URLs the Graph API puts in paging.
            string baseQuery = path + "?" + string.Join("&", args.Where(a => a.Key != "after" && a.Key != "before")
                .Select(a => Uri.EscapeDataString(a.Key) + "=" + Uri.EscapeDataString(a.Value)));
            var paging = new Dictionary<string, object>();
            if (end > start)
            {
                paging["cursors"] = new Dictionary<string, object>
                {
                    { "before", start.ToString(CultureInfo.InvariantCulture) },
                    { "after", (end - 1).ToString(CultureInfo.InvariantCulture) }
                };
                if (end < items.Count)
                {
                    paging["next"] = baseQuery + "&after=" + (end - 1).ToString(CultureInfo.InvariantCulture);
                }
                if (start > 0)
                {
                    paging["previous"] = baseQuery + "&before=" + start.ToString(CultureInfo.InvariantCulture);
                }
            }
            return new Dictionary<string, object>
            {
                { "data", items.GetRange(start, end - start) },
                { "paging", paging }
            };
        }

        private static Dictionary<string, object> Picture(object picture)
        {
            return new Dictionary<string, object>
            {
                { "data", new Dictionary<string, object> { { "url", PictureUrl(picture) }, { "is_silhouette", false } } }
            };
        }

        /// <summary>
        /// A URL as it is; a path relative to the graph file as a file: URL.
        /// </summary>
        private static string PictureUrl(object picture)
        {
            string text = picture == null ? string.Empty : picture.ToString();
            if (text.Contains("://") || text.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                return text;
            }
            return new Uri(Path.GetFullPath(Path.Combine(folder, text))).AbsoluteUri;
        }

        /// <summary>
        /// The field names of a fields argument: "id,picture{url},user.limit(5)" gives id,
        /// picture, user.
        /// </summary>
        private static List<string> FieldNames(string fields)
        {
            // Nested selections and modifiers such as picture{url} or .limit(5) are dropped, so
            // each field comes with its default contents, while the Graph API applies them.
            var names = new List<string>();
            var current = new StringBuilder();
            int depth = 0;
            foreach (char c in fields + ",")
            {
                if (c == '{' || c == '(')
                {
                    depth++;
                }
                else if (c == '}' || c == ')')
                {
                    depth--;
                }
                if (c == ',' && depth == 0)
                {
                    string field = current.ToString().Trim();
                    int cut = field.IndexOfAny(new[] { '{', '(', '.' });
                    field = cut >= 0 ? field.Substring(0, cut) : field;
                    if (field.Length > 0)
                    {
                        names.Add(field);
                    }
                    current.Clear();
                }
                else
                {
                    current.Append(c);
                }
            }
            return names;
        }

        /// <summary>
        /// Reads the graph file when none is loaded or when FB_GRAPH_FILE names another file.
        /// </summary>
        private static bool Load()
        {
            string path = Environment.GetEnvironmentVariable(FileVariable);
            if (string.IsNullOrEmpty(path))
            {
                path = DefaultFile;
            }
            string fullPath = Path.GetFullPath(path);
            if (graph != null && fullPath == loadedPath)
            {
                return true;
            }
            graph = null;
            loadedPath = null;
            try
            {
                graph = Json.Deserialize(File.ReadAllText(fullPath)) as Dictionary<string, object>;
                LoadError = graph == null || !(graph.GetValueOrDefault("me") is Dictionary<string, object>)
                    ? "The graph file " + fullPath + " holds no \"me\" object." : null;
            }
            catch (IOException e)
            {
                LoadError = "The graph file " + fullPath + " could not be read: " + e.Message;
            }
            catch (UnauthorizedAccessException e)
            {
                LoadError = "The graph file " + fullPath + " could not be read: " + e.Message;
            }
            if (LoadError != null)
            {
                graph = null;
                return false;
            }
            loadedPath = fullPath;
            folder = Path.GetDirectoryName(fullPath);
            return true;
        }

        private static Dictionary<string, object> Node(string name)
        {
            object node = null;
            return Load() && graph.TryGetValue(name, out node) ? node as Dictionary<string, object> : null;
        }

        private static IEnumerable<Dictionary<string, object>> Items(string list)
        {
            object users;
            return Load() && graph.TryGetValue(list, out users) && users is List<object>
                ? ((List<object>)users).OfType<Dictionary<string, object>>()
                : Enumerable.Empty<Dictionary<string, object>>();
        }

        private static IEnumerable<Dictionary<string, object>> AppAchievements()
        {
            return Items("achievements");
        }

        private static string Text(Dictionary<string, object> node, string key)
        {
            object value;
            return node != null && node.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }

        private static int? Number(Dictionary<string, string> args, string key)
        {
            string text;
            int value;
            return args.TryGetValue(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (int?)null;
        }

        /// <summary>
        /// The error holds only message and type; the Graph API's error object also carries a
        /// numeric code, which here appears only inside the message text, as (#803).
        /// </summary>
        private static string Fail(string message, out string error)
        {
            error = message;
            return Json.Serialize(new Dictionary<string, object>
            {
                { "error", new Dictionary<string, object> { { "message", message }, { "type", "GraphMethodException" } } }
            });
        }
    }
}
