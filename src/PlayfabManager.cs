using System;
using System.Text;
using PlayFab;
using UnityEngine;

/// <summary>
/// Logs in to PlayFab with the device id, then hands DataManager the server time and the title
/// data (area, seckey, gameId). Also encodes the fields sent to the game server.
/// </summary>
public class PlayfabManager
{
    public class GameVersion
    {
        public string version;
    }

    public class TitleData
    {
        public string area = "";
        public string seckey = "";
        public int gameId;
    }

    public static bool checkForPlayfabData;
    public static bool hasGetTitleData;
    public static bool shouldSave;
    public static TitleData titleData = new TitleData();
    public static string deviceID = SystemInfo.deviceUniqueIdentifier;

    public static bool HaveLoggedIn()
    {
        return PlayFabService.IsLoggedIn;
    }

    // On success DataManager.Update sees checkForPlayfabData and asks for the time and title data.
    public static void Login(Action callback, bool createAccount)
    {
        PlayFabService.LoginWithCustomId(deviceID, createAccount, (playFabId) =>
        {
            checkForPlayfabData = true;
            if (callback != null) callback();
        }, (error) =>
        {
            Debug.LogWarning("PlayFab login failed: " + error);
        });
    }

    public static void GetTime(Action<bool, DateTime> callback)
    {
        PlayFabService.GetTime((time) => callback(true, time), (error) => callback(false, DateTime.UtcNow));
    }

    public static void AskTitleData()
    {
        PlayFabService.GetTitleData((data) =>
        {
            string value;
            if (data.TryGetValue("area", out value)) titleData.area = value;
            if (data.TryGetValue("seckey", out value)) titleData.seckey = value;
            if (data.TryGetValue("gameId", out value)) int.TryParse(value, out titleData.gameId);
            hasGetTitleData = true;
        }, (error) =>
        {
            Debug.LogWarning("PlayFab title data failed: " + error);
        });
    }

    public static string EncodeString(string str)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
    }

    public static string DecodeString(string str)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(str));
    }
}
