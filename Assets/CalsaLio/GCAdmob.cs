/*
 * Wraps a banner and an interstitial ad object from AdsAdmobFactory behind the AdmobAdBase
 * overrides. OnInit creates both, each with an AdListener that passes the plug-in's callbacks to
 * BannerEvents or InsterEvents. It then creates their ads with the setting IDs and, when
 * UnitID.isEnabled, hands itself to GAdsManager.Active. Each public operation calls the base
 * method first and then acts on the matching object only if it is non-null. So a null from the
 * factory, or a Destroy call, leaves only the base behaviour.
 */
using GoogleAdsWP8;

namespace CalsaLio
{
    /// <summary>
    /// The AdMob ad service: a banner and an interstitial from AdsAdmobFactory (none when the factory
    /// gives null), whose events go to BannerEvents and InsterEvents.
    /// </summary>
    public class GCAdmob : AdmobAdBase
    {
        /// <summary>
        /// Null when the factory gave no banner or after DestroyBanner; every member checks it
        /// before use.
        /// </summary>
        private IAdsAdmob _banner;
        private IAdsAdmob _inters;

        protected override void OnInit()
        {
            // The listener keeps the BannerEvents object read at this moment and forwards all
            // banner callbacks to it.
            _banner = AdsAdmobFactory.CreateBannerAd(new AdListener(BannerEvents));
            _inters = AdsAdmobFactory.CreateInterstitialAd(new AdListener(InsterEvents));
            // CreateAds runs only on the objects the factory actually returned.
            if (_banner != null)
                _banner.CreateAds(BannerSettingID);
            if (_inters != null)
                _inters.CreateAds(InsterSettingID);
            // Runs last, so both ads already exist when this service is handed to GAdsManager.
            if (UnitID.isEnabled)
                GAdsManager.Active(this);
        }

        public override bool IsAvaiable
        {
            // True when at least one ad object exists; it says nothing about either being loaded.
            get { return _banner != null || _inters != null; }
        }

        public override bool IsBannerLoaded
        {
            // The && short-circuit keeps IsLoaded from being called on a null banner.
            get { return _banner != null && _banner.IsLoaded(); }
        }

        public override bool IsInsLoaded
        {
            get { return _inters != null && _inters.IsLoaded(); }
        }

        public override void LoadBanner()
        {
            base.LoadBanner();
            if (_banner != null)
                _banner.LoadAds(new AdRequest());
        }

        public override void LoadIns()
        {
            base.LoadIns();
            if (_inters != null)
                _inters.LoadAds(new AdRequest());
        }

        public override void ShowBanner()
        {
            base.ShowBanner();
            if (_banner != null)
                _banner.ShowAds();
        }

        public override void ShowInters()
        {
            base.ShowInters();
            if (_inters != null)
                _inters.ShowAds();
        }

        public override void HideBanner()
        {
            base.HideBanner();
            if (_banner != null)
                _banner.HideAds();
        }

        public override void DestroyBanner()
        {
            base.DestroyBanner();
            if (_banner != null)
                _banner.DestroyAds();
            // Cleared even when already null, so a second DestroyBanner only repeats the base
            // call, and later Load or Show calls skip the plug-in.
            _banner = null;
        }

        public override void DestroyInters()
        {
            base.DestroyInters();
            if (_inters != null)
                _inters.DestroyAds();
            _inters = null;
        }

        /// <summary>
        /// Forwards the plug-in's ad events to one GAdsEvents.
        /// </summary>
        private class AdListener : IAdListener
        {
            private readonly GAdsEvents _events;

            public AdListener(GAdsEvents events)
            {
                _events = events;
            }

            public void FireAdLoaded()
            {
                _events.OnAdLoaded();
            }

            public void FireAdOpened()
            {
                _events.OnAdOpened();
            }

            public void FireAdClosing()
            {
                _events.OnAdClosing();
            }

            public void FireAdClosed()
            {
                _events.OnAdClosed();
            }

            public void FireAdLeftApplication()
            {
                _events.OnAdLeftApplication();
            }

            public void FireAdFailedToLoad(string message)
            {
                // Only this callback logs; the message goes to the log alone, since
                // OnAdFailedToLoad takes no argument.
                GLogs.Log(GLogLevel.Warning, "Ad failed to load: {0}", message);
                _events.OnAdFailedToLoad();
            }
        }
    }
}
