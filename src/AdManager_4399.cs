/*
 * Drives an Android ad SDK from a Unity component. Awake stores the static instance, fetches the
 * SDK context and calls the native init with AppId, and InitAd then creates the interstitial and
 * reward-video objects. Banners load once per IsShowBanner flag, and ReStartLoadBanner re-arms
 * that flag and reloads after a delay. ShowRewardVideo pauses game time and rebinds
 * VideoShowSuccess and VideoShowFail, so whichever event is invoked restores the time scale.
 * Interstitials are shown only on every InterShowCount-th request.
 */
using System.Collections;
using AdUnion;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AdManager_4399 : MonoBehaviour
{
    [Header("Appid")]
    public string AppId;

    public string bannerId;
    public string InterId;
    public string VideoId;
    public string SplashId;
    private AdUnionContext adContext;
    private GameObject ExitGame;
    private AdUnionBanner banner;
    private AdUnionInterstitial interstitial;
    private AdUnionRewardVideo rewardVideo;

    /// <summary>
    /// Set in Awake, so the most recently awakened component is the one referenced here.
    /// </summary>
    public static AdManager_4399 Instence_;

    [HideInInspector] public UnityEvent VideoShowFail;
    [HideInInspector] public UnityEvent VideoShowSuccess;

    [HideInInspector]
    public bool IsShowBanner;

    public int InterShowCount;
    private int interCallCount;

    private void Awake()
    {
        Instence_ = this;
        adContext = AdUnionContext.GetInstance();
        InitSDK();
    }

    private void Start()
    {
        // Starting with the flag true lets the first LoadBanner call actually load.
        IsShowBanner = true;

        DontDestroyOnLoad(gameObject);
        // These are fresh events with no listeners; ShowRewardVideo attaches its listeners to them
        // later.
        VideoShowFail = new UnityEvent();
        VideoShowSuccess = new UnityEvent();
    }

    /// <summary>
    /// 初始化SDK 传入AppId
    /// </summary>
    public void InitSDK()
    {
        Debug.Log("======InitSDK=========");
        AndroidJavaClass AndroidProxy_AU = new AndroidJavaClass("com.mob4399.adunion.AdUnionSDK");
        // Calls the static Java init with the current activity, AppId and a listener proxy; the
        // init result is reported to that proxy object.
        AndroidProxy_AU.CallStatic("init", adContext.GetActivity(), AppId, new OnAuInitListenerProxy());
    }

    /// <summary>
    /// 初始化广告类型
    /// </summary>
    public void InitAd()
    {
        LoadInterstitial();
        LoadRewardVideo();
    }

    /// <summary>
    /// 加载Banner广告
    /// </summary>
    public void LoadBanner()
    {
        // Each load clears the flag, so further calls do nothing until ReStartBanner sets it true
        // again.
        if (IsShowBanner)
        {
            Debug.Log("=====加载Banner======");
            banner = new AdUnionBanner(bannerId);
            banner.loadBanner();
            IsShowBanner = false;
        }

    }

    /// <summary>
    /// 重新加载Banner广告
    /// </summary>
    public void ReStartLoadBanner()
    {
        StartCoroutine(ReStartBanner());
    }

    private IEnumerator ReStartBanner()
    {
        // WaitForSeconds counts scaled time, so this wait does not advance while ShowRewardVideo
        // holds Time.timeScale at 0.
        yield return new WaitForSeconds(50);
        IsShowBanner = true;
        LoadBanner();
    }

    /// <summary>
    /// 显示开屏广告
    /// </summary>
    public void LoadSplash()
    {

        LogUtils.print("加载开屏广告");
        Debug.Log("====加载开屏广告====");
        // The splash object is not kept; constructing it is the whole action here.
        new AdUnionSplash(SplashId);

    }
    /// <summary>
    /// 加载插屏
    /// </summary>
    public void LoadInterstitial()
    {
        interstitial = new AdUnionInterstitial(InterId);

    }

    /// <summary>
    /// 显示插屏
    /// </summary>
    public void ShowInterstitial()
    {
        // Without an interstitial object it starts creating one, shows a toast and returns without
        // counting the call.
        if (interstitial == null)
        {
            LoadInterstitial();
            ToastUtils.showToast("请先初始化");
            return;
        }
        interCallCount ++;
        // With InterShowCount = 3, calls one and two only count, the third shows and resets the
        // counter to 0; a value of 1 or less shows on every call.
        if (interCallCount >= InterShowCount)
        {
            interstitial.show();
            interCallCount = 0;
        }

    }

    /// <summary>
    /// 加载视频
    /// </summary>
    public void LoadRewardVideo()
    {
        // Only null is rejected; an empty VideoId still creates the object.
        if (VideoId != null)
        {
            rewardVideo = new AdUnionRewardVideo(VideoId);
        }
    }

    /// <summary>
    /// 显示视频
    /// </summary>
    public void ShowRewardVideo(string VideoType)
    {
        if (rewardVideo == null)
        {
            LoadRewardVideo();
            ToastUtils.showToast("请先初始化");
            return;
        }
        // Game time stays frozen until one of the two events below is invoked.
        Time.timeScale = 0;
        // Clearing before adding means each call replaces the previous binding, so only the latest
        // VideoType is handled.
        VideoShowSuccess.RemoveAllListeners();
        VideoShowSuccess.AddListener(() =>
        {
            ShowVideoSuccessReward(VideoType);
        });
        VideoShowFail.RemoveAllListeners();
        VideoShowFail.AddListener(() =>
        {
            ShowVideoFailReward(VideoType);
        });
        rewardVideo.show();
        
    }

    /// <summary>
    /// 观看视频成功回调
    /// </summary>
    private void ShowVideoSuccessReward(string VideoType)
    {
        // Restores the time scale to 1 regardless of its value before the video.
        Time.timeScale = 1;
    }

    /// <summary>
    /// 观看视频失败回调
    /// </summary>
    private void ShowVideoFailReward(string VideoType)
    {
        Time.timeScale = 1;
        Debug.Log("=====视频失败====" + VideoType);
        
    }


}
