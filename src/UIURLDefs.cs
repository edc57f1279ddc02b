/*
 * Relative API paths that HttpManager.Send appends to the server root, each beginning with a
 * slash.
 */
using System;
using UnityEngine;

public class UIURLDefs
{
    #region 用户信息

    

    public static String GetUserInfo = "/game/login";

    #endregion
    public static String BuyGameItem = "/buyGameItem";
    public static String RandomCoupons = "/randomCoupons";

    public static String updateEveryDayTask = "/updateEveryDayTask";
}
