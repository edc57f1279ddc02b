/*
 * Checks helpers away from the game screen: the bullet pool's recycle timing, TimeUtil's
 * server-clock offset and remaining-time sums, the global Assert.Be, and the defaults of settings
 * and data types. Each test gets the same fresh scene and cleared PlayerPrefs as the game tests.
 */
using System;
using PlayFab;
using PlayFab.Internal;
using UnityEngine;

namespace Tests;

using Xunit;

// The pool, the clock helpers and the small library pieces.
public class LibraryTests : Play
{
    [Fact]
    public void TheBulletPoolHandsOutABulletThatComesBackTwoSecondsLater()
    {
        var pool = BulletsPool.GetInstance();
        GameObject bullet = pool.GetObj("Bullet");
        Assert.Equal("Bullet", bullet.name);
        // A pooled bullet stays active just under two seconds, then is deactivated and parked at
        // (201, -137, -137); the next GetObj returns that same object active again.
        Run(1.9f);
        Assert.True(bullet.activeSelf);
        Run(0.2f);
        Assert.False(bullet.activeSelf);
        Assert.Equal(new Vector3(201, -137, -137), bullet.transform.position);
        Assert.Same(bullet, pool.GetObj("Bullet"));
        Assert.True(bullet.activeSelf);
    }

    /// <summary>
    /// Unix seconds now minus the given count; a negative count gives a time in the future.
    /// </summary>
    static int Ago(int seconds) { return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds - seconds; }

    [Fact]
    public void TimeUtilFollowsTheServerClockAndCountsRemainingTime()
    {
        // With the server 100 s behind, GetUtcTimeNow lags the real clock by about 100 s.
        TimeUtil.SetServerTS(Ago(100));
        Assert.InRange((DateTime.UtcNow - TimeUtil.GetUtcTimeNow()).TotalSeconds, 99, 101);
        TimeUtil.SetServerTS(Ago(0));
        // With the clocks in step, a start 30 s ahead leaves the full 60, one 20 s ago leaves
        // about 40, and one 90 s ago is clamped to 0.
        Assert.Equal(60, TimeUtil.GetRemainTimeWithSince1970SecUtc(Ago(-30), 60));
        Assert.InRange(TimeUtil.GetRemainTimeWithSince1970SecUtc(Ago(20), 60), 39, 41);
        Assert.Equal(0, TimeUtil.GetRemainTimeWithSince1970SecUtc(Ago(90), 60));
        // Returns 1 for a past timestamp and -1 for a future one.
        Assert.Equal(1, TimeUtil.CompareLocalTimeTs(Ago(10)));
        Assert.Equal(-1, TimeUtil.CompareLocalTimeTs(Ago(-10)));
        Assert.Equal(new DateTime(1970, 1, 2), TimeUtil.GetServerTS(86400));
        Assert.Equal(TimeUtil.GetUtcTimeNow().Month, TimeUtil.GetMonth());
    }

    [Fact]
    public void AssertBeThrowsItsFormattedMessage()
    {
        global::Assert.Be(true, "{0}");
        Assert.Equal("score 7 of 10", Assert.Throws<Exception>(() => global::Assert.Be(false, "score {0} of {1}", 7, 10)).Message);
        // Be fills the placeholders before throwing, so a placeholder with no argument raises
        // FormatException, while a true condition formats nothing.
        Assert.Throws<FormatException>(() => global::Assert.Be(false, "score {0}"));
    }

    [Fact]
    public void ReflectionShimsSettingsDefaultsAndDataHolders()
    {
        var method = typeof(string).GetMethod("ToUpperInvariant");
        var upper = (Func<string>)method.CreateDelegate(typeof(Func<string>), "abc");
        Assert.Equal("ABC", upper());
        Assert.Equal("ToUpperInvariant", upper.GetDelegateName());
        Assert.Same(typeof(int), typeof(int).GetTypeInfo().AsType());
        var settings = ScriptableObjectOf<PlayFabSharedSettings>();
        Assert.True(settings.LogLevel.HasFlag(PlayFabLogLevel.Warning) && settings.LogLevel.HasFlag(PlayFabLogLevel.Error));
        Assert.Equal(2000, settings.RequestTimeout);
        Assert.Empty(new RankData().guns);
        Assert.Equal("/randomCoupons", UIURLDefs.RandomCoupons);
        Assert.Equal(3, CommonConstants.ENV_SETTING_HTTP_MAX_CONCURRENT_CONNECT);
    }

    /// <summary>
    /// Builds the object with new, so only field initialisers supply the defaults checked.
    /// </summary>
    static T ScriptableObjectOf<T>() where T : new() { return new T(); }
}
