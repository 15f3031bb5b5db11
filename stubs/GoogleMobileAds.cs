// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no ad is fetched or drawn. A banner
// records whether it is shown or destroyed and where it sits, and logs each step.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }

            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        /// <summary>Every banner made so far, newest last.</summary>
        public static readonly List<BannerView> created = new List<BannerView>();

        public bool shown, destroyed;
        public AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.position = position;
            created.Add(this);
        }

        public void LoadAd(AdRequest request) { shown = true; Debug.Log("BannerView: loaded"); }

        public void Show() { shown = true; Debug.Log("BannerView: shown"); }

        public void Hide() { shown = false; Debug.Log("BannerView: hidden"); }

        public void Destroy() { destroyed = true; shown = false; Debug.Log("BannerView: destroyed"); }

        public void SetPosition(AdPosition adPosition) { position = adPosition; Debug.Log("BannerView: at " + adPosition); }
    }
}
