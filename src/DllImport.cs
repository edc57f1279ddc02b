/*
 * Exposes native functions linked under "__Internal". GetUdid returns the device identifier string
 * from native code and logs it as a warning, while getGameVersion calls a native function that
 * returns nothing.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


public class DllImport
{
    [System.Runtime.InteropServices.DllImport ("__Internal")] private static extern string getUDID();
    [System.Runtime.InteropServices.DllImport ("__Internal")] private static extern void getVersion();
    
    public static string GetUdid()
    {
        var udid = getUDID();
        UnityEngine.Debug.LogWarning("==============get uuid in unity========"+udid);
        return udid;
    }

    public static void getGameVersion()
    {
        getVersion();
    }
}
