using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stock of inactive copies of a prefab, made up front under a parent.
/// </summary>
public class QueuePool<T> where T : Component
{
    private readonly Queue<T> pool = new Queue<T>();

    public QueuePool(T prefab, Transform parent, int initialSize)
    {
        if (prefab == null)
        {
            return;
        }
        for (int i = 0; i < initialSize; i++)
        {
            T item = Object.Instantiate(prefab, parent, false);
            item.gameObject.SetActive(false);
            pool.Enqueue(item);
        }
    }
}
