using UnityEngine;

namespace CalsaLio
{
    /// <summary>
    /// Start is empty, so attaching this component has no effect.
    /// </summary>
    public class SceenCapture : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

    }
}
