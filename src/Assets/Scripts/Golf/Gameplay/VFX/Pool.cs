using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>A pool of reusable instances of one type, made by the factory that registers it.</summary>
public static class Pool<T> where T : Object
{
    private static Func<T> factory;
    private static readonly List<T> all = new List<T>();
    private static readonly Stack<T> free = new Stack<T>();

    public static void Register(Func<T> create, int preload)
    {
        factory = create;
        while (free.Count < preload)
        {
            T instance = factory();
            all.Add(instance);
            free.Push(instance);
        }
    }

    public static void DeRegister(Action<T> onDestroy)
    {
        if (onDestroy != null)
        {
            foreach (T instance in all)
            {
                if (instance != null)
                {
                    onDestroy(instance);
                }
            }
        }

        all.Clear();
        free.Clear();
        factory = null;
    }

    public static T GetInstance(Action<T> onGet)
    {
        T instance = null;
        while (instance == null && free.Count > 0)
        {
            instance = free.Pop();
        }

        if (instance == null)
        {
            instance = factory();
            all.Add(instance);
        }

        if (onGet != null)
        {
            onGet(instance);
        }
        return instance;
    }

    public static void RecycleInstance(T instance, Action<T> onRecycle)
    {
        if (onRecycle != null)
        {
            onRecycle(instance);
        }

        if (!free.Contains(instance))
        {
            free.Push(instance);
        }
    }
}
