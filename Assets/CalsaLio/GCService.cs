/*
 * Base for framework services. In Awake, an instance that is not a duplicate subscribes its
 * virtual lifecycle handlers to GCPlay's GDEvent events, registers with GCManager and survives
 * scene loads. When destroyed, it unregisters its events and leaves GCManager.
 */
using UnityEngine;

namespace CalsaLio
{

    /// <summary>
    /// HFrame Service component
    /// </summary>
    public abstract class GCService : GCBase
    {
        /// <summary>
        /// Recive all Listener event
        /// </summary>
        protected virtual void Awake()
        {
            if (!IsDestroyDouble)
            {
                RegisterEvent<GDEvent, GCPlay>(GDEvent.OnAppInit, OnAppInit);
                RegisterEvent<GDEvent, GCPlay>(GDEvent.OnSettingLoaded, OnSettingLoaded);
                RegisterEvent<GDEvent, GCPlay>(GDEvent.OnAppStart, OnAppStart);
                RegisterEvent<GDEvent, GCPlay>(GDEvent.OnAppPaused, OnAppPaused);
                RegisterEvent<GDEvent, GCPlay>(GDEvent.OnAppResumed, OnAppResumed);
                RegisterEvent<GDEvent, GCPlay>(GDEvent.OnAppDestroy, OnAppDestroy);
                // OnAppQuit is bound to GDEvent.OnAppLogInfo, the event that GCPlay raises from
                // OnApplicationQuit.
                RegisterEvent<GDEvent, GCPlay>(GDEvent.OnAppLogInfo, OnAppQuit);

                // Registration comes after the subscriptions, so an OnRegistered override such as
                // GCLogger's runs with them already in place.
                RegisterGC(true);
            }
        }

        protected virtual void RegisterGC(bool isDontDestroyOnLoad = false)
        {
            GCManager.Reg(this);

            if (isDontDestroyOnLoad)
            {
                DontDestroyOnLoad(this);
            }
        }

        protected virtual void OnRemoveGC()
        {
            GCManager.RemoveService(this);
        }

        protected override void OnDestroy()
        {
            // Events are removed first and then the service is dropped from GCManager; for a
            // duplicate destroyed in Awake, RemoveService finds nothing.
            base.OnDestroy();
            OnRemoveGC();
        }
        #region Event
        protected virtual void OnAppInit(GCPlay sender)
        {
        }
        protected virtual void OnSettingLoaded(GCPlay sender)
        {
        }
        protected virtual void OnAppStart(GCPlay sender)
        {
        }
        protected virtual void OnAppPaused(GCPlay sender)
        {
        }
        protected virtual void OnAppResumed(GCPlay sender)
        {
        }
        protected virtual void OnAppDestroy(GCPlay sender)
        {
        }
        protected virtual void OnAppQuit(GCPlay sender)
        {
        }
        #endregion
    }

}
