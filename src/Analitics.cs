/*
 * Starts the Amplitude client with logging switched on and the stored key, then reports that to
 * the Unity console. It also provides static hooks for level, purchase and ad-view events;
 * LevelButon calls StartLevel when a bought level is launched.
 */
using System;
using System.Runtime;
using UnityEngine;

public static class Analitics
{
    static string AMPLITUDE_KEY = "AMPLITUDE_API_KEY";

    public static void Init()
    {
        var amplitude = Amplitude.Instance;
        amplitude.logging = true;
        amplitude.init(AMPLITUDE_KEY);

        Debug.Log("Amplitude Initialized");
    }

    static void InitializeFirebase()
    {
        string googlePlayPackageName = "GOOGLE";
    }

    #region Уровни
    public static void StartLevel(int level, int car)
    {
    }

    public static void EndLevel(int level, int car, int coins, int diamonds)
    {
    }
    #endregion

    #region Покупки
    public static void BuyGoods(string key)
    {
    }

    public static void BuyCar(int id)
    {

    }

    public static void BuyUpgradeCar(int car, string upgateName)
    {

    }
    #endregion

    #region Просмотр рекламы
    public static void WathchedAdsManikin()
    {

    }
    public static void WathchedAdsManikinIfZero()
    {


    }
    public static void WathchedAdsCoins()
    {

    }

    public static void WathchedAdsDiamonds()
    {


    }
    #endregion
}
