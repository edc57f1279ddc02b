using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Tests;

using Xunit;

// The rewarded video's callbacks, the region check, AdUnion ads and iOS.
public class AdsTests : Play
{
    /// <summary>
    /// Regex.Escape makes the text match literally, so the dots and parentheses in "showAds()" are
    /// not pattern syntax. Every match counts, so "showAds()" also matches
    /// "currentActivity.showAds()", which is why the check after Run(2) still expects 1.
    /// </summary>
    int Count(string logged) { return Regex.Matches(Log.ToString(), Regex.Escape(logged)).Count; }

    [Fact]
    public void APreparedVideoMutesShowsAboutASecondLaterAndItsCloseGivesTheReward()
    {
        // A null value sends the call with no arguments, and one frame is already enough for the
        // sound to be muted.
        Scene.Send("TapDaqManager", "PrepareToShowRewardedVideo", null);
        Engine.Frame();
        Assert.Equal(0, AudioListener.volume);
        // Run(0.9f) and then 0.2 more bracket the delay: there is no show by 0.9 seconds and
        // exactly one by 1.1. The later Run(2) checks that the show is not repeated.
        Run(0.9f);
        Assert.Equal(0, Count("showAds()"));
        Run(0.2f);
        Assert.Equal(1, Count("currentActivity.showAds()"));
        Run(2);
        Assert.Equal(1, Count("showAds()"));
        // The argument "2" leads to the reward asserted below, while the failure test passes "0"
        // and gets hasFailed instead.
        Scene.Send("TapDaqManager", "adsOnClose", "2");
        Engine.Frame();
        Assert.True(Ads.shouldGiveReward);
        Assert.False(Ads.shouldGiveRewardCapped || Ads.shouldGiveRewardMerchantItem);
        Assert.Equal(1, AudioListener.volume);
    }

    [Theory]
    [InlineData("PrepareToShowRewardedVideoCapped")]
    [InlineData("PrepareToShowRewardedVideoMerchantItem")]
    public void AClosedVideoRewardsOnlyWhatTheLastPrepareAskedFor(string prepare)
    {
        Scene.Send("TapDaqManager", "PrepareToShowRewardedVideo", null);
        // The second prepare comes after the plain one, so after the close only its own flag
        // should be set and shouldGiveReward should stay false.
        Scene.Send("TapDaqManager", prepare, null);
        Assert.True(Ads.IsWatchingAnyAd());
        // This calls the callback directly rather than by message, so no frame runs before the
        // flags are read.
        Ads.adsOnClose("2");
        bool capped = prepare.EndsWith("Capped");
        Assert.Equal(capped, Ads.shouldGiveRewardCapped);
        Assert.Equal(!capped, Ads.shouldGiveRewardMerchantItem);
        Assert.False(Ads.shouldGiveReward);
        // The next frame uses up the merchant-item flag: bloomCount ends at 1 in that case and
        // stays 0 in the capped one.
        Engine.Frame();
        Assert.Equal(capped ? 0 : 1, Ads.bloomCount);
        Assert.False(Ads.shouldGiveRewardMerchantItem);
    }

    [Fact]
    public void AFailedVideoClearsTheRewardsAndTheReadiness()
    {
        // The load success is what makes the free-credit video available, so the failed close
        // below has readiness to clear.
        Ads.adsOnLoadSuccess();
        Assert.True(Ads.CanWatchVideoForFreeCredits());
        Ads.PrepareToShowRewardedVideo();
        Ads.adsOnClose("0");
        Assert.True(Ads.hasFailed);
        Assert.False(Ads.shouldGiveReward || Ads.IsRewardedVideoAvailable() || Ads.IsWatchingAnyAd());
        Ads.adsOnLoadSuccess();
        Ads.PrepareToShowRewardedVideoCapped();
        Ads.adsOnShowFail("no fill");
        Assert.False(Ads.IsRewardedCappedVideoAvailable() || Ads.IsWatchingAnyAd());
    }

    [Theory]
    [InlineData("TW", true)]
    [InlineData("", true)]
    [InlineData("US", false)]
    public void TheRegionCheckComparesTheSdkCountryWithTheTitleDataArea(string country, bool inside)
    {
        Scene.Send("TapDaqManager", "adsOnInitSuccess", country);
        Engine.Frame();
        // A single frame after the init callback must have fetched the title data and judged the
        // area.
        Assert.True(PlayfabManager.hasGetTitleData);
        Assert.True(Ads.hasJudgeArea);
        Assert.Equal(inside, Ads.isChi);
    }

    [Fact]
    public void TheInterstitialShowsEveryInterShowCountCallsAfterLoading()
    {
        // Initialisation of the SDK is logged once before the test starts, yet each of the next
        // two sends logs the toast until InitAd runs, hence 2.
        Assert.Equal(1, Count("AdUnionSDK.init(com.unity3d.player.UnityPlayer.currentActivity, app-1,"));
        Scene.Send("AdManager_4399", "ShowInterstitial", null);
        Scene.Send("AdManager_4399", "ShowRewardVideo", "revive");
        Assert.Equal(2, Count("toast: 请先初始化"));
        AdManager_4399.Instence_.InitAd();
        for (int i = 0; i < 6; i++) AdManager_4399.Instence_.ShowInterstitial();
        Assert.Equal(2, Count("interstitial inter-1 shown"));
    }

    [Fact]
    public void ARewardVideoStopsTimeUntilItsSuccessOrFailureListener()
    {
        var ads = AdManager_4399.Instence_;
        ads.InitAd();
        ads.ShowRewardVideo("revive");
        Assert.Equal(1, Count("reward video video-1 shown"));
        // Time.timeScale is the stub's static field, so the manager's pause and resume can be read
        // directly.
        Assert.Equal(0, Time.timeScale);
        Scene.Send("AdManager_4399", "VideoShowSuccess", null);
        Assert.Equal(1, Time.timeScale);
        ads.ShowRewardVideo("gold");
        // The failure event is invoked directly, without a message, and must still restore
        // timeScale and log the reward kind.
        ads.VideoShowFail.Invoke();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, Count("视频失败====gold"));
    }

    [Fact]
    public void TheBannerLoadsOnceAndAgain50SecondsAfterARestartAndTheSplashShows()
    {
        var ads = AdManager_4399.Instence_;
        ads.LoadBanner();
        ads.LoadBanner();
        ads.ReStartLoadBanner();
        // ReStartLoadBanner schedules a reload: by 49.9 seconds only the first load is logged, and
        // by 50.1 there is a second. The repeated LoadBanner call adds none.
        Run(49.9f);
        Assert.Equal(1, Count("banner banner-1 loaded"));
        Run(0.2f);
        Assert.Equal(2, Count("banner banner-1 loaded"));
        ads.LoadSplash();
        Assert.Equal(1, Count("splash splash-1 shown"));
    }

    [DllImport("__Internal")] static extern int internal_calls();

    [Fact]
    public void TheAdsMainMenuReachesTheNativesOnIPhoneOnly()
    {
        // The counter is read before and after each step, so only the difference matters.
        int before = internal_calls();
        GUI.Press("初始化");
        Engine.Frame();
        // On the default Android platform, pressing the init button reaches no native call.
        Assert.Equal(before, internal_calls());
        Restart(RuntimePlatform.IPhonePlayer);
        foreach (string label in new[] { "初始化", "加载视频", "显示视频" }) GUI.Press(label);
        Engine.Frame();
        // Three pressed buttons give three calls. GetUdid and getGameVersion then add two more,
        // for before + 5.
        Assert.Equal(before + 3, internal_calls());
        Assert.StartsWith("ios-", DllImport.GetUdid());
        DllImport.getGameVersion();
        Assert.Equal(before + 5, internal_calls());
        // On AdsMain the close callback is only logged, once, with its argument.
        Scene.Send("AdsMain", "adsOnClose", "2");
        Assert.Equal(1, Count("广告SDK ：adsOnClose 2"));
    }
}
