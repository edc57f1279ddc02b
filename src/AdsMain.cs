/*
 * Drives the iOS ad wrapper from an on-screen test panel and logs ad lifecycle events. Three
 * immediate-mode buttons call AdManager's init, load and show. The public adsOn methods only write
 * each event, with its message or state string, to the log.
 */
using UnityEngine;


public class AdsMain : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }

    void OnGUI()
    {
        // GUI.Button returns true only on the GUI event of the click, so each SDK call fires once
        // per press even though OnGUI runs several times per frame.
        if (GUI.Button(new Rect(50, 50, 500, 100), "初始化"))
        {
            print("call init !");
            AdManager.InitSDK();
        }

        if (GUI.Button(new Rect(600, 50, 500, 100), "加载视频"))
        {
            print("call init !");
            AdManager.LoadAds();
        }

        if (GUI.Button(new Rect(50, 200, 500, 100), "显示视频"))
        {
            print("call init !");
            AdManager.ShowAds();
        }
    }
    
    public void adsOnInitSuccess()
    {
        Debug.Log("广告SDK ：adsOnInitSuccess");

    }
    
    public void adsOnInitFail(string msg)
    {
        Debug.Log("广告SDK ：adsOnInitFail : " + msg);

    }
    
    public void adsOnLoadSuccess()
    {
        Debug.Log("广告SDK ：adsOnLoadSuccess");

    }
    
    public void adsOnLoadFail(string msg)
    {
        Debug.Log("广告SDK ：adsOnLoadFail :" + msg);
    }
    
    public void adsOnShowSuccess()
    {
        Debug.Log("广告SDK ：adsOnShowSuccess");
    }
    

    public void adsOnShowFail(string msg)
    {
        Debug.Log("广告SDK ：adsOnShowFail :" + msg);
    }
    

    public void adsOnUserClick()
    {
        Debug.Log("广告SDK ：adsOnUserClick");
    }

    public void adsOnClose(string state)
    {
        Debug.Log("广告SDK ：adsOnClose " + state);

    }
}
