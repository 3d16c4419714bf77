/*
 * Service that turns the three GDEvent log events into Unity console messages, filtered by
 * GCPlay's logLevel.
 */
using UnityEngine;

namespace CalsaLio
{
    public class GCLogger : GCService
    {
        /// <summary>
        /// GCManager.Reg calls this during GCService.Awake, so the log listeners exist from
        /// startup.
        /// </summary>
        public override void OnRegistered()
        {
            base.OnRegistered();
            RegisterEvent<GDEvent, object>(GDEvent.OnAppLogInfo, OnAppLogInfo);
            RegisterEvent<GDEvent, object>(GDEvent.OnAppLogWarning, OnAppLogWarning);
            RegisterEvent<GDEvent, object>(GDEvent.OnAppLogError, OnAppLogError);
        }

        private void OnAppLogInfo(object message)
        {
            Log(GLogLevel.Info, message);
        }

        private void OnAppLogWarning(object message)
        {
            Log(GLogLevel.Warning, message);
        }

        private void OnAppLogError(object message)
        {
            Log(GLogLevel.Error, message);
        }

        protected virtual void Log(GLogLevel level, object message)
        {
            GCPlay gcPlay = G<GCPlay>();
            if (gcPlay)
            {
                // Masks the level with the configured logLevel; when the result equals none of the
                // three cases, for example because logLevel lacks that level's bits, nothing is
                // logged, and without a GCPlay the level passes unfiltered.
                level &= gcPlay.logLevel;
            }
            switch (level)
            {
                case GLogLevel.Info:
                    Debug.Log(message);
                    break;
                case GLogLevel.Warning:
                    Debug.LogWarning(message);
                    break;
                case GLogLevel.Error:
                    Debug.LogError(message);
                    break;
                default:
                    break;
            }
        }
    }

}
