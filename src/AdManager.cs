/*
 * Forwards ad initialisation, loading and showing to native functions linked into the iOS player
 * under "__Internal". Each wrapper calls its function only when running as an iPhone player and
 * does nothing on other platforms.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class AdManager 
{
    [DllImport ("__Internal")] private static extern void adsSDKInit();
    [DllImport ("__Internal")] private static extern void adsSDKLoad();
    [DllImport ("__Internal")] private static extern void adsSDKShow();
    
    //Init
    public static void InitSDK()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) { 
            adsSDKInit();
        }
    }
    
    //Load广告
    public static void LoadAds()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) { 
            adsSDKLoad();
        }
    }
    
    //Show广告
    public static void ShowAds()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) { 
            adsSDKShow();
        }
    }
}
