// Stand-in for the PlayFab SDK and service (namespace PlayFab): the settings enums, and a local
// service for the calls PlayfabManager makes: custom-id login, server time and title data, which
// it reads from titledata.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace PlayFab
{
    public enum WebRequestType { UnityWww, HttpWebRequest, UnityWebRequest }

    [Flags]
    public enum PlayFabLogLevel { None = 0, Debug = 1, Info = 2, Warning = 4, Error = 8, All = Debug | Info | Warning | Error }

    public static class PlayFabService
    {
        static readonly HashSet<string> accounts = new HashSet<string>();
        static string loggedInId;

        public static bool IsLoggedIn { get { return loggedInId != null; } }

        public static void LoginWithCustomId(string customId, bool createAccount, Action<string> onSuccess, Action<string> onError)
        {
            if (string.IsNullOrEmpty(customId)) { onError("custom id is empty"); return; }
            if (!accounts.Contains(customId) && !createAccount) { onError("account not found"); return; }
            accounts.Add(customId);
            loggedInId = customId;
            onSuccess(customId);
        }

        // Ends the session, as the service does when a login expires.
        public static void LogOut() { loggedInId = null; }

        public static void GetTime(Action<DateTime> onSuccess, Action<string> onError)
        {
            if (IsLoggedIn) onSuccess(DateTime.UtcNow); else onError("not logged in");
        }

        public static void GetTitleData(Action<Dictionary<string, string>> onSuccess, Action<string> onError)
        {
            if (!IsLoggedIn) { onError("not logged in"); return; }
            onSuccess(JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "titledata.json"))));
        }
    }
}
