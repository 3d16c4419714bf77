using UnityEngine;

namespace CalsaLio
{

    /// <summary>
    /// HFrame Object component
    /// </summary>
    public abstract class GCObject : GCBase
    {
        /// <summary>
        /// Only calls OnRegistered; the component is not added to GCManager.
        /// </summary>
        protected virtual void Awake()
        {
            OnRegistered();
        }
    }
}
