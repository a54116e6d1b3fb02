// Stand-in for the game's server, which can't be had here: it answers the game's form POSTs on
// 127.0.0.1 from players kept in memory, seeded from players.json, and prints each one-time code on
// its console as the text message it stands in for. The port is the GAME_SERVER_PORT setting (8080).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using LitJson;

public class GameServer
{
    class Player
    {
        public int id;
        public string mobile;
        public string name;
        public int money;
        public int code = -1;
        public string login_token = string.Empty;
        public int is_new;
        public Dictionary<int, int> highscore = new Dictionary<int, int>();
    }

    List<Player> players = new List<Player>();
    HttpListener listener = new HttpListener();
    Random random = new Random();

    static void Main()
    {
        int port = Convert.ToInt32(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8080");
        new GameServer(port);
        Console.WriteLine("Game server listening on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public GameServer(int port)
    {
        JsonData seed = JsonMapper.ToObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "players.json")));
        for (int i = 0; i < seed.Count; i++)
        {
            Player player = Add(seed[i]["mobile"].ToString(), seed[i]["name"].ToString());
            player.money = Convert.ToInt32(seed[i]["money"].ToString());
            player.highscore[7] = Convert.ToInt32(seed[i]["highscore"].ToString());
        }
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    Player Add(string mobile, string name)
    {
        Player player = new Player { id = players.Count + 1, mobile = mobile, name = name };
        players.Add(player);
        return player;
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
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            Dictionary<string, object> reply = Answer(context.Request.Url.Segments.Last(), form);
            if (reply == null)
            {
                context.Response.StatusCode = 404;
                reply = Status("failed", "Unknown request");
            }
            byte[] body = Encoding.UTF8.GetBytes(JsonMapper.ToJson(reply));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    Dictionary<string, object> Answer(string name, NameValueCollection form)
    {
        Dictionary<string, object> reply = Status("success", string.Empty);
        Player player = players.Find(p => p.id.ToString() == form["player_id"]);
        bool loggedIn = player != null && player.login_token != string.Empty && player.login_token == form["login_token"];
        int game_id;
        int.TryParse(form["game_id"], out game_id);
        switch (name)
        {
            case "signup":
                string mobile = form["mobile"] ?? string.Empty;
                if (mobile.Length != 10 || !mobile.All(char.IsDigit))
                    return Status("failed", "Please enter a valid 10-digit mobile number");
                player = players.Find(p => p.mobile == mobile);
                if (player == null)
                {
                    player = Add(mobile, "Player " + mobile.Substring(6));
                    player.is_new = 1;
                }
                player.code = random.Next(1000, 10000);
                Console.WriteLine("SMS to " + mobile + ": your code is " + player.code);
                reply["player_id"] = player.id;
                return reply;
            case "login_with_otp":
                if (player == null)
                    return Status("failed", "Unknown player");
                int otp;
                if (!int.TryParse(form["otp"], out otp) || otp != player.code)
                    return Status("not_match", "OTP does not match");
                player.code = -1;
                player.login_token = Guid.NewGuid().ToString("N");
                reply["row"] = new List<object> { Profile(player) };
                player.is_new = 0;
                return reply;
            case "verify_login":
                if (!loggedIn)
                    return Status("no_login", "Please log in");
                reply["row"] = new List<object> { Profile(player) };
                return reply;
            case "insert_score":
                if (!loggedIn)
                    return Status("no_login", "Please log in");
                int score;
                int.TryParse(form["score"], out score);
                if (!player.highscore.ContainsKey(game_id) || player.highscore[game_id] < score)
                    player.highscore[game_id] = score;
                reply["leaderboard"] = Leaderboard(game_id);
                return reply;
            case "get_leaderboard":
                reply["leaderboard"] = Leaderboard(game_id);
                return reply;
            case "get_profile":
                if (!loggedIn)
                    return Status("no_login", "Please log in");
                reply["row"] = new List<object> { new Dictionary<string, object> { { "pm", player.money } } };
                return reply;
        }
        return null;
    }

    static Dictionary<string, object> Status(string status, string error)
    {
        return new Dictionary<string, object> { { "status", status }, { "error", error } };
    }

    static Dictionary<string, object> Profile(Player player)
    {
        return new Dictionary<string, object> {
            { "id", player.id }, { "clan_id", 0 }, { "name", player.name }, { "profile_pic", null }, { "fb_pic_url", null },
            { "login_token", player.login_token }, { "ref_code", "REF" + player.id }, { "is_new", player.is_new } };
    }

    List<object> Leaderboard(int game_id)
    {
        return players.Where(p => p.highscore.ContainsKey(game_id)).OrderByDescending(p => p.highscore[game_id])
            .Select(p => (object)new Dictionary<string, object> { { "player_id", p.id }, { "name", p.name }, { "highscore", p.highscore[game_id] }, { "money", p.money } })
            .ToList();
    }
}
