/*
 * Static flags; TapDaqManager.Start checks and sets Globals.hasInitAds before initializing.
 */
using UnityEngine;

public class Global
{
  
  
   public static bool hasInitAds;
   
}
public class Globals
{
    public static bool hasInitAds;
}
