/*
 * Tracks rewarded-video state and talks to an ad SDK and a reward server. A Prepare method chooses
 * one of three video kinds (plain, capped, merchant item) and starts a one-second prepTime.
 * DataManager.Update calls Advance, which shows the ad once that time runs out. The adsOn
 * callbacks update readiness and turn the close state into one of three reward flags; this Update
 * consumes the merchant flag. When isChi is set, getEnjoyInfo fetches EnjoyData and credits
 * sumAward to the PlayerPrefs "gold" value, and RandomCoupons then adds server-granted coupons to
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class TapDaqManager : MonoBehaviour
{
    /// <summary>
    /// Filled by LitJson from the GetUserInfo reply; RandomCoupons needs enjoyId &gt; 0 and
    /// isActivate == 1.
    /// </summary>
    public class EnjoyData
    {
        public int enjoyId = 0;
        public int gid = 0;
        public int isActivate = 0;
        public double unusedCoupons = 0;
        public int sumAward = 0;
    }

    public bool canGiveCrashReward;
    private const string CAPPED_ID = "free-credits";
    public const int CAPPED_VIDEO_MAX_STACK = 3;
    public const int CAPPED_VIDEO_PERIOD = 1200;
    private float checkVideoAvailabilityTimer;
    public bool hasBeenWatchingAdWithoutIntermission;
    public bool hasFailed;
    /// <summary>
    /// Set in Start on the first initialization; DataManager checks it for null before using it.
    /// </summary>
    public static TapDaqManager inst;
    public bool isConfigLoaded;
    private bool isLoadingRewardedVideo;
    public bool isRewardedVideoReady;
    public bool isWatchingAd;
    public bool isWatchingAdCapped;
    public bool isWatchingAdMerchantItem;
    /// <summary>
    /// Static countdown in seconds that Advance lowers; a positive value means an ad is waiting to
    /// be shown.
    /// </summary>
    public static float prepTime;
    public bool shouldGiveReward;
    public bool shouldGiveRewardCapped;
    public bool shouldGiveRewardMerchantItem;
    public bool wasTheVideoCapped;
    public bool wasTheVideoMerchantItem;
    public bool LookAdvertisementRumorNumBer;
    public bool LookAdvertisementPropNumber;

    public bool CanWatchVideoForFreeCredits()
    {
        // Reads the static instance, not this one.
        return inst != null && inst.IsRewardedCappedVideoAvailable();
    }

    /// <summary>
    /// Frees unused assets and forces a GC before the ad, and clears the capped and merchant
    /// markers so adsOnClose grants the plain reward.
    /// </summary>
    public void PrepareToShowRewardedVideo()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
        isWatchingAd = true;
        wasTheVideoCapped = false;
        wasTheVideoMerchantItem = false;
        hasBeenWatchingAdWithoutIntermission = true;
        prepTime = 1f;
    }

    public void PrepareToShowRewardedVideoMerchantItem()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
        wasTheVideoCapped = false;
        wasTheVideoMerchantItem = true;
        // Sets isWatchingAdMerchantItem rather than isWatchingAd; IsWatchingAnyAd covers both.
        isWatchingAdMerchantItem = true;
        hasBeenWatchingAdWithoutIntermission = true;
        prepTime = 1f;
    }

    public void buyGameItemUseCoupons(int itemId)
    {
    }

    public void PrepareToShowRewardedVideoCapped()
    {
        prepTime = 1f;
        Resources.UnloadUnusedAssets();
        GC.Collect();
        wasTheVideoCapped = true;
        wasTheVideoMerchantItem = false;
        isWatchingAdCapped = true;
        hasBeenWatchingAdWithoutIntermission = true;
    }

    /// <summary>
    /// A non-numeric state makes Convert.ToInt32 throw, and a null state becomes 0, the failure
    /// case. The watching flags are cleared first for every value, so DataManager restores volume
    /// on the next frame. Values other than 2 and 0 change nothing else.
    /// </summary>
    public void adsOnClose(string state)
    {
        Debug.Log("adsOnClose " + state);
        isWatchingAd = false;
        isWatchingAdCapped = false;
        isWatchingAdMerchantItem = false;
        switch (Convert.ToInt32(state))
        {
            case 2:
                // The capped marker is checked before the merchant one; the Prepare methods set at
                // most one, so exactly one reward flag ends up true.
                if (wasTheVideoCapped)
                {
                    shouldGiveRewardCapped = true;
                    shouldGiveReward = false;
                    shouldGiveRewardMerchantItem = false;
                    Debug.Log("复活机会增加一次");
                }
                else if (wasTheVideoMerchantItem)
                {
                    shouldGiveRewardMerchantItem = true;
                    shouldGiveRewardCapped = false;
                    shouldGiveReward = false;
                    Debug.Log("道具随机增加一个");
                }
                else
                {
                    shouldGiveReward = true;
                    shouldGiveRewardCapped = false;
                    shouldGiveRewardMerchantItem = false;
                }
                Screen.orientation = ScreenOrientation.Portrait;
                break;
            case 0:
                // Same cleanup as adsOnShowFail, and the video is also marked not ready.
                hasFailed = true;
                shouldGiveReward = false;
                shouldGiveRewardCapped = false;
                shouldGiveRewardMerchantItem = false;
                Screen.orientation = ScreenOrientation.Portrait;
                isRewardedVideoReady = false;
                break;
        }
    }
    public static void Advance()
    {
        // With prepTime 1 at 60 fps (deltaTime about 0.0167), it reaches 0 after about 60 frames;
        // ShowAds is then called once, because prepTime is no longer positive.
        if (prepTime > 0f)
        {
            prepTime -= Time.deltaTime;
            Debug.Log("=======prepTime=======" + prepTime);
            if (prepTime <= 0f)
            {
                Debug.LogWarning("========come in show ads=========");
                AdManagerAndriod.ShowAds();
            }
        }
    }
    /// <summary>
    /// Both availability checks return the same readiness flag.
    /// </summary>
    public bool IsRewardedCappedVideoAvailable()
    {
        return isRewardedVideoReady;
    }

    public bool IsRewardedVideoAvailable()
    {
        return isRewardedVideoReady;
    }

    public bool IsWatchingAnyAd()
    {
        return isWatchingAd || isWatchingAdCapped || isWatchingAdMerchantItem;
    }

    void OnApplicationPause(bool isPaused)
    {
    }
    public void adsOnInitFail(string msg)
    {
        Debug.Log("广告SDK ：adsOnInitFail : " + msg);
    }
    public void adsOnInitSuccess(string countryISO)
    {
        Debug.Log("adsOnInitSuccess,countryISO:" + countryISO);
        // The reported country becomes playerArea, and isConfigLoaded lets DataManager run its
        // area check.
        this.playerArea = countryISO;
        this.isConfigLoaded = true;
    }
    public void adsOnLoadSuccess()
    {
        Debug.Log("广告SDK ：adsOnLoadSuccess");
        isRewardedVideoReady = true;
        isLoadingRewardedVideo = false;
    }


    public void adsOnLoadFail(string msg)
    {
        Debug.Log("广告SDK ：adsOnLoadFail :" + msg);
        isRewardedVideoReady = false;
        isLoadingRewardedVideo = false;
    }
    public void adsOnShowSuccess()
    {
        // A shown video is used up; readiness comes back only with the next adsOnLoadSuccess.
        isRewardedVideoReady = false;
        Debug.Log("广告SDK ：adsOnShowSuccess");
    }
    public void adsOnShowFail(string msg)
    {
        Debug.Log("广告SDK ：adsOnShowFail :" + msg);
        hasFailed = true;
        isWatchingAd = false;
        isWatchingAdCapped = false;
        isWatchingAdMerchantItem = false;
        shouldGiveReward = false;
        shouldGiveRewardCapped = false;
        shouldGiveRewardMerchantItem = false;
        Screen.orientation = ScreenOrientation.Portrait;
        isRewardedVideoReady = false;
    }
    public void adsOnUserClick()
    {
        Debug.Log("广告SDK ：adsOnUserClick");
    }

    private void Start()
    {
        // Only the first instance initializes; later instances skip this, and inst stays on the
        // first.
        if (!Globals.hasInitAds)
        {
            checkVideoAvailabilityTimer = 0f;
            inst = this;
            isLoadingRewardedVideo = false;
            isWatchingAd = false;
            isWatchingAdCapped = false;
            isWatchingAdMerchantItem = false;
            shouldGiveReward = false;
            shouldGiveRewardCapped = false;
            shouldGiveRewardMerchantItem = false;
            isConfigLoaded = false;

            AdManagerAndriod.InitSDK();
            Globals.hasInitAds = true;
        }
    }

    public int tipID = 0;
    public bool istime = false;
    public float m_time = 0;
    public int second = 0;// 多少秒
    public int min = 0;// 多少分钟
    public float t = 0;
    public bool isok;
    public bool isaw;
    public int count;
    public int bloomCount;
    public int restatCont;
    public bool isdie;
    public void waiter()
    {
        Debug.Log("当前几分钟" + min);
        // Passes the minute count as text to updateEveryDayTask, whose body is empty.
        updateEveryDayTask(min.ToString());
    }
    void Update()
    {
        // The merchant reward is consumed here only when no plain or capped reward is pending, and
        // each one adds 1 to bloomCount.
        if (shouldGiveRewardMerchantItem && !shouldGiveReward && !shouldGiveRewardCapped)
        {
            shouldGiveRewardMerchantItem = false;
            bloomCount++;
        }
    }

    public void getGameVerion(string version)
    {
        // Expects a JSON string with a version field, which replaces Cheats.version.
        PlayfabManager.GameVersion gameVersion = JsonConvert.DeserializeObject<PlayfabManager.GameVersion>(version);
        Cheats.version = gameVersion.version;
        Cheats.isGetVersion = true;
        Debug.Log("======Cheats.version=======" + Cheats.version);
    }


    public EnjoyData enjoy = new EnjoyData();
    public IEnumerator getEnjoyInfo()
    {
        // The coroutine yields once after sending the request and does not wait for any callback.
        if (isChi)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("deviceId", PlayfabManager.deviceID);
            dict.Add("gameId", PlayfabManager.titleData.gameId.ToString());
            HttpManager.Instance.SendInBackground(UIURLDefs.GetUserInfo, "post", dict, (json) =>
            {
                // The reply is turned back into JSON text and mapped onto EnjoyData.
                enjoy = LitJson.JsonMapper.ToObject<EnjoyData>(json.ToJson());
                hasGetEnjoyData = true;
                int award = enjoy.sumAward;
                // A stored gold of 100 with sumAward 25 becomes 125; count keeps 25 and isaw is
                // set.
                if (award > 0)
                {
                    isaw = true;
                    this.count = award;
                    int gold = UnityEngine.PlayerPrefs.GetInt("gold", 0);
                    gold = gold + award;
                    UnityEngine.PlayerPrefs.SetInt("gold", gold);
                }
            }, (ec) =>
            {
                UnityEngine.Debug.LogWarning("when  UIURLDefs.GetUserInfo error code :" + ec);

                // The first error callback retries once; a successful retry stores the data but
                // does not credit sumAward.
                HttpManager.Instance.SendInBackground(UIURLDefs.GetUserInfo, "post", dict, (json) =>
                {
                    enjoy = LitJson.JsonMapper.ToObject<EnjoyData>(json.ToJson());
                    hasGetEnjoyData = true;
                }, (ecs) =>
                {
                    UnityEngine.Debug.LogWarning("when  UIURLDefs.GetUserInfo error code :" + ecs);
                }, (ecs) =>
                {
                    UnityEngine.Debug.LogWarning("when  UIURLDefs.GetUserInfo error code :" + ecs);
                });
            }, (ec) =>
            {
                // This error callback only logs and does not retry.
                UnityEngine.Debug.LogWarning("when  UIURLDefs.GetUserInfo error code :" + ec);
            });
        }
        yield return null;

    }
    public void startGetEnjoy()
    {
        StartCoroutine(getEnjoyInfo());
    }

    public void adsView()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("deviceId", PlayfabManager.deviceID);
        dict.Add("gameId", PlayfabManager.titleData.gameId.ToString());
        // Uses enjoy.enjoyId as it stands; before getEnjoyInfo succeeds it is still 0.
        dict.Add("enjoyId", enjoy.enjoyId.ToString());
        HttpManager.Instance.SendInBackground("/ads/view", "post", dict, (json) =>
        {

        }, (ec) =>
        {
            UnityEngine.Debug.LogWarning("when  /ads/view error code :" + ec);
        }, (ec) =>
        { UnityEngine.Debug.LogWarning("when  /ads/view error code :" + ec); });
    }
    public void RandomCoupons()
    {
        // Every branch resets DataManager.Timer, whether or not coupons arrive.
        if (hasGetEnjoyData && isChi && enjoy.enjoyId > 0 && enjoy.isActivate == 1)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("deviceId", PlayfabManager.deviceID);
            dict.Add("gameId", PlayfabManager.titleData.gameId.ToString());
            dict.Add("enjoyId", enjoy.enjoyId.ToString());
            HttpManager.Instance.SendInBackground(UIURLDefs.RandomCoupons, "post", dict, (json) =>
            {
                if (json != null)
                {
                    // The field is read as JSON text and parsed; with unusedCoupons 1.5 and
                    // get_coupons 0.5 the total becomes 2.0, and shouldSave is raised.
                    double get_coupons = Double.Parse(json["get_coupons"].ToJson());

                    if (get_coupons > 0)
                    {
                        enjoy.unusedCoupons += get_coupons;
                        DataManager.Timer = 0;
                        PlayfabManager.shouldSave = true;
                        Debug.LogWarning("==========get_coupons==========="+get_coupons);
                    }
                    else
                    {
                        Debug.Log("=====fas===ads==");
                        DataManager.Timer = 0;
                    }
                }
                else
                {
                    Debug.Log("=====fas===ads==");
                    DataManager.Timer = 0;
                }
            }, (ec) =>
            {
                Debug.LogWarning("when  UIURLDefs.RandomCoupons error code :" + ec);
                DataManager.Timer = 0;
            }, (ec) =>
            {
                Debug.LogWarning("when  UIURLDefs.RandomCoupons error code :" + ec);
                DataManager.Timer = 0;
            });
        }
        else
        {

                DataManager.Timer = 0;
        }
    }

    /// <summary>
    /// Empty until adsOnInitSuccess reports a country.
    /// </summary>
    public string playerArea = "";
    public bool hasJudgeArea = false;
    public bool hasGetEnjoyData = false;
    /// <summary>
    /// Set true by DataManager's area check; getEnjoyInfo and RandomCoupons both require it.
    /// </summary>
    public bool isChi = false;
    public void updateEveryDayTask(string time)
    {
    }
}
