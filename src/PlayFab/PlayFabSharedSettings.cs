/*
 * Holds PlayFab connection and logging settings as a Unity ScriptableObject asset whose public
 * fields Unity serializes. LogLevel defaults to Warning and Error combined as bit flags.
 */
using UnityEngine;

namespace PlayFab
{
    public class PlayFabSharedSettings : ScriptableObject
    {
        public string TitleId;

        public string ProductionEnvironmentUrl = "";
        public WebRequestType RequestType;
        public int RequestTimeout = 2000; 
        public bool RequestKeepAlive = true;
        public bool CompressApiData = true;

        public PlayFabLogLevel LogLevel = PlayFabLogLevel.Warning | PlayFabLogLevel.Error;
        public string LoggerHost = "";
        public int LoggerPort;
        public int LogCapLimit = 30;
        public bool EnableRealTimeLogging;
    }
}
