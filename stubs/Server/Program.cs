// Stand-in for the stations' servers: one HTTP proxy on 127.0.0.1 that answers every host and path the
// app requests, from the data files under data/ (copied beside the program), building each station's schedule
// from its programme list and computing the answer where the request carries input (a channel id and date, a city).
//
//   dotnet run --project stubs/Server -- PORT [LATEST_VERSION]
//
// PORT            port on 127.0.0.1 (0 = any free one); the first line printed names it:
//                 "listening on 127.0.0.1:PORT". Point the app at it with http_proxy and https_proxy =
//                 http://127.0.0.1:PORT and SSL_CERT_FILE = stubs/Server/ca.pem (start and test scripts only).
// LATEST_VERSION  optional: the build number served as the latest Android version
//                 (qmcadmin.example/xmlfiles/androidlatestversion.xml). Without it the environment variable
//                 STUB_LATEST_VERSION is used, and without that data/app/androidlatestversion.xml (1, the
//                 versionCode in the app's manifest, so no update alert). Any other value makes the station
//                 list offer an update. A test may change it while the server runs:
//                 http://server.stub/latest-version?value=N (no value: back to the one it started with).
//                 Likewise http://server.stub/solberen-live?titles=Solberen 2,Solberen 5 leaves only those
//                 channels in SOLBEREN's live list (no titles: the whole list).
//
// Plain http arrives as proxy requests with absolute URIs ("GET http://host/path HTTP/1.1"). https arrives as
// "CONNECT host:443": answered "200 Connection established", then TLS with a certificate for that host made on
// the fly and signed by the stand-in CA (ca.pem, ca.key). One request per connection (Connection: close).
// Each request is logged on one line: "GET http://host/path -> 200". Unknown paths answer 404.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml;

record Reply(int Status, string ContentType, byte[] Body);

static class Program
{
    static readonly string Home = AppContext.BaseDirectory;
    static string LatestVersion;
    static X509Certificate2 Ca;
    static readonly ConcurrentDictionary<string, X509Certificate2> Certificates = new ConcurrentDictionary<string, X509Certificate2>();

    // host + path (no scheme, no query; matched without case and without a trailing slash) -> file under data/
    static readonly Dictionary<string, string> Files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        ["qmcadmin.example/xmlfiles/androidlatestversion.xml"] = "app/androidlatestversion.xml",
        // SOLMETOR, SOLMETOR 2
        ["feeds.example/xmlfiles/qtvlive.xml"] = "solmetor/qtvlive.xml",
        ["feeds.example/solmetor/currentprogram.aspx"] = "solmetor/currentprogram.html",
        ["feeds.example/solmetor/programs.aspx"] = "solmetor/programs.html",
        ["feeds.example/solmetor/series.aspx"] = "solmetor/series.html",
        ["portal.example/tv/aboutus.aspx"] = "solmetor/aboutus.html",
        ["streams.example/xmlfiles/solmetor2live.xml"] = "solmetor/solmetor2live.xml",
        // SOLBEREN: every page reads the same live list, from its own address
        ["admin.example/channel/json/live.json"] = "solberen/live.json",
        ["streams-admin.example/solberen/json/alkasslive.json"] = "solberen/live.json",
        ["channel-admin.example/solberen/json/alkasslive.json"] = "solberen/live.json",
        ["media-admin.example/solberen/json/alkasslive.json"] = "solberen/live.json",
        ["media-admin.example/channels/json/live.json"] = "solberen/live.json",
        ["streamadmin.example/json/live.json"] = "solberen/live.json",
        ["admin.example/channel/online/now.aspx"] = "solberen/now-online.html",
        ["admin.example/channel/one/now.aspx"] = "solberen/now-one.html",
        ["admin.example/channel/two/now.aspx"] = "solberen/now-two.html",
        ["admin.example/channel/three/now.aspx"] = "solberen/now-three.html",
        ["admin.example/channel/four/now.aspx"] = "solberen/now-four.html",
        ["admin.example/channel/five/now.aspx"] = "solberen/now-five.html",
        ["admin.example/channel/six/now.aspx"] = "solberen/now-six.html",
        ["admin.example/channel/aboutus.aspx"] = "solberen/aboutus.html",
        ["www.channel.example/site/default.aspx"] = "solberen/website.html",
        // Qatar Radio
        ["station-admin.example/xmlfiles/qrlive.xml"] = "qr/qrlive.xml",
        ["station-admin.example/qr/currentprogram.aspx"] = "qr/currentprogram.html",
        ["station-admin.example/qr/programs.aspx"] = "qr/programs.html",
        ["station-admin.example/radio/aboutus.aspx"] = "qr/aboutus.html",
        // Quran Radio, Quran Radio 2
        ["content-host.example/xmlfiles/qurlive.xml"] = "qur/qurlive.xml",
        ["content-host.example/qur/currentprogram.aspx"] = "qur/currentprogram.html",
        ["content-host.example/qur/programs.aspx"] = "qur/programs.html",
        ["media-admin.example/qur/aboutus.aspx"] = "qur/aboutus.html",
        ["stream-admin.example/xmlfiles/qur2live.xml"] = "qur2/qur2live.xml",
        // SYVOTOR Radio
        ["radio-admin.example/xmlfiles/qbslive.xml"] = "syvotor/qbslive.xml",
        ["radio-admin.example/syvotor/currentprogram.aspx"] = "syvotor/currentprogram.html",
        ["radio-admin.example/syvotor/programs.aspx"] = "syvotor/programs.html",
        ["mediaadmin.example/station/aboutus.aspx"] = "syvotor/aboutus.html",
        // ORYX Radio
        ["admin.example/xmlfiles/live.xml"] = "oryx/live.xml",
        ["admin.example/station/currentprogram.aspx"] = "oryx/currentprogram.html",
        ["admin.example/station/programs.aspx"] = "oryx/programs.html",
        ["mediaadmin.example/radio/aboutus.aspx"] = "oryx/aboutus.html",
        // Urdu Radio
        ["radio-admin.example/xmlfiles/urdulive.xml"] = "urdu/urdulive.xml",
        ["radio-admin.example/urdu/currentprogram.aspx"] = "urdu/currentprogram.html",
        ["radio-admin.example/urdu/programs.aspx"] = "urdu/programs.html",
        ["admin.example/urdu/aboutus.aspx"] = "urdu/aboutus.html",
        ["radio.example/"] = "urdu/website.html",
        // Sout (Sawt), 88 FM, TV news, weather, prayer times
        ["streams.example/xmlfiles/live.xml"] = "sawt/live.xml",
        ["streams.example/station/aboutus.aspx"] = "sawt/aboutus.html",
        ["radio.example/xmlfiles/live.xml"] = "fm88/live.xml",
        ["www.newschannel.example/latestnewsvideo"] = "news/latestnewsvideo.html",
        ["www.newschannel.example/weather"] = "news/weather.html",
        ["prayers.example/JSON/Prayers.json"] = "prayers/Prayers.json",
    };

    // host + path prefix -> folder under data/ (the images the pages name)
    static readonly Dictionary<string, string> Folders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        ["assets.example/images/"] = "images/",
        ["station-site.example/images/"] = "images/",
        ["station.example/images/"] = "images/",
        ["station.example/assets/img/"] = "images/header/",
        ["radio-station.example/images/"] = "images/",
        ["admin.example/channel/images/"] = "images/header/",
    };

    // pages outside the stations' servers that a web view or the browser opens: data/web/external.html
    static readonly HashSet<string> External = new HashSet<string>(new[]
    {
        "m.facebook.com/SampleChannel", "mobile.twitter.com/SampleChannel", "www.instagram.com/SampleChannel", "www.youtube.com/SampleChannel",
        "mobile.facebook.com/ExampleRadio", "twitter.com/exampleradio", "www.instagram.com/exampleradio", "www.youtube.com/ExampleTelevision",
        "www.facebook.com/ExampleStation", "twitter.com/ExampleStation", "www.instagram.com/examplestation",
        "www.facebook.com/sampleradiofm", "twitter.com/sampleradiofm", "www.instagram.com/sampleradiofm", "www.youtube.com/user/sampleradiofm",
        "www.facebook.com/alkasstv", "twitter.com/alkasschannel", "www.instagram.com/alkasssports", "www.youtube.com/SolberenSportsTV",
        "www.facebook.com/examplestation", "twitter.com/examplestation",
        "www.facebook.com/sampleradiopage", "www.instagram.com/sampleradiopage",
        "qiblafinder.withgoogle.com/", "play.google.com/store/apps/details",
    }, StringComparer.OrdinalIgnoreCase);

    // host + path -> answer computed from the request's query
    static readonly Dictionary<string, Func<Dictionary<string, string>, Reply>> Computed =
        new Dictionary<string, Func<Dictionary<string, string>, Reply>>(StringComparer.OrdinalIgnoreCase)
    {
        ["qmcadmin.example/xmlfiles/androidlatestversion.xml"] = q => LatestVersionFile(),
        ["feeds.example/json/ts.json"] = q => SolmetorWeek(),
        ["station-site.example/xml/ts.xml"] = q => QatarRadioWeek(),
        // the radio stations' JSON schedules: each station's file and the names its feed gives the start and end times
        ["station-site.example/json/ts.json"] = q => RadioWeek("qur/ts.json", "Timing", null),
        ["radio-admin.example/syvotor/json/qbsts.json"] = q => RadioWeek("syvotor/qbsts.json", "TimingStart", "TimingEnd"),
        ["station.example/json/ts.json"] = q => RadioWeek("oryx/ts.json", "TimingStart", "TimingEnd"),
        ["radio-admin.example/urdu/json/urduts.json"] = q => RadioWeek("urdu/urduts.json", "TimingStart", "TimingEnd"),
        ["www.channel.example/ios/tvguide.aspx"] = TvGuide,
        ["tvguide.example/ios/tvguide.aspx"] = TvGuide,
        ["www.tvguide.example/ios/tvguide.aspx"] = TvGuide,
        ["www.tv-guide.example/ios/tvguide.aspx"] = TvGuide,
        ["www.solberen.net/ios/tvguide.aspx"] = TvGuide,
        ["aladhan.p.rapidapi.com/timingsByCity"] = PrayerTimesByCity,
        // The stand-in's own setting, for tests: the latest version served from now on (none: back to the start's).
        ["server.stub/latest-version"] = q => { LatestVersion = q.TryGetValue("value", out var v) && v != "" ? v : StartVersion; return Html(200, "ok"); },
        // The same, for SOLBEREN's live list: only the titles given, comma-separated (none: the whole list).
        ["server.stub/solberen-live"] = q => { LiveTitles = q.TryGetValue("titles", out var t) && t != "" ? t.Split(',') : null; return Html(200, "ok"); },
    };
    static string[] LiveTitles;
    static string StartVersion;

    static async Task<int> Main(string[] args)
    {
        if (args.Length < 1 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: Server PORT [LATEST_VERSION]");
            return 2;
        }
        LatestVersion = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("STUB_LATEST_VERSION");
        if (string.IsNullOrWhiteSpace(LatestVersion)) LatestVersion = null;
        StartVersion = LatestVersion;
        Ca = X509Certificate2.CreateFromPemFile(Path.Combine(Home, "ca.pem"), Path.Combine(Home, "ca.key"));

        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        while (true)
        {
            TcpClient client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => Serve(client));
        }
    }

    static async Task Serve(TcpClient client)
    {
        string target = "";
        try
        {
            using (client)
            {
                Stream stream = client.GetStream();
                var request = await ReadRequest(stream);
                if (request == null) return;
                string scheme = "http", host, pathAndQuery;
                if (request.Method == "CONNECT")
                {
                    host = request.Target.Split(':')[0];
                    await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                    var tls = new SslStream(stream);
                    await tls.AuthenticateAsServerAsync(CertificateFor(host));
                    stream = tls;
                    request = await ReadRequest(stream);
                    if (request == null) return;
                    scheme = "https";
                    pathAndQuery = request.Target;
                }
                else if (request.Target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                {
                    string rest = request.Target.Substring("http://".Length);
                    int slash = rest.IndexOf('/');
                    host = slash < 0 ? rest : rest.Substring(0, slash);
                    pathAndQuery = slash < 0 ? "/" : rest.Substring(slash);
                }
                else
                {
                    request.Headers.TryGetValue("host", out host);
                    pathAndQuery = request.Target;
                }
                host = (host ?? "").Split(':')[0].ToLowerInvariant();
                target = scheme + "://" + host + pathAndQuery;
                Reply reply = Answer(host, pathAndQuery);
                Console.WriteLine($"{request.Method} {target} -> {reply.Status}");
                await Send(stream, reply, request.Method == "HEAD");
            }
        }
        catch (Exception e)
        {
            Console.WriteLine($"error {target}: {e.GetType().Name}: {e.Message}");
        }
    }

    class Request
    {
        public string Method, Target;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    // Reads the request line and headers (and skips a body of Content-Length bytes); null when the client closes.
    static async Task<Request> ReadRequest(Stream stream)
    {
        var head = new List<byte>();
        var one = new byte[1];
        while (!(head.Count >= 4 && head[^4] == '\r' && head[^3] == '\n' && head[^2] == '\r' && head[^1] == '\n'))
        {
            if (await stream.ReadAsync(one, 0, 1) == 0) return null;
            head.Add(one[0]);
        }
        var lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
        var parts = lines[0].Split(' ');
        var request = new Request { Method = parts[0].ToUpperInvariant(), Target = parts.Length > 1 ? parts[1] : "/" };
        foreach (var line in lines.Skip(1))
        {
            int colon = line.IndexOf(':');
            if (colon > 0) request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
        }
        if (request.Headers.TryGetValue("content-length", out var length) && int.TryParse(length, out int left))
        {
            var buffer = new byte[4096];
            while (left > 0)
            {
                int read = await stream.ReadAsync(buffer, 0, Math.Min(left, buffer.Length));
                if (read == 0) break;
                left -= read;
            }
        }
        return request;
    }

    static async Task Send(Stream stream, Reply reply, bool headOnly)
    {
        string reason = reply.Status switch { 200 => "OK", 400 => "Bad Request", 404 => "Not Found", _ => "Error" };
        string head = $"HTTP/1.1 {reply.Status} {reason}\r\nContent-Type: {reply.ContentType}\r\n" +
                      $"Content-Length: {reply.Body.Length}\r\nConnection: close\r\n\r\n";
        await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
        if (!headOnly) await stream.WriteAsync(reply.Body);
        await stream.FlushAsync();
    }

    // The routing: computed answers, then data files, then image folders, then outside pages; else 404.
    static Reply Answer(string host, string pathAndQuery)
    {
        int mark = pathAndQuery.IndexOf('?');
        string path = mark < 0 ? pathAndQuery : pathAndQuery.Substring(0, mark);
        var query = ParseQuery(mark < 0 ? "" : pathAndQuery.Substring(mark + 1));
        while (path.Contains("//")) path = path.Replace("//", "/");
        if (path.Length > 1) path = path.TrimEnd('/');
        string key = host + path;

        if (Computed.TryGetValue(key, out var compute)) return compute(query);
        if (Files.TryGetValue(key, out var file) || Files.TryGetValue(key + "/", out file))
            return file == "solberen/live.json" && LiveTitles != null ? SolberenLive() : DataFile(file);
        foreach (var folder in Folders)
        {
            if (!key.StartsWith(folder.Key, StringComparison.OrdinalIgnoreCase)) continue;
            string rest = key.Substring(folder.Key.Length);
            if (rest.Length > 0 && !rest.Contains("..") && File.Exists(DataPath(folder.Value + rest))) return DataFile(folder.Value + rest);
        }
        if (External.Contains(key) || External.Contains(key + "/"))
        {
            string page = Encoding.UTF8.GetString(DataFile("web/external.html").Body);
            return Html(200, page.Replace("{url}", WebUtility.HtmlEncode(host + pathAndQuery)));
        }
        return Html(404, "<!DOCTYPE html><html><body><h1>404 Not Found</h1></body></html>\n");
    }

    static Dictionary<string, string> ParseQuery(string query)
    {
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string name = eq < 0 ? pair : pair.Substring(0, eq), value = eq < 0 ? "" : pair.Substring(eq + 1);
            values[Uri.UnescapeDataString(name.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
        }
        return values;
    }

    static string DataPath(string relative) => Path.Combine(Home, "data", relative);

    // A data file as served; the comment line that opens each JSON data file is left out.
    static Reply DataFile(string relative)
    {
        byte[] body = File.ReadAllBytes(DataPath(relative));
        string type = Path.GetExtension(relative).ToLowerInvariant() switch
        {
            ".json" => "application/json; charset=utf-8",
            ".xml" => "text/xml; charset=utf-8",
            ".html" => "text/html; charset=utf-8",
            ".png" => "image/png",
            ".jpg" => "image/jpeg",
            _ => "application/octet-stream",
        };
        if (type.StartsWith("application/json"))
        {
            var lines = Encoding.UTF8.GetString(body).Split('\n').SkipWhile(l => l.TrimStart().StartsWith("//"));
            body = Encoding.UTF8.GetBytes(string.Join("\n", lines));
        }
        return new Reply(200, type, body);
    }

    static JsonNode ReadJson(string relative) =>
        JsonNode.Parse(File.ReadAllText(DataPath(relative)), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });

    static Reply Json(int status, JsonNode node) => new Reply(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(node.ToJsonString()));

    static Reply Html(int status, string html) => new Reply(status, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html));

    // SOLBEREN's live list holding only the channels set through server.stub/solberen-live.
    static Reply SolberenLive() =>
        Json(200, new JsonArray(ReadJson("solberen/live.json").AsArray().Where(c => LiveTitles.Contains((string)c["title"])).Select(c => c.DeepClone()).ToArray()));

    // The latest Android build number: the data file, or the value given to the server.
    static Reply LatestVersionFile()
    {
        if (LatestVersion == null) return DataFile("app/androidlatestversion.xml");
        var doc = new XmlDocument();
        doc.Load(DataPath("app/androidlatestversion.xml"));
        doc.SelectSingleNode("/ArrayOfT/T").InnerText = LatestVersion;
        return new Reply(200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(doc.OuterXml));
    }

    // Every schedule is a programme every 30 minutes from 00:00 to 23:30, cycling through the station's list.
    const int Slots = 48;

    static TimeSpan Slot(int slot) => TimeSpan.FromMinutes(30 * slot);

    static string Time(TimeSpan time) => time.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture);

    // SOLMETOR's ts.json: the week built from its programmes, each weekday's entries dated on that day of the current
    // week (Sunday first) and listed latest first.
    static Reply SolmetorWeek()
    {
        var programmes = ReadJson("solmetor/schedule.json").AsArray();
        DateTime sunday = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
        var week = new JsonArray();
        for (int day = 0; day < 7; day++)
        {
            for (int slot = Slots - 1; slot >= 0; slot--)
            {
                var programme = programmes[(day * Slots + slot) % programmes.Count];
                var start = sunday.AddDays(day).Add(Slot(slot));
                week.Add(new JsonObject
                {
                    ["Name"] = (string)programme["Name"],
                    ["Date"] = start.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture),
                    ["ImgURL"] = (string)programme["ImgURL"],
                    ["Description"] = (string)programme["Description"],
                });
            }
        }
        return Json(200, week);
    }

    // A radio station's JSON schedule: the week built from its programmes, each entry given its Id, Day (0 = Sunday)
    // and its times of day under the names the station's feed uses (the last one of a day ends at 23:59:00),
    // listed latest first.
    static Reply RadioWeek(string file, string startName, string endName)
    {
        var programmes = ReadJson(file).AsArray();
        var week = new JsonArray();
        for (int i = 7 * Slots - 1; i >= 0; i--)
        {
            var entry = new JsonObject { ["Id"] = i + 1 };
            foreach (var field in programmes[i % programmes.Count].AsObject()) entry[field.Key] = field.Value.DeepClone();
            entry["Day"] = i / Slots;
            entry[startName] = Time(Slot(i % Slots));
            if (endName != null) entry[endName] = i % Slots == Slots - 1 ? "23:59:00" : Time(Slot(i % Slots + 1));
            week.Add(entry);
        }
        return Json(200, week);
    }

    // Qatar Radio's ts.xml: the week built from its programmes, each <T> given its Id, Day (0 = Sunday) and Timing.
    static Reply QatarRadioWeek()
    {
        var doc = new XmlDocument();
        doc.Load(DataPath("qr/ts.xml"));
        var programmes = doc.SelectNodes("/ArrayOfT/T").Cast<XmlNode>().ToList();
        foreach (var programme in programmes) doc.DocumentElement.RemoveChild(programme);
        for (int i = 0; i < 7 * Slots; i++)
        {
            var entry = programmes[i % programmes.Count].CloneNode(true);
            entry.PrependChild(doc.CreateElement("Id")).InnerText = (i + 1).ToString(CultureInfo.InvariantCulture);
            entry.AppendChild(doc.CreateElement("Day")).InnerText = (i / Slots).ToString(CultureInfo.InvariantCulture);
            entry.AppendChild(doc.CreateElement("Timing")).InnerText = Time(Slot(i % Slots));
            doc.DocumentElement.AppendChild(entry);
        }
        return new Reply(200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(doc.OuterXml));
    }

    // SOLBEREN's guide for ?cid=C&date=yyyy-MM-dd: channel C's day on that date built from its programmes, shaped as the
    // pages read it, {"data":[{"9":[[programme, ...]]}]} (every page reads the key "9", whichever cid it asks). An
    // unknown cid has no programmes; a missing or malformed date is a 400.
    static Reply TvGuide(Dictionary<string, string> query)
    {
        if (!query.TryGetValue("date", out var dateText) ||
            !DateTime.TryParseExact(dateText, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            return Json(400, new JsonObject { ["error"] = "date must be yyyy-MM-dd" });
        query.TryGetValue("cid", out var cid);
        var programmes = new JsonArray();
        var channel = ReadJson("solberen/guide.json")[cid ?? ""];
        if (channel != null)
        {
            var list = channel["programmes"].AsArray();
            for (int slot = 0; slot < Slots; slot++)
            {
                var programme = list[slot % list.Count];
                var start = date.Add(Slot(slot));
                var end = date.Add(Slot(slot + 1));
                programmes.Add(new JsonObject
                {
                    ["name"] = (string)programme["name"],
                    ["channel_name"] = (string)channel["channel_name"],
                    ["start_time"] = start.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture),
                    ["end_time"] = end.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture),
                    ["duration"] = Time(end - start),
                    ["body"] = (string)programme["body"],
                    ["tag"] = (string)programme["tag"],
                    ["type"] = (string)programme["type"],
                });
            }
        }
        var data = new JsonArray();
        if (programmes.Count > 0) data.Add(new JsonObject { ["9"] = new JsonArray(programmes) });
        return Json(200, new JsonObject { ["data"] = data });
    }

    // The aladhan timingsByCity service: today's timings for the asked city from data/prayers/cities.json, or the
    // service's 400 answer for a city (and country) it does not know.
    static Reply PrayerTimesByCity(Dictionary<string, string> query)
    {
        query.TryGetValue("city", out var city);
        query.TryGetValue("country", out var country);
        var known = ReadJson("prayers/cities.json")[(city ?? "").Trim().ToUpperInvariant()];
        if (known == null || (!string.IsNullOrEmpty(country) && !string.Equals((string)known["country"], country.Trim(), StringComparison.OrdinalIgnoreCase)))
            return Json(400, new JsonObject { ["code"] = 400, ["status"] = "BAD_REQUEST", ["data"] = "Unable to find a location for this city and country." });
        int.TryParse(query.TryGetValue("method", out var m) ? m : "", out int method);
        var today = DateTimeOffset.Now.Date;
        return Json(200, new JsonObject
        {
            ["code"] = 200,
            ["status"] = "OK",
            ["data"] = new JsonObject
            {
                ["timings"] = known["timings"].DeepClone(),
                ["date"] = new JsonObject
                {
                    ["readable"] = today.ToString("dd MMM yyyy", CultureInfo.InvariantCulture),
                    ["timestamp"] = new DateTimeOffset(today).ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture),
                },
                ["meta"] = new JsonObject
                {
                    ["latitude"] = known["latitude"].DeepClone(),
                    ["longitude"] = known["longitude"].DeepClone(),
                    ["timezone"] = known["timezone"].DeepClone(),
                    ["method"] = new JsonObject { ["id"] = method },
                },
            },
        });
    }

    // A certificate for the host (SAN = host), signed by the stand-in CA, made once per host.
    static X509Certificate2 CertificateFor(string host) => Certificates.GetOrAdd(host.ToLowerInvariant(), name =>
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=" + name, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var san = new SubjectAlternativeNameBuilder();
        if (IPAddress.TryParse(name, out var ip)) san.AddIpAddress(ip); else san.AddDnsName(name);
        request.CertificateExtensions.Add(san.Build());
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
        request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
        request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(Ca, true, false));
        var notAfter = DateTimeOffset.UtcNow.AddYears(1);
        if (notAfter > Ca.NotAfter) notAfter = Ca.NotAfter;
        byte[] serial = RandomNumberGenerator.GetBytes(16);
        serial[0] &= 0x7F;
        using var signed = request.Create(Ca, DateTimeOffset.UtcNow.AddDays(-1), notAfter, serial);
        using var withKey = signed.CopyWithPrivateKey(key);
        return X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pfx), null);
    });
}
