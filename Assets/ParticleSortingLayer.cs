/*
 * At Start, and also in edit mode, applies the configured sorting layer name and order to this
 * object's ParticleSystemRenderer. Without that renderer, nothing changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleSortingLayer : MonoBehaviour
{
    [SerializeField]
    public string sortingLayer = string.Empty;

    [SerializeField]
    public int sortingOrder = 0;

    void Start()
    {
        ParticleSystemRenderer psr = GetComponent<ParticleSystemRenderer>();

        if (psr)
        {
            psr.sortingLayerName = sortingLayer;
            psr.sortingOrder = sortingOrder;
        }
    }
}
