/*
 * Keeps a static registry of GCAds services and tracks which one of them is active. Services add
 * themselves through RegisterService, which calls OnAdded once per instance. Active then switches
 * the current service by its list index, calling OnServiceDeactived on the old one before
 * OnServiceActived on the new one. Ads returns the active service, while GetAds and Active<T> find
 * a service by its exact runtime type, so a subclass does not match a query for its base type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalsaLio
{
    public class GAdsManager
    {
        private static List<GCAds> _adServices = new List<GCAds>();
        /// <summary>
        /// -1 means no service has been activated yet; once set, it indexes into _adServices.
        /// </summary>
        private static int _currentAdsIndex = -1;
        #region public Static method
        public static void RegisterService(GCAds ads)
        {
            if (!_adServices.Contains(ads))
            {
                _adServices.Add(ads);
                ads.OnAdded();
            }
        }
        public static void RegisterService<T>(T ads) where T : GCAds
        {
            if (!_adServices.Contains(ads))
            {
                _adServices.Add(ads);
                ads.OnAdded();
            }
        }

        /// <summary>
        /// Only the first registered service whose type equals T is activated; if none matches,
        /// nothing happens.
        /// </summary>
        public static void Active<T>() where T : GCAds
        {
            foreach (var ads in _adServices)
            {
                if (ads.GetType() == typeof(T))
                {
                    Active(ads);
                    break;
                }
            }
        }

        /// <summary>
        /// An unregistered service is ignored. The first activation records the index and calls
        /// OnServiceActived. A switch deactivates the old service before it activates the new one.
        /// Activating the current service again only logs a warning.
        /// </summary>
        public static void Active(GCAds ads)
        {
            int i = _adServices.IndexOf(ads);
            if (i > -1)
            {
                if (_currentAdsIndex < 0)
                {
                    _currentAdsIndex = i;
                    _adServices[_currentAdsIndex].OnServiceActived();
                }
                else if (_currentAdsIndex != i)
                {
                    _adServices[_currentAdsIndex].OnServiceDeactived();
                    _currentAdsIndex = i;
                    _adServices[_currentAdsIndex].OnServiceActived();
                }
                else
                {
                    Debug.LogWarning("Can not active: " + ads.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Returns the first registered service of exactly type T, or null when there is none.
        /// </summary>
        public static T GetAds<T>() where T : GCAds
        {
            foreach (var ads in _adServices)
            {
                if (ads.GetType() == typeof(T))
                {
                    return ads as T;
                }
            }

            return null;
        }
        #endregion
        #region public properties
        public static GCAds Ads
        {
            get
            {
                if (_currentAdsIndex < 0)
                {
                    Debug.LogWarning("No Ad Service Is Actived");
                    return null;
                }
                return _adServices[_currentAdsIndex];
            }

        }

        /// <summary>
        /// Returns _adServices itself rather than a copy, so changes made through it affect the
        /// registry.
        /// </summary>
        public static IList<GCAds> ListServiceTypes
        {
            get { return _adServices; }
        } 
        #endregion
    }
}
