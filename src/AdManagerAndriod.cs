using UnityEngine;

public class AdManagerAndriod 
{
    /// <summary>
    /// The Unity activity, taken by InitSDK on Android before ShowAds or showInterstitial runs.
    /// </summary>
    public static AndroidJavaObject ajo;
    
    public static void InitSDK()
    {
        if (Application.platform == RuntimePlatform.Android)
            ajo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
    }
    
    //Show广告
    public static void ShowAds()
    {
        if (Application.platform == RuntimePlatform.Android) { 
            Debug.Log("调用播放动画========================");
            ajo.Call("showAds");
        }
    }

    public static void showInterstitial()
    {
        if (Application.platform == RuntimePlatform.Android) { 
            ajo.Call("showInterstitial");
        }
    }
}
