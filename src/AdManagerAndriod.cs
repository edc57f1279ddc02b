using UnityEngine;

public class AdManagerAndriod 
{
    /// <summary>
    /// Must be assigned before ShowAds or showInterstitial runs on Android, otherwise the call
    /// throws.
    /// </summary>
    public static AndroidJavaObject ajo;
    
    public static void InitSDK()
    {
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
