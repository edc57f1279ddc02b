using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BestHTTP.Cookies;
using PlayFab;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh, as a new start of the player: cleared PlayerPrefs, the scene that
// example/ builds, and the game server stand-in on a free loopback port.
public abstract class Play
{
    public static readonly int Port = FreePort();
    static readonly GameServer server;
    protected readonly StringWriter Log = new StringWriter();

    static Play()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_ROOT", "http://127.0.0.1:" + Port + "/customer");
        server = new GameServer(Port);
    }

    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    protected Play()
    {
        Console.SetOut(Log);
        Fresh();
    }

    // A first start: no PlayerPrefs but what before sets.
    protected static void Fresh(RuntimePlatform platform = RuntimePlatform.Android, Action before = null)
    {
        PlayerPrefs.DeleteAll();
        if (before != null) before();
        Restart(platform);
    }

    // A new start of the player: statics as a new process has them, PlayerPrefs kept.
    protected static void Restart(RuntimePlatform platform = RuntimePlatform.Android)
    {
        Application.platform = platform;
        Globals.hasInitAds = false;
        TapDaqManager.inst = null;
        TapDaqManager.prepTime = 0;
        PlayfabManager.checkForPlayfabData = PlayfabManager.hasGetTitleData = false;
        PlayfabManager.titleData = new PlayfabManager.TitleData();
        PlayFabService.LogOut();
        CookieJar.Clear();
        Scene.Build();
        Engine.Frame();
    }

    protected static ChengyuText Game { get { return ChengyuText.Instance; } }
    protected static TapDaqManager Ads { get { return TapDaqManager.inst; } }

    protected static void Click(string path) { Scene.Click(path); Engine.Frame(); }
    protected static void Run(float seconds) { Engine.Run(seconds); }
    protected static string Slots { get { return string.Concat(Game.NewChneg.Select(t => t.text)); } }
    protected static string[] Tiles { get { return Game.BtnText.GetComponentsInChildren<ChooseCY>().Select(c => c.StrText).ToArray(); } }
    protected static string[] Hidden { get { return Enumerable.Range(0, 4).Where(i => Game.NewChneg[i].text == "_").Select(i => Game.RightChengYu[i].ToString()).ToArray(); } }
    protected static Monsters Monster(int i) { return Game.Monster[i].GetComponent<Monsters>(); }

    protected static void StartRound() { Click("StartGameBtn"); Engine.Frame(); }

    // Sends the next monster now, as MonsterTime running out does.
    protected static void SendMonster() { Game.Timer = Game.MonsterTime; Engine.Frame(); }

    // Clicks the hidden characters in order: the right answer.
    protected static void Solve() { foreach (string c in Hidden) Click(c); }

    // Clicks two tiles that are not the answer.
    protected static void Wrong() { foreach (string c in Tiles.Except(Hidden).Take(2).ToArray()) Click(c); }

    // Runs frames until the condition holds, at most the given game seconds.
    protected static bool RunUntil(Func<bool> condition, float seconds = 30)
    {
        for (float t = 0; t < seconds && !condition(); t += Engine.FrameTime) Engine.Frame();
        return condition();
    }
}
