// Stand-in for the Google Mobile Ads SDK: no ad network here; a requested ad "loads" (a banner
// raises OnAdLoaded on the next engine frame, an interstitial is loaded at once), showing prints a
// line, and a shown interstitial closes at once and raises OnAdClosed.
using System;
using DG.Tweening;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        private readonly string name;

        private AdSize(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        private readonly string adUnitId;
        private readonly AdSize size;
        private readonly AdPosition position;

        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.size = size;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("[ads] banner " + adUnitId + " requested");
            // The SDK answers later, so handlers attached right after LoadAd still hear it.
            DOVirtual.DelayedCall(0f, () =>
            {
                if (OnAdLoaded != null)
                    OnAdLoaded(this, EventArgs.Empty);
            }, true);
        }

        public void Show()
        {
            Debug.Log("[ads] banner " + adUnitId + " shown (" + size + ", " + position + ")");
        }

        public void Hide()
        {
            Debug.Log("[ads] banner " + adUnitId + " hidden");
        }
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("[ads] interstitial " + adUnitId + " requested");
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("[ads] interstitial " + adUnitId + " not loaded");
                return;
            }
            Debug.Log("[ads] interstitial " + adUnitId + " shown");
            loaded = false;
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            Debug.Log("[ads] interstitial " + adUnitId + " destroyed");
            loaded = false;
        }
    }
}
