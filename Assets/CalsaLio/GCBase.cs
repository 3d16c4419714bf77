/*
 * Base MonoBehaviour for framework components. It offers lookups of other components through
 * GCManager and GAdsManager, and it detects and destroys a duplicate of a service type. It
 * registers event handlers with GEManager and keeps a removal action for each one, so OnDestroy
 * can unregister them all. Logging goes through GLogs at a chosen level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalsaLio
{
    /// <summary>
    /// Base component of HFrame UGUI
    /// </summary>
    public abstract class GCBase : MonoBehaviour, IGComponent
    {
        private GCAudio _gcAudio;
        private IList<Action> _removeEventActions = new List<Action>();
        /// <summary>
        /// Reading this property has a side effect: when another service of the same type is
        /// already registered, it destroys this component and returns true.
        /// </summary>
        protected virtual bool IsDestroyDouble
        {
            get
            {
                var result = IsSecondInstance;
                if (result) Destroy(this);
                return result;
            }
        }
        protected virtual bool IsSecondInstance
        {
            get
            {
                // True when GCManager already holds a service of this exact runtime type; it is
                // checked in Awake before registering, so it finds an earlier instance rather than
                // this one.
                return G(this.GetType());
            }
        }

        public GCAudio CAudio
        {
            get
            {
                // Unity's bool test re-queries the lookup when the cached component was destroyed
                // or never found.
                if (!_gcAudio)
                {
                    _gcAudio = G<GCAudio>();
                }
                return _gcAudio;
            }
        }

        #region Global Component Functions
        /// <summary>
        /// Get the component by type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public virtual T G<T>() where T : GCBase
        {
            return GCManager.Get<T>();
        }

        public virtual GCBase G(Type type)
        {
            return GCManager.GetService(type);
        }

        public virtual GCAds GAds<T>() where T : GCAds
        {
            return GAdsManager.GetAds<T>();
        }

        public GCAds Ads
        {
            get { return GAdsManager.Ads; }
        }

        #endregion


        #region Register Event Listeners
        /// <summary>
        /// Register event
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="H"></typeparam>
        /// <param name="evt"></param>
        /// <param name="handlers"></param>
        protected virtual void RegisterEvent<T, H>(T evt, params Action<H>[] handlers)
        {
            GEManager<T, H>.RegisterEvent(evt, handlers);
            // The closure captures the same handlers array, so OnDestroy removes exactly what was
            // registered here.
            _removeEventActions.Add(() =>
            {
                RemoveEvent<T, H>(evt, handlers);
            });
        }
        /// <summary>
        /// Remove Event
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="H"></typeparam>
        /// <param name="gEvt"></param>
        /// <param name="handlers"></param>
        protected virtual void RemoveEvent<T, H>(T gEvt, params Action<H>[] handlers)
        {
            GEManager<T, H>.RemoveEvent(gEvt, handlers);
        }

        /// <summary>
        /// Raise Event by target event enum
        /// </summary>
        /// <param name="gameEvt"></param>
        protected virtual void RaiseEvent(GDEvent gameEvt)
        {
            // Uses GCBase as the H type argument of GEManager; GCPlay passes itself as the sender,
            // so its raises go through GEManager<GDEvent, GCPlay>, the pair that GCService
            // registers its handlers with.
            GEManager<GDEvent, GCBase>.RaiseEvent(gameEvt, this);
            Log("Raise event '{0}' by {1}", gameEvt.ToString(), GetType().FullName);
        }

        /// <summary>
        /// Raise Event by target event enum
        /// </summary>
        /// <param name="gameEvt"></param>
        protected virtual void RaiseEvent<T>(T gameEvt)
        {
            GEManager<T, GCBase>.RaiseEvent(gameEvt, this);
            Log("Raise event '{0}' by {1}", gameEvt.ToString(), GetType().FullName);
        }

        /// <summary>
        /// Raise Event by target event enum
        /// </summary>
        /// <param name="gameEvt"></param>
        protected virtual void RaiseEvent<T, H>(T gameEvt, H sender)
        {
            GEManager<T, H>.RaiseEvent(gameEvt, sender);
            // Logs the sender's type, which may differ from the type of the component raising the
            // event.
            Log("Raise event '{0}' by {1}", gameEvt.ToString(), sender.GetType().FullName);
        }

        #endregion

        /// <summary>
        /// GCManager.Reg calls OnRegistered once when it adds a component, and RemoveService or
        /// RemoveObject call OnRemove before dropping it.
        /// </summary>
        public virtual void OnRegistered()
        {

        }
        public virtual void OnRemove()
        {

        }

        /// <summary>
        /// Runs every stored removal action and then clears the list; subclasses that override
        /// OnDestroy call base to keep this behaviour, as GCService does.
        /// </summary>
        protected virtual void OnDestroy()
        {
            foreach (var removeEventAction in _removeEventActions)
            {
                removeEventAction();
            }
            _removeEventActions.Clear();
        }
        #region Log

        protected virtual void Log(object format, params object[] paramList)
        {
            GLogs.Log(GLogLevel.Info, format, paramList);
        }
        protected virtual void LogWarn(object format, params object[] paramList)
        {
            GLogs.Log(GLogLevel.Warning, format, paramList);
        }

        protected virtual void LogErr(object format, params object[] paramList)
        {
            GLogs.Log(GLogLevel.Error, format, paramList);
        }

        protected virtual void assert(bool condition,string assertString="",bool pauseOnFail=false)
        {
            GLogs.assert(condition,assertString,pauseOnFail);
        }
        #endregion
    }

}
