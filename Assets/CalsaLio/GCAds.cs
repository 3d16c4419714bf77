/*
 * Defines the per-platform ad unit IDs, a set of ad event callbacks, and the abstract base for ad
 * services. Each service registers itself with GAdsManager in Awake and listens for
 * GDEvent.OnSettingLoaded. When the settings arrive, it copies admobAdId from GCPlay's setting,
 * picks the banner and interstitial IDs for the running platform, and only then calls the
 * subclass's OnInit. The default ad operations only log the call, so that subclasses can override
 * them.
 */
using System;
using UnityEngine;

[Serializable]
public class AdsUnitID
{
    public bool isEnabled;
    public string androidBanner = string.Empty;
    public string androidInster = string.Empty;
    public string iOSBanner = string.Empty;
    public string iOSInster = string.Empty;
    public string wp8Banner = string.Empty;
    public string wp8Inster = string.Empty;
}

namespace CalsaLio
{
    public class GAdsEvents
    {
        /// <summary>
        /// Each callback starts as an empty lambda, so it can be invoked without a null check and
        /// handlers can be added with +=.
        /// </summary>
        public Action OnAdLoaded = () => { };
        public Action OnAdOpened = () => { };
        public Action OnAdFailedToLoad = () => { };
        public Action OnAdClosing = () => { };
        public Action OnAdClosed = () => { };
        public Action OnAdLeftApplication = () => { };
    }

    public abstract class GCAds : GCBase
    {
        /// <summary>
        /// Stays null until OnSettingLoaded runs, so UnitID also returns null before the settings
        /// load.
        /// </summary>
        protected AdsUnitID _settingUnitID;
        protected abstract void OnInit();


        public string BannerSettingID { get; protected set; }
        public string InsterSettingID { get; protected set; }

        public AdsUnitID UnitID { get { return _settingUnitID; } }
        public GAdsEvents BannerEvents = new GAdsEvents();
        public GAdsEvents InsterEvents = new GAdsEvents();
        public abstract bool IsAvaiable { get; }
        public abstract bool IsBannerLoaded { get;  }
        public abstract bool IsInsLoaded { get;  }
        /// <summary>
        /// A duplicate caught by IsDestroyDouble is destroyed and neither registers with
        /// GAdsManager nor listens for settings.
        /// </summary>
        protected virtual void Awake()
        {
            if (!IsDestroyDouble)
            {
                GAdsManager.RegisterService(this);
                DontDestroyOnLoad(this);
                RegisterEvent<GDEvent, GCPlay>(GDEvent.OnSettingLoaded, OnSettingLoaded);
            }
        }
        public virtual void OnAdded()
        {
        }
        protected virtual void OnSettingLoaded(GCPlay sender)
        {
            _settingUnitID = sender.Setting.admobAdId;
            // Platforms not listed here, such as the editor or desktop players, fall back to the
            // Android IDs.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    InsterSettingID = _settingUnitID.androidInster;
                    BannerSettingID = _settingUnitID.androidBanner;
                    break;
                case RuntimePlatform.IPhonePlayer:
                    InsterSettingID = _settingUnitID.iOSInster;
                    BannerSettingID = _settingUnitID.iOSBanner;
                    break;
                case RuntimePlatform.WP8Player:
                    InsterSettingID = _settingUnitID.wp8Inster;
                    BannerSettingID = _settingUnitID.wp8Banner;
                    break;
                default:
                    InsterSettingID = _settingUnitID.androidInster;
                    BannerSettingID = _settingUnitID.androidBanner;
                    break;
            }
            // OnInit runs after both IDs are set, so subclasses can read BannerSettingID and
            // InsterSettingID inside it.
            OnInit();
        }
        /// <summary>
        /// GAdsManager.Active calls this method and OnServiceDeactived when the active service
        /// changes.
        /// </summary>
        public virtual void OnServiceActived()
        {
            Log(GetType().Name + ": On Service Active");
        }
        public virtual void OnServiceDeactived()
        {
            Log(GetType().Name + ":On Service Deactive");
        }
        public virtual void LoadBanner()
        {
            Log(GetType().Name + ":Load banner");
        }
        public virtual void LoadIns()
        {
            Log(GetType().Name + ":Load Ins");
        }
        public virtual void ShowBanner()
        {
            Log(GetType().Name + ":Show banner");
        }
        public virtual void ShowInters()
        {
            Log(GetType().Name + ":Show Ins");
        }
        public virtual void HideBanner()
        {
            Log(GetType().Name + ":Hide banner");
        }
        public virtual void DestroyBanner()
        {
            Log(GetType().Name + ":Destroy banner");
        }
        public virtual void DestroyInters()
        {
            Log(GetType().Name + ":Destroy Inster");
        }

    }
}
