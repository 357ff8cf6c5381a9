using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameUtils
{
    /// <summary>Whether the object is there: a Unity object also counts as gone once destroyed.</summary>
    public static bool IsValidObject(object obj)
    {
        Object unityObject = obj as Object;
        if (unityObject is object)
        {
            return unityObject != null;
        }
        return obj != null;
    }

    public static string GetTag(Collider collider)
    {
        return GetTag(collider.gameObject);
    }

    public static string GetTag(GameObject gameObject)
    {
        return gameObject.tag;
    }

    public static T Random<T>(IEnumerable<T> items)
    {
        List<T> list = items.ToList();
        if (list.Count == 0)
        {
            return default(T);
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>One of the values, picked with a bell curve around the middle one.</summary>
    public static Vector3 GaussRandom(Vector3[] values)
    {
        return values[GaussianRandom.NextGaussianClamped(0, values.Length - 1)];
    }

    /// <summary>Puts every clip of the animation back to its first frame.</summary>
    public static void Reset(Animation animation)
    {
        foreach (AnimationState state in animation)
        {
            state.enabled = true;
            state.weight = 1f;
            state.normalizedTime = 0f;
        }
        animation.Sample();
        foreach (AnimationState state in animation)
        {
            state.enabled = false;
        }
    }

    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    /// <summary>Shows the child with that name and answers it.</summary>
    public static Transform ActivateChild(Transform parent, string childName)
    {
        Transform child = parent.Find(childName);
        if (child != null)
        {
            child.gameObject.SetActive(true);
        }
        return child;
    }

    public static void DeactivateChildren(Transform parent)
    {
        foreach (Transform child in parent)
        {
            child.gameObject.SetActive(false);
        }
    }
}
