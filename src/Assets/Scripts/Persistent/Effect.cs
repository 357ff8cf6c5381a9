/*
 * Inspector-editable settings for one effect: prefab, pooling choice and lifetime.
 */
using UnityEngine;
[System.Serializable]
public class Effect
{
    public GameObject EffectPrefab = null;
    public bool IsCached = false;
    public float Lifetime;
}
