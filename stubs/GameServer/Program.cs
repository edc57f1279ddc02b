// Stand-in for the game's HTTP server: a plain server on 127.0.0.1 under /customer that checks the
// Signature header with the seckey of the PlayFab stand-in's title data and keeps the enjoy records
// in memory. Usage: GameServer PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

public class GameServer
{
    class Enjoy { public int enjoyId; public int gid; public double unusedCoupons; public int pendingAward = 10; }

    readonly Dictionary<string, Enjoy> records = new Dictionary<string, Enjoy>();
    readonly Random random = new Random();
    readonly string seckey;
    readonly HttpListener listener = new HttpListener();

    public GameServer(int port)
    {
        var titleData = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "titledata.json")));
        seckey = titleData["seckey"];
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static void Main(string[] args)
    {
        new GameServer(int.Parse(args[0]));
        Console.WriteLine("game server on http://127.0.0.1:" + args[0] + "/customer");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Stop() { listener.Close(); }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
            // A client that went away, as an aborted request does, ends only its own answer.
            try { lock (records) Answer(context); } catch (HttpListenerException) { }
        }
    }

    void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath.TrimEnd('/');
        Dictionary<string, string> fields = Fields(context.Request);
        Console.WriteLine("[server] " + context.Request.HttpMethod + " " + path + " version " + context.Request.Headers["Version"] + " " + string.Join("&", fields.Select(f => f.Key + "=" + f.Value)));
        object data = null;
        int ec = context.Request.Headers["Signature"] == Signature(fields) ? 0 : 1001;
        if (path == "/customer/game/login") data = ec == 0 ? Login(context, fields) : null;
        else if (path == "/customer/randomCoupons") data = ec == 0 ? RandomCoupons(fields, ref ec) : null;
        else if (path != "/customer/ads/view" && path != "/customer")
        {
            context.Response.StatusCode = 404;
            context.Response.Close();
            return;
        }
        var answer = new Dictionary<string, object> { { "ec", ec } };
        if (data != null) answer["data"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(data)));
        byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    // The form fields, decoded from the Base64 the game sends them in.
    static Dictionary<string, string> Fields(HttpListenerRequest request)
    {
        var fields = new Dictionary<string, string>();
        string body = new StreamReader(request.InputStream).ReadToEnd();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            string value = WebUtility.UrlDecode(kv.Length > 1 ? kv[1] : "");
            try { value = Encoding.UTF8.GetString(Convert.FromBase64String(value)); } catch (FormatException) { }
            fields[WebUtility.UrlDecode(kv[0])] = value;
        }
        return fields;
    }

    // MD5 of seckey and the sorted, non-empty fields as key=value joined by &, lower-case hex.
    string Signature(Dictionary<string, string> fields)
    {
        var sorted = fields.Where(f => !string.IsNullOrEmpty(f.Value)).ToList();
        sorted.Sort((a, b) => a.Key.CompareTo(b.Key));
        string text = seckey + string.Join("&", sorted.Select(f => f.Key + "=" + f.Value));
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }

    // The device's record; its pending award is handed out once.
    object Login(HttpListenerContext context, Dictionary<string, string> fields)
    {
        string deviceId = fields.GetValueOrDefault("deviceId", "");
        Enjoy enjoy;
        if (!records.TryGetValue(deviceId, out enjoy))
            records[deviceId] = enjoy = new Enjoy { enjoyId = records.Count + 1 };
        int.TryParse(fields.GetValueOrDefault("gameId"), out enjoy.gid);
        int award = enjoy.pendingAward;
        enjoy.pendingAward = 0;
        context.Response.AppendHeader("Set-Cookie", "session=" + Guid.NewGuid().ToString("N") + "; Path=/customer");
        return new Dictionary<string, object>
        {
            { "enjoyId", enjoy.enjoyId }, { "gid", enjoy.gid }, { "isActivate", 1 },
            { "unusedCoupons", enjoy.unusedCoupons }, { "sumAward", award }
        };
    }

    object RandomCoupons(Dictionary<string, string> fields, ref int ec)
    {
        Enjoy enjoy;
        if (!records.TryGetValue(fields.GetValueOrDefault("deviceId", ""), out enjoy) || enjoy.enjoyId.ToString() != fields.GetValueOrDefault("enjoyId"))
        {
            ec = 1002;
            return null;
        }
        int coupons = random.Next(1, 6);
        enjoy.unusedCoupons += coupons;
        return new Dictionary<string, object> { { "get_coupons", coupons } };
    }
}
