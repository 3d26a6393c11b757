/*
 * Owns one bottom smart banner and one interstitial ad, made from the two ad unit IDs, which must
 * be set before Init. Init loads the banner and the first interstitial. showInterstitial shows
 * only a loaded interstitial and then requests a new one, and Destroy releases both.
 */
namespace TELSANIA
{
    using System;
    using GoogleMobileAds.Api;
    using UnityEngine;

    [Serializable]
    public class GoogleMobile_Ads
    {
        public string bannerID;
        public string interstitialID;

        private BannerView bannerView;
        private InterstitialAd interstitial;

        public bool isBannerViewVisible { get; private set; }

        public void Init()
        {
            bannerView = new BannerView(bannerID, AdSize.SmartBanner, AdPosition.Bottom);
            // The handler is attached before LoadAd, so it also sees a load that completes during
            // the call; until then the flag stays false.
            bannerView.OnAdLoaded += (sender, args) => isBannerViewVisible = true;
            bannerView.LoadAd(new AdRequest.Builder().Build());
            RequestInterstitial();
        }

        private void RequestInterstitial()
        {
            if (interstitial != null)
                interstitial.Destroy();

            interstitial = new InterstitialAd(interstitialID);
            interstitial.LoadAd(new AdRequest.Builder().Build());
        }

        public void showInterstitial()
        {
            if (interstitial != null && interstitial.IsLoaded())
            {
                interstitial.Show();
                // A shown ad is spent, so a fresh one starts loading for the next call.
                RequestInterstitial();
            }
        }

        ///<summary> a smart banner is 32, 50 or 90 dp high by the screen's height in dp; in pixels </summary>
        public int GetSmartBannerHeight()
        {
            float density = Screen.dpi / 160f;
            float screenHeight = Screen.height / density;
            // Example: 320 dpi gives a density of 2. A screen 1280 pixels high is then 640 dp,
            // which picks 50 dp, returned as 100 pixels.
            int bannerHeight = screenHeight <= 400 ? 32 : (screenHeight <= 720 ? 50 : 90);
            return Mathf.RoundToInt(bannerHeight * density);
        }

        public void Destroy()
        {
            if (bannerView != null)
            {
                bannerView.Destroy();
                bannerView = null;
            }
            if (interstitial != null)
            {
                interstitial.Destroy();
                interstitial = null;
            }
            isBannerViewVisible = false;
        }
    }
}
