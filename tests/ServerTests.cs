/*
 * Exercises networking against the local server started by the shared base: PlayFab login and
 * title data, HttpManager's success, server-failure and transport-failure callbacks, cookies, the
 * three-at-once request limit with aborts, the release root, crash reports and the version header.
 * Requests queued by Send complete only when Engine.Frame runs, so each test runs a frame before
 * asserting. Request lines written to the console are checked through Log.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Tests;

using Xunit;

// PlayFab, the game server's calls through HttpManager, the game version.
public class ServerTests : Play
{
    static HttpManager Http { get { return HttpManager.Instance; } }
    /// <summary>
    /// The private root URL is read and overwritten by reflection, so tests can see and redirect
    /// where requests go.
    /// </summary>
    static readonly System.Reflection.FieldInfo ServerRoot = typeof(HttpManager).GetField("_serverRootUrl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

    static Dictionary<string, string> Device()
    {
        // Game id 1001 matches the gameId returned in the title data.
        return new Dictionary<string, string> { { "deviceId", PlayfabManager.deviceID }, { "gameId", "1001" } };
    }

    [Fact]
    public void LoginBringsTheServerTimeAndTheTitleDataAndResumeRefreshesTheTime()
    {
        // Zeroing the server timestamp first shows that login sets it again.
        Fresh(before: () => TimeUtil.SetServerTS(0));
        Engine.Frame();
        Assert.True(PlayfabManager.HaveLoggedIn());
        Assert.Equal("local-dev-seckey", PlayfabManager.titleData.seckey);
        Assert.Equal(1001, PlayfabManager.titleData.gameId);
        Assert.Equal("CN;HK;TW;MO", PlayfabManager.titleData.area);
        Assert.InRange((DateTime.UtcNow - TimeUtil.GetUtcTimeNow()).TotalSeconds, -5, 5);
        // After a logout and a zeroed clock, a resume message with pause false logs in again and
        // brings the time back in step.
        TimeUtil.SetServerTS(0);
        PlayFab.PlayFabService.LogOut();
        Engine.SendToAll("OnApplicationPause", false);
        Assert.True(PlayfabManager.HaveLoggedIn());
        Assert.InRange((DateTime.UtcNow - TimeUtil.GetUtcTimeNow()).TotalSeconds, -5, 5);
    }

    [Fact]
    public void TheEnjoyRecordAddsItsAwardToGoldAndRandomCouponsAddsCoupons()
    {
        Ads.adsOnInitSuccess("CN");
        Engine.Frame();
        // Before the enjoy record is fetched, RandomCoupons sends no request.
        Ads.RandomCoupons();
        Assert.DoesNotContain("randomCoupons", Log.ToString());
        Scene.Send("TapDaqManager", "startGetEnjoy", null);
        // The fetched record adds its award of 10 to the gold pref within one second.
        Assert.True(RunUntil(() => Ads.hasGetEnjoyData, 1));
        Assert.Equal(10, PlayerPrefs.GetInt("gold"));
        Assert.True(Ads.enjoy.enjoyId > 0);
        // With the timer at 30, RandomCoupons adds coupons, resets the timer to near zero and
        // flags a PlayFab save.
        DataManager.Timer = 30;
        Ads.RandomCoupons();
        Assert.True(RunUntil(() => Ads.enjoy.unusedCoupons > 0, 0.1f));
        Assert.InRange(DataManager.Timer, 0, 0.1f);
        Assert.True(PlayfabManager.shouldSave);
        Ads.adsView();
        Engine.Frame();
        Assert.Contains("/customer/ads/view", Log.ToString());
    }

    [Fact]
    public void DataIsDecodedForSuccessAndServerCodesAndTransportErrorsReachTheirCallbacks()
    {
        JsonData data = null;
        var codes = new List<string>();
        Http.Send(UIURLDefs.GetUserInfo, "post", Device(), d => data = d, ec => codes.Add("fail " + ec), ec => codes.Add("sysFail " + ec));
        Http.Send("/unknown", "post", Device(), d => codes.Add("succ"), ec => codes.Add("fail " + ec), ec => codes.Add("sysFail " + ec));
        // A wrong seckey makes the server reject the coupon call with code 1001 through the fail
        // callback, while the unknown path fails at the transport with 404; codes keep their send
        // order.
        PlayfabManager.titleData.seckey = "wrong";
        Http.Send(UIURLDefs.RandomCoupons, "post", Device(), d => codes.Add("succ"), ec => codes.Add("fail " + ec), ec => codes.Add("sysFail " + ec));
        Engine.Frame();
        Assert.Equal(1, (int)data["isActivate"]);
        Assert.Equal(new[] { "sysFail 404", "fail 1001" }, codes);
        Assert.NotEqual("", Http.GetCookie("session"));
        Http.ClearCookie();
        Assert.Equal("", Http.GetCookie("session"));
        // Nothing listens on loopback port 1, so the refused connection reaches sysFail with -1.
        ServerRoot.SetValue(Http, "http://127.0.0.1:1/customer");
        Http.Send(UIURLDefs.GetUserInfo, "post", Device(), d => codes.Add("succ"), ec => codes.Add("fail " + ec), ec => codes.Add("sysFail " + ec));
        Engine.Frame();
        Assert.Equal("sysFail -1", codes[2]);
    }

    [Fact]
    public void AFourthRequestWaitsForOneOfThreeAndWaitingOrRunningOnesCanBeAborted()
    {
        var answered = new List<int>();
        for (int i = 1; i <= 5; i++)
        {
            int n = i;
            Http.Send("/ads/view", "post", Device(), d => answered.Add(n));
        }
        // The sixth request is aborted while still waiting, so AbortRequestById returns true and
        // its callback never runs.
        Assert.True(Http.AbortRequestById(Http.Send("/ads/view", "post", Device(), d => answered.Add(6))));
        Engine.Frame();
        // One frame finishes only the first three, since three requests run at once.
        Assert.Equal(new[] { 1, 2, 3 }, answered);
        // Aborting id 100 still returns true; the waiting fourth and fifth then complete.
        Assert.True(Http.AbortRequests(new List<int> { 100 }));
        Engine.Frame();
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, answered);
        Http.Send("/ads/view", "post", Device(), d => answered.Add(7));
        // AbortAll cancels request 7 before it answers and logs the abort message.
        Http.AbortAll();
        Engine.Run(0.1f);
        Assert.Equal(5, answered.Count);
        Assert.Contains("http request aborted!", Log.ToString());
    }

    [Fact]
    public void AReleaseBuildSendsToTheProductionServer()
    {
        Assert.Equal("http://127.0.0.1:" + Port + "/customer", ServerRoot.GetValue(Http));
        // A release build restarted uses the production constant instead of GAME_SERVER_ROOT;
        // finally restores debug mode, because statics carry over to later tests.
        Debug.isDebugBuild = false;
        try
        {
            Restart();
            Assert.Equal(CommonConstants.ENV_SETTING_PROD_ANDRIUD_HTTP_SERVER_ROOT, ServerRoot.GetValue(Http));
        }
        finally { Debug.isDebugBuild = true; }
    }

    [Fact]
    public void ACrashReportGoesToTheServerRoot()
    {
        bool sent = false;
        Http.SendCrashReport("token", "1.0", "stack", d => sent = true);
        Engine.Frame();
        Assert.True(sent);
        // The crash report posts to the root path itself and carries a version header.
        Assert.Contains("POST /customer version", Log.ToString());
    }

    [Fact]
    public void TheGameVersionFromNativeCodeIsSentAsTheVersionHeader()
    {
        // The version message sets Cheats.version, and later requests carry it as their version
        // header.
        Scene.Send("TapDaqManager", "getGameVerion", "{\"version\":\"2.3.4\"}");
        Assert.Equal("2.3.4", Cheats.version);
        Ads.adsView();
        Engine.Frame();
        Assert.Contains("/customer/ads/view version 2.3.4", Log.ToString());
    }
}
