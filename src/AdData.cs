/*
 * Sets up AdMob banner and interstitial ads once and routes ad requests. ShowAd prefers the
 * Dordevel ad and falls back to the interstitial, while ShowVideoAd hands rewarded videos to
 * Dordevel. Init must run before ShowAd because Init is what creates the interstitial. IsEnabled
 * gates every show call.
 */
using System;
using UnityEngine;
using DG.Tweening;
using GoogleMobileAds.Api;

public static class AdData{

	public static string UNITY_ADS = string.Empty;
    public static string ADMOB_BANNER_ID = "ADMOB_BANNER_UNIT_ID";
    public static string ADMOB_INTERSTITIAL_ID = "ADMOB_INTERSTITIAL_UNIT_ID";

    static int AdFlag = 0;

    public static BannerView BannerView;
    public static InterstitialAd InterstitialAd;

    static bool _loaded;
    public static bool IsEnabled;

    /// <summary>
    /// Runs once. _loaded is set only after AdInit returns, so if creating the ads throws, a later
    /// call tries again.
    /// </summary>
    public static void Init()
    {
        if (_loaded)
            return;

        UNITY_ADS = "UNITY_ADS_GAME_ID";

        IsEnabled = true;
        AdInit();

        _loaded = true;

    }

    static void AdInit()
    {
        BannerInterstInit();
    }

    /// <summary>
    /// Calls Init only if it has not completed before; otherwise it does nothing.
    /// </summary>
    public static void AdReInit(bool adEnable = true)
    {
        if (!_loaded)
            Init();

    }
    
    static void BannerInterstInit()
    {
        if (IsEnabled)
        {
            // Banner
            if (BannerView == null)
            {
                // The null check keeps repeat calls from creating a second banner. The banner
                // stays hidden until its OnAdLoaded handler shows it.
                BannerView = new BannerView(ADMOB_BANNER_ID, AdSize.SmartBanner, AdPosition.Bottom);
                AdRequest request = new AdRequest.Builder().Build();
                BannerView.LoadAd(request);

                BannerView.OnAdLoaded += (object sender, EventArgs args) =>
                {
                    BannerView.Show();
                };
            }

            // Interstitial
            if (InterstitialAd == null)
            {
                InterstitialAd = new InterstitialAd(ADMOB_INTERSTITIAL_ID);
                AdRequest requestFS = new AdRequest.Builder().Build(); 
                InterstitialAd.LoadAd(requestFS);

                // After each close it reloads with the same request, so the next ShowAd finds a
                // loaded interstitial.
                InterstitialAd.OnAdClosed += (object sender, EventArgs args) =>
                {
                    InterstitialAd.LoadAd(requestFS);
                };
            }
        }
        else
        {
            //удаление баннера
            if (BannerView != null)
            {
                // Hides the banner and drops both ad references, so the null checks above would
                // build new ones on a later enabled pass.
                BannerView.Hide();
                BannerView = null;
            }
            //удаление фулла
            if (InterstitialAd != null)
            {
                InterstitialAd = null;
            }
        }
    }

    public static void ShowAd()
    {
        if (!IsEnabled)
            return;
        
        // The Dordevel ad takes priority and the interstitial is the fallback. This needs Init to
        // have created the interstitial first.
        if (Dordevel.DordevelAds.isAdReady)
        {
            Dordevel.DordevelAds.ShowAd();
        }
        else if (InterstitialAd.IsLoaded())
            InterstitialAd.Show();
    }

    public static void ShowVideoAd(string item, Action<string> callback)// данные - попытки за просмотр рекламы
    {
        // With ads disabled the callback fires at once with the same item, so the reward is
        // granted without a video.
        if (IsEnabled)
            Dordevel.Dordevel.getInstance().ShowVideo(item, callback);
        else
            callback.Invoke(item);
    }
}
