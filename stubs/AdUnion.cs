// Stand-in for the AdUnion ad SDK (namespace AdUnion): each call logs what the SDK was asked.
using UnityEngine;

namespace AdUnion
{
    public class AdUnionContext
    {
        static readonly AdUnionContext instance = new AdUnionContext();
        public static AdUnionContext GetInstance() { return instance; }
        public AndroidJavaObject GetActivity() { return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"); }
    }

    public class OnAuInitListenerProxy : AndroidJavaProxy
    {
        public OnAuInitListenerProxy() : base("com.mob4399.adunion.listener.OnAuInitListener") { }
    }

    public class AdUnionBanner
    {
        readonly string id;
        public AdUnionBanner(string id) { this.id = id; }
        /// <summary>
        /// Only logs in this stub. The SDK's banner would request and display an ad.
        /// </summary>
        public void loadBanner() { Debug.Log("[AdUnion] banner " + id + " loaded"); }
    }

    public class AdUnionInterstitial
    {
        readonly string id;
        public AdUnionInterstitial(string id) { this.id = id; }
        public void show() { Debug.Log("[AdUnion] interstitial " + id + " shown"); }
    }

    public class AdUnionRewardVideo
    {
        readonly string id;
        public AdUnionRewardVideo(string id) { this.id = id; }
        public void show() { Debug.Log("[AdUnion] reward video " + id + " shown"); }
    }

    public class AdUnionSplash
    {
        public AdUnionSplash(string id) { Debug.Log("[AdUnion] splash " + id + " shown"); }
    }

    public static class LogUtils
    {
        public static void print(string message) { Debug.Log("[AdUnion] " + message); }
    }

    public static class ToastUtils
    {
        public static void showToast(string message) { Debug.Log("[AdUnion] toast: " + message); }
    }
}
