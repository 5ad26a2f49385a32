// Stand-in of the game's web servers (accounts, leaderboard, Facebook sign-in, mail, Twitter): not the real servers, it lets the game's calls run; data in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class WebServers : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string key, facebookUid, facebookName;
    readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    // Each player's best lap per track, direction and class.
    readonly Dictionary<string, Dictionary<string, float>> bests = new Dictionary<string, Dictionary<string, float>>();
    readonly object gate = new object();

    class Player { public int id; public string password, email; }

    public WebServers(int port, string key = "YOUR_SECRET_KEY", string facebookUid = "", string facebookName = null)
    {
        this.key = key;
        this.facebookUid = facebookUid;
        this.facebookName = facebookName;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static void Main(string[] args)
    {
        Func<string, int, string> option = (name, offset) =>
        {
            int i = Array.IndexOf(args, name);
            return i >= 0 && i + offset < args.Length ? args[i + offset] : null;
        };
        new WebServers(int.Parse(option("--port", 1) ?? "8080"), option("--key", 1) ?? "YOUR_SECRET_KEY", option("--facebook", 1) ?? "", option("--facebook", 2));
        Console.WriteLine("web servers on http://127.0.0.1:" + (option("--port", 1) ?? "8080"));
        Thread.Sleep(Timeout.Infinite);
    }

    public void Dispose() { listener.Close(); }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            int status = 200;
            string body;
            lock (gate) body = Answer(context.Request, ref status);
            Console.WriteLine("[server] " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + status + " " + body);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    string Answer(HttpListenerRequest request, ref int status)
    {
        NameValueCollection q = HttpUtility.ParseQueryString(request.Url.Query);
        q.Add(HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd())); // a posted form's fields join the query's
        switch (request.Url.AbsolutePath)
        {
            case "/mySQL_integration/registerPlayer.php":
                if (Md5(q["name"] + q["pwd"] + q["email"] + key) != q["hash"]) return "Invalid request";
                if (players.ContainsKey(q["name"] ?? "")) return "Player name already taken";
                Register(q["name"], q["pwd"], q["email"]);
                return "Registration successful";
            case "/mySQL_integration/loginPlayer.php":
                Player player;
                bool known = players.TryGetValue(q["name"] ?? "", out player) && player.password == q["pwd"];
                return Md5(q["name"] + q["pwd"] + key) == q["hash"] && known ? player.id.ToString() : "0";
            case "/mySQL_integration/lapPosition.php":
                return Leaderboard(q);
            case "/facebook/get_oauth_uid.php":
                return facebookUid;
            case "/facebook/get_player_by_oauth.php":
                if (facebookName == null || q["uid"] != facebookUid) return "<player/>";
                if (!players.ContainsKey(facebookName)) Register(facebookName, "", "");
                return new System.Xml.Linq.XElement("player", new System.Xml.Linq.XElement("id",
                    new System.Xml.Linq.XAttribute("name", facebookName), new System.Xml.Linq.XAttribute("id", players[facebookName].id))).ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
            case "/ASPX/registrationMessage.aspx":
                Console.WriteLine("[mail] to " + q["playerEmail"] + ": welcome " + q["playerName"] + ", your PIN is " + q["playerPIN"]);
                return "Message sent";
            case "/statuses/update.json":
                if (request.Headers["Authorization"] == null || !request.Headers["Authorization"].StartsWith("Basic ")) { status = 401; return "Unauthorized"; }
                string posted = q["status"];
                Console.WriteLine("[twitter] " + posted);
                return JsonSerializer.Serialize(new { text = posted });
        }
        status = 404;
        return "Not found";
    }

    void Register(string name, string password, string email)
    {
        players[name] = new Player { id = players.Count + 2, password = password, email = email };
    }

    string Leaderboard(NameValueCollection q)
    {
        string place = q["track"] + "/" + q["direction"] + "/" + q["class"];
        Dictionary<string, float> best;
        if (!bests.TryGetValue(place, out best)) bests[place] = best = new Dictionary<string, float>();
        float time, mine;
        float.TryParse(q["laptime"], NumberStyles.Float, CultureInfo.InvariantCulture, out time);
        bool has = best.TryGetValue(q["player"] ?? "", out mine);
        switch (q["action"])
        {
            case "gameplay":
                if (!has || time < mine) best[q["player"] ?? ""] = time;
                return "Lap " + q["lap"] + " recorded";
            case "laptime":
                return has ? mine.ToString(CultureInfo.InvariantCulture) : "";
            case "position":
                return (best.Values.Count(t => t < time) + 1).ToString();
        }
        return "Unknown action";
    }

    static string Md5(string text)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }
}
