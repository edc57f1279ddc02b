/*
 * Cheats holds the app version and flags that DataManager and TapDaqManager overwrite at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Cheats {
    public static string version = "1.0.0";
    public static bool willReset = false;
    public static bool isGetVersion = false;
}

public class dfdas:MonoBehaviour
{
    void Start()
    {
        
    }
    public void devide()
    {
    }
}
