/*
 * Keeps one persistent MonoBehaviour that starts PlayFab login, watches shared static flags and
 * drives ad timing each frame. Awake publishes itself through static fields, starts login and
 * survives scene loads. Update raises Timer and turns PlayfabManager.checkForPlayfabData into a
 * fetch of server time and title data. Once the ad config and the title data are both loaded, it
 * runs a single check that matches the player's area against the title's list. It also ticks
 * TapDaqManager's ad countdown and mutes audio while an ad plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using PlayFab;
using UnityEngine;

public class DataManager : MonoBehaviour {
    private void Awake()
    {
        // Both statics point at this component, so a later DataManager's Awake would replace them.
        coroutineObject = this; 
        Instance = this;       
        // Logs in only when PlayfabManager reports no session; the coroutine ends after one frame
        // and the callback does nothing.
        StartCoroutine(InitPlayfab());
      
        DontDestroyOnLoad(this);
        // Stores the build version as already known; TapDaqManager.getGameVerion can later
        // overwrite it with a server value.
        Cheats.version = Application.version;
        Cheats.isGetVersion = true;
    }


    private void Start()
    {
       
    }


    public static DataManager Instances {
        get {
            return DataManager.Instance;
        }
    }


    public static MonoBehaviour coroutineObject;

    public static float sinceFromLastSaveTime;
    public static DataManager Instance;


    /// <summary>
    /// Seconds added by Update; TapDaqManager.RandomCoupons sets it back to 0 on every path.
    /// </summary>
    public static float Timer;
    public Transform panel;

    void Update()
    {
        Timer += Time.deltaTime;
        if (PlayfabManager.checkForPlayfabData)
        {
            // The flag is cleared before the fetch, so each raise causes one fetch rather than one
            // per frame.
            PlayfabManager.checkForPlayfabData = false;
            CheckPlayfabData();
           
        }
      

        if (TapDaqManager.inst != null)
        {
            // Runs once: it needs adsOnInitSuccess to have set isConfigLoaded and the title data
            // to be present, and hasJudgeArea is set afterwards whatever the result.
            if (!TapDaqManager.inst.hasJudgeArea
              && TapDaqManager.inst.isConfigLoaded
              && PlayfabManager.hasGetTitleData)
            {
                if (!string.IsNullOrEmpty(PlayfabManager.titleData.area))
                {
                    // For area "US;CA" and playerArea "CA", the second entry matches; Contains
                    // also lets entry "USA" match playerArea "US".
                    string[] areaList = PlayfabManager.titleData.area.Split(new string[] {";" }, StringSplitOptions.None);

                    if (string.IsNullOrEmpty(TapDaqManager.inst.playerArea))
                    {
                        TapDaqManager.inst.isChi = true;
                    }
                    else
                    {
                        for (int i = 0; i < areaList.Length; i++)
                        {
                            if (areaList[i].Contains(TapDaqManager.inst.playerArea))
                            {
                                TapDaqManager.inst.isChi = true;
                                break;
                            }
                        }
                    }
                }
                TapDaqManager.inst.hasJudgeArea = true;
            }
        }

       
        if (TapDaqManager.inst != null)
        {
            // Counts down prepTime set by the Prepare methods and shows the ad when it runs out.
            TapDaqManager.Advance();
            // Volume is rewritten every frame, so while TapDaqManager exists any other volume
            // setting is replaced.
            if (TapDaqManager.inst.IsWatchingAnyAd())
            {
                AudioListener.volume = 0;
            }
            else
            {
                AudioListener.volume = 1;
            }
        }
    }
    public IEnumerator InitPlayfab()
    {
        if (!PlayfabManager.HaveLoggedIn())
        {
            PlayfabManager.Login(() => {}, true);
        }
        yield return null;
    }
    public void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            StartCoroutine(InitPlayfab());
            // Only on resume: logs in again if needed and refreshes the trusted clock.
            TrustedTime.Refresh();
        }
    }
    public void OnApplicationQuit()
    {
        Application.Quit();
    }

    public void BackMainScence()
    {
    }

    void CheckPlayfabData()
    {
        PlayfabManager.GetTime((ret, dt) =>
        {
            // The server time seeds TrustedTime; the ret argument is ignored.
            TrustedTime.Init(dt);
        });
        PlayfabManager.AskTitleData();
    }
}
