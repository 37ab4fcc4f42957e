// Stand-in of the maker's server: answers the game's requests (by their "cid") on 127.0.0.1 only,
// in the reply formats the game's parsers read, from a data file that is read again on every
// request, and prints one line per request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class ServerStandIn
{
    static readonly JsonDocumentOptions jsonOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

    static readonly Dictionary<string, string> names = new Dictionary<string, string>
    {
        { "0", "login" }, { "1", "facebook connect" }, { "2", "google connect" }, { "3", "apple connect" },
        { "4", "button click" }, { "5", "ad feedback" }, { "6", "item purchase" }, { "7", "item use" },
        { "8", "in-app purchase" }, { "9", "item prices" }, { "10", "in-app prices" }, { "11", "ad scenes" },
        { "12", "gameplay" }, { "13", "score" }, { "14", "ranking" }, { "15", "login count" },
        { "16", "game rated" }, { "17", "showcase games" }, { "18", "showcase click" }, { "21", "partner ads" },
        { "g0", "gameplay start" }, { "g1", "gameplay result" }, { "g2", "gameplay power-up" },
        { "g3", "gameplay enemy" }, { "g4", "saved game" },
    };

    // Field order of each record, as the parsers of CydenexAnalytics and ShowcaseDownloader read them.
    static readonly string[] itemFields = { "id", "name", "description", "type", "levelRef", "coinPriceId", "coinPrice", "discType", "discPriceId", "discPrice" };
    static readonly string[] inAppFields = { "id", "name", "description", "moneyTierId", "moneyPrice", "tier", "discType", "discTierId", "moneyDiscPrice", "discTier" };
    static readonly string[] adSceneFields = { "sceneId", "adId" };
    static readonly string[] partnerAdFields = { "portraitPicture", "landscapePicture", "androidStore", "appleStore", "wp8Store" };
    static readonly string[] rankFields = { "rank", "username", "score" };
    static readonly string[] showcaseFields = { "id", "name", "descriptions", "storeUrl", "icon", "featured" };

    static string AssemblyFolder
    {
        get { return Path.GetDirectoryName(typeof(ServerStandIn).Assembly.Location); }
    }

    public static string DefaultConfigPath
    {
        get { return Path.Combine(AppContext.BaseDirectory, "Resources", "RALBEDOR", "config.json"); }
    }

    public static string DefaultDataPath
    {
        get
        {
            string path = Environment.GetEnvironmentVariable("SERVER_DATA_FILE");
            return string.IsNullOrEmpty(path) ? Path.Combine(AssemblyFolder, "data.json") : path;
        }
    }

    public static IDisposable Start()
    {
        return Start(DefaultConfigPath, DefaultDataPath);
    }

    /// <summary>Listens on 127.0.0.1 at the port of the config file's URL until disposed.</summary>
    public static IDisposable Start(string configPath, string dataPath)
    {
        string url;
        using (var config = JsonDocument.Parse(File.ReadAllText(configPath), jsonOptions))
        {
            url = config.RootElement.GetProperty("URL").GetString();
        }
        var uri = new Uri(url);
        if (!uri.IsLoopback)
        {
            throw new InvalidOperationException("The server stand-in listens on 127.0.0.1 only; the config URL is " + url);
        }
        var host = new Host(uri.Scheme + "://127.0.0.1:" + uri.Port, Path.GetFullPath(dataPath));
        Console.WriteLine("[server] listening on " + host.address + "/ (data: " + host.dataPath + ")");
        return host;
    }

    sealed class Host : IDisposable
    {
        public readonly string address;
        public readonly string dataPath;
        readonly HttpListener listener = new HttpListener();

        public Host(string address, string dataPath)
        {
            this.address = address;
            this.dataPath = dataPath;
            listener.Prefixes.Add(address + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "server stand-in" }.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[server] error: " + e.Message);
                    Reply(context, 500, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(e.Message));
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            string cid = query["cid"];
            string file = ImageFile(context.Request.Url.AbsolutePath);
            if (file != null)
            {
                Console.WriteLine("[server] image " + context.Request.Url.AbsolutePath);
                Reply(context, 200, "image/png", File.ReadAllBytes(file));
                return;
            }
            if (cid == null && new[] { ".png", ".jpg", ".jpeg" }.Contains(Path.GetExtension(context.Request.Url.AbsolutePath).ToLowerInvariant()))
            {
                Console.WriteLine("[server] " + context.Request.Url.AbsolutePath + ": not found");
                Reply(context, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found"));
                return;
            }
            if (cid == null)
            {
                Console.WriteLine("[server] " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " (no cid): OK");
                Reply(context, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("OK"));
                return;
            }

            var line = new StringBuilder("[server] cid=" + cid + " " + (names.ContainsKey(cid) ? names[cid] : "unknown"));
            foreach (string key in query.AllKeys)
            {
                if (key != null && key != "cid" && key != "cha" && !string.IsNullOrEmpty(query[key]))
                {
                    line.Append(" " + key + "=" + query[key]);
                }
            }
            Console.WriteLine(line);

            string body;
            using (var data = JsonDocument.Parse(File.ReadAllText(dataPath), jsonOptions))
            {
                body = Body(cid, data.RootElement);
            }
            Reply(context, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(body));
        }

        /// <summary>The reply to a request type; the sends that nobody parses get "OK".</summary>
        string Body(string cid, JsonElement data)
        {
            switch (cid)
            {
                case "9": return Rows(data, "items", itemFields, "|");
                case "10": return Rows(data, "inApps", inAppFields, "|");
                case "11": return Rows(data, "adScenes", adSceneFields, "|");
                case "14": return Rows(data, "ranking", rankFields, "|");
                case "15": return Text(Field(data, "loginCount"));
                case "16": return Text(Field(data, "gameRated"));
                case "17": return Rows(data, "showcaseGames", showcaseFields, "|");
                case "21": return Rows(data, "partnerAds", partnerAdFields, "@");
                case "g4":
                    JsonElement save = Field(data, "savedGame");
                    if (save.ValueKind != JsonValueKind.Object)
                    {
                        return "";
                    }
                    JsonElement owned = Field(save, "owned");
                    var ids = owned.ValueKind == JsonValueKind.Array ? owned.EnumerateArray().Select(Text) : Enumerable.Empty<string>();
                    return Text(Field(save, "coins")) + "@" + string.Join("|", ids);
                default: return "OK";
            }
        }

        /// <summary>The records of a list, their fields joined by '|' and the records by the separator.</summary>
        string Rows(JsonElement data, string list, string[] fields, string separator)
        {
            JsonElement rows = Field(data, list);
            if (rows.ValueKind != JsonValueKind.Array)
            {
                return "";
            }
            return string.Join(separator, rows.EnumerateArray().Select(row => string.Join("|", fields.Select(f => Text(Field(row, f))))));
        }

        static JsonElement Field(JsonElement e, string name)
        {
            JsonElement value;
            return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out value) ? value : default(JsonElement);
        }

        /// <summary>Numbers as written, true/false as 1/0, an object as "&lt;key=value&gt;…", a path starting with '/' on this server.</summary>
        string Text(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String:
                    string s = e.GetString();
                    return s.StartsWith("/") ? address + s : s;
                case JsonValueKind.Number: return e.GetRawText();
                case JsonValueKind.True: return "1";
                case JsonValueKind.False: return "0";
                case JsonValueKind.Object: return string.Concat(e.EnumerateObject().Select(p => "<" + p.Name + "=" + Text(p.Value) + ">"));
                default: return "";
            }
        }

        /// <summary>The file of the icons folder (beside the data file, else beside this assembly) that a path names.</summary>
        string ImageFile(string path)
        {
            string name = Path.GetFileName(Uri.UnescapeDataString(path));
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            foreach (string folder in new[] { Path.GetDirectoryName(dataPath), AssemblyFolder })
            {
                string file = Path.Combine(folder, "icons", name);
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return null;
        }

        static void Reply(HttpListenerContext context, int status, string type, byte[] bytes)
        {
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
