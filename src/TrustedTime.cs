using System;

/// <summary>
/// Keeps TimeUtil on the PlayFab server's clock.
/// </summary>
public class TrustedTime
{
    public static void Init(DateTime serverTime)
    {
        TimeUtil.SetServerTS((int)(serverTime - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds);
    }

    public static void Refresh()
    {
        PlayfabManager.GetTime((ret, dt) =>
        {
            if (ret) Init(dt);
        });
    }
}
