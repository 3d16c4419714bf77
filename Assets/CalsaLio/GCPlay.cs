using UnityEngine;

namespace CalsaLio
{
    /// <summary>
    /// HFrame Plays component
    /// </summary>
    public class GCPlay : GCBase
    {
        public const string SettingFile = "Assets/CalsaLio/Resources/HFrameConfig.asset";
        public const string SettingName = "HFrameConfig";

        [HideInInspector]
        public GLogLevel logLevel;
        private bool _isPrimaryInstance;
        /// <summary>
        /// Loaded setting
        /// </summary>
        public GSetting Setting { get; set; }
        /// <summary>
        /// When the component awake
        /// </summary>
        private void Awake()
        {
            // IsDestroyDouble destroys a second GCPlay. Only the first one registers and persists
            // across scenes.
            _isPrimaryInstance = !IsDestroyDouble;
            if (_isPrimaryInstance)
            {
                GCManager.Reg(this);
                DontDestroyOnLoad(this);
            }
        }

        private void OnEnable()
        {
            // Fires OnAppInit on every enable of the primary instance, before Start begins loading
            // the settings. A second one, destroyed at the end of this frame, must not run the jobs.
            if (_isPrimaryInstance)
            {
                JobCoroutine.Init(this);
                RaiseEvent(GDEvent.OnAppInit, this);
            }
        }
        private void Start()
        {
            Log("Start load setting...");
            GSetting.LoadSetting(OnSettingLoaded);
        }

        protected override void OnDestroy()
        {
            if (_isPrimaryInstance)
            {
                // Teardown order: notify listeners, clear the download queue, unload cached
                // bundles, and then drop this component's own subscriptions.
                RaiseEvent(GDEvent.OnAppDestroy, this);
                GDManager.ClearQueue();
                GAssetManager.UnloadAssets();
                base.OnDestroy();
            }
        }
        private void OnApplicationPause(bool isPaused)
        {
        }

        private void OnApplicationQuit()
        {
            if (_isPrimaryInstance)
            {
                RaiseEvent(GDEvent.OnAppLogInfo, this);
            }
        }
        private void OnSettingLoaded(GSetting loadedSetting)
        {
            // Setting is assigned before either event fires. OnSettingLoaded also precedes
            // OnAppStart, so services read their settings before any start logic runs.
            Setting = loadedSetting;
            RaiseEvent(GDEvent.OnSettingLoaded, this);
            RaiseEvent(GDEvent.OnAppStart, this);
        }
    }

}
