/*
 * Keeps one handler that registers object pools for the sand impact and sand trail effects, and
 * removes them when it is destroyed. Static Get, Recycle and Play go through Pool<T> and parent
 * the instances under the handler. Get leaves an instance inactive; Play activates it, moves it,
 * scales it and starts it. The static methods need a live handler, since they read its transform.
 */
using UnityEngine;

public class VFXHandler : MonoBehaviour
{
    [Header("Poolable")]
    [SerializeField] private VFXSandImpact vfxSandImpactPrefab;

    [Header("Non-Poolable")]
    [SerializeField] private VFXSandTrail vfxSandTrailPrefab;
    
    private static VFXHandler instance;
    
    private void Awake()
    {
        // A later duplicate destroys itself and leaves the first handler's pools in place.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        
        instance = this;
        
        // Pool instantiating
        Pool<VFXSandImpact>.Register(() => Instantiate(vfxSandImpactPrefab), 0);
        Pool<VFXSandTrail>.Register(() => Instantiate(vfxSandTrailPrefab), 0);
    }

    private void OnDestroy()
    {
        // Only the handler that registered the pools removes them; destroyed duplicates skip this.
        if (instance != this)
            return;

        // Destroy Pools
        Pool<VFXSandImpact>.DeRegister(x => Destroy(x.gameObject));
        Pool<VFXSandTrail>.DeRegister(x => Destroy(x.gameObject));
    }

    public static T Get<T>() where T : VFX
    {
        return Pool<T>.GetInstance(x =>
        {
            x.transform.SetParent(instance.transform);
            x.gameObject.SetActive(false);
        });
    }

    public static void Recycle<T>(T toRecycle) where T : VFX
    {
        Pool<T>.RecycleInstance(toRecycle, x =>
        {
            x.gameObject.SetActive(false);
        });
    }

    public static void Play<T>(Vector3 position, float scaleCoeff = 1f) where T : VFX
    {
        var instance = Pool<T>.GetInstance(x =>
        {
            x.transform.SetParent(VFXHandler.instance.transform);
            x.gameObject.SetActive(true);
        });

        instance.transform.position = position;
        
        instance.SetScaleByCoeff(scaleCoeff);
        
        instance.Play();
    }

    /// <summary>
    /// Generic Factory Design Pattern, to instantiate new vfx
    /// </summary>
    private void Register<T>(T prefab) where T : Object
    {
        Pool<T>.Register(() => Instantiate(prefab), 0);
    }

    private void DeRegister<T>() where T : Object
    {
        Pool<T>.DeRegister(null);
    }
}
