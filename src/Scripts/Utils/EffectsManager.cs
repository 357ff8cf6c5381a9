/*
 * Spawns particle effects by name as a scene singleton. Non-pooled instances are destroyed after
 * their lifetime. Pooled instances are switched off by a DeactivateAfter component and reused.
 * Effects come from the inspector list, registered by prefab name in Awake, or are registered on
 * first use by the prefab overload of AddEffect. Each spawned object is renamed with a running
 * counter and remembered, so ClearEffects can deactivate pooled ones and destroy the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectsManager : MonoBehaviour
{
    public static EffectsManager Instance = null;

    [SerializeField]
    private List<Effect> Effects = new List<Effect>();

    /// <summary>
    /// Effect settings keyed by prefab name; that name is also the prefix of every spawned object's
    /// name.
    /// </summary>
    private Dictionary<string, Effect> EffectsMap = new Dictionary<string, Effect>();
    /// <summary>
    /// Pooled instances per effect name; an inactive instance is free for reuse.
    /// </summary>
    private Dictionary<string, List<GameObject>> EffectsCache = new Dictionary<string, List<GameObject>>();

    public List<Effect> GetEffectsEditor() { return Effects; }

    private List<GameObject> m_kAllObjects = new List<GameObject>();
    /// <summary>
    /// Static, so the suffix counter is shared by all managers and keeps rising across spawns.
    /// </summary>
    private static int m_UsedEffects = 0;

    private void Awake()
    {
        Instance = this;

        // Prefab names must be unique, since Dictionary.Add throws on a repeated key. The list is
        // cleared afterwards, so GetEffectsEditor returns null from then on.
        for (int index = 0; index < Effects.Count; index++)
            EffectsMap.Add(Effects[index].EffectPrefab.name, Effects[index]);

            Effects.Clear();
            Effects = null;
    }

    public int GetTotalEffectsCount() { return EffectsMap.Count; }

    public int GetTotalCachedEffectsCount()
    {
        int result = 0;
        foreach (var entry in EffectsCache)
            result += entry.Value.Count;
        return result;
    }

    /// <summary>
    /// Only the first call for a prefab name registers it; later calls keep the first lifetime and
    /// caching choice.
    /// </summary>
    public GameObject AddEffect(GameObject particle, Vector3 kPos, float scaleCoeff = 1.0f, float lifetime = 0.0f, bool isCached = false)
    {
        if (!EffectsMap.ContainsKey(particle.name))
        {
            Effect effect = new Effect
            {
                EffectPrefab = particle,
                IsCached = isCached,
                Lifetime = lifetime
            };

            EffectsMap.Add(particle.name, effect);
        }
        return AddEffect(particle.name, kPos, scaleCoeff);
    }

    public GameObject AddEffect(string strEffectName, Vector3 kPos, float scaleCoeff = 1.0f)
    {
        Effect refEffect = null;
        EffectsMap.TryGetValue(strEffectName, out refEffect);
        if (refEffect == null)
            return null;

        GameObject effectObject = null;
        if (!refEffect.IsCached)
        {
            // Non-pooled instances are handed to Destroy with a delay of Lifetime seconds.
            effectObject = Instantiate(refEffect.EffectPrefab, kPos, Quaternion.identity);
            effectObject.transform.localScale = Vector3.one * scaleCoeff;
            Destroy(effectObject, refEffect.Lifetime);
        }
        else
        {
            effectObject = GetFromCache(strEffectName, refEffect, kPos);
            effectObject.transform.position = kPos;
            effectObject.transform.localScale = Vector3.one * scaleCoeff;

            // Pooled instances reuse their DeactivateAfter component, which is re-initialised with
            // the lifetime on every spawn.
            DeactivateAfter deactivateAfter = effectObject.GetComponent<DeactivateAfter>();
            if (deactivateAfter == null)            
                effectObject.AddComponent<DeactivateAfter>().Init(refEffect.Lifetime);            
            else            
                deactivateAfter.Init(refEffect.Lifetime); 
        }

        effectObject.SetActive(true);
        // Example: the seventh spawn overall, if it is "Spark", is named "Spark_7"; ClearEffects
        // recovers "Spark" from the part before the first '_'.
        effectObject.name = strEffectName + "_" + (m_UsedEffects += 1);

        m_kAllObjects.Add(effectObject);
        return effectObject;
    }

    public void ClearEffects()
    {
        for (int index = 0; index < m_kAllObjects.Count; index++)
        {
            GameObject gameObjectRef = m_kAllObjects[index];

            if (gameObjectRef == null) continue; 
            // Inactive objects are skipped, so pooled instances that are already free stay
            // untouched.
            if (!gameObjectRef.activeInHierarchy) continue;

            string gameObjectEffectName = gameObjectRef.name.Split(new char[1] { '_' })[0];

            if (!EffectsMap.ContainsKey(gameObjectEffectName))  continue;

            Effect refEffect = EffectsMap[gameObjectEffectName];

            // Pooled objects are only deactivated, so GetFromCache can hand them out again.
            if (refEffect.IsCached)
            {
                gameObjectRef.SetActive(false);
            }
            else
            {
                Destroy(gameObjectRef);
            }
        }
    }

    private GameObject GetFromCache(string strEffectName, Effect pRef, Vector3 kPos)
    {
        List<GameObject> cache = null;
        EffectsCache.TryGetValue(strEffectName, out cache);

        // The first request for a name creates its pool with one new instance.
        if (cache == null)
        {
            GameObject instantiated = Instantiate(pRef.EffectPrefab, kPos, Quaternion.identity);
            instantiated.name = strEffectName;

            cache = new List<GameObject>();
            cache.Add(instantiated);
            EffectsCache.Add(strEffectName, cache);

            return instantiated;
        }
        else
        {
            for (int i = 0; i < cache.Count; i++)
            {
                GameObject go = cache[i];
                // Destroyed entries are dropped from the pool.
                if (go == null)
                {
                    cache.Remove(go);
                    continue;
                }

                if (!go.activeInHierarchy)
                    return go;
            }
        }

        {
            // No free instance was found, so the pool grows by one.
            GameObject instantiated = Instantiate(pRef.EffectPrefab, kPos, Quaternion.identity);
            instantiated.name = strEffectName;

            cache.Add(instantiated);

            return instantiated;
        }
    }
}
