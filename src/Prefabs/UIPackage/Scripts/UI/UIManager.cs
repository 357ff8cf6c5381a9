using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shows, hides and finds the game's pages and popups. Each one lives on its own object (named after
/// its class) under a canvas, made the first time the game asks for it, and kept afterwards.
/// </summary>
public class UIManager : MonoBehaviour, ISystem, ISortable
{
    public static UIManager Instance { get; private set; }

    public Transform CanvasBackground;
    public Transform CanvasForeground;
    public Camera UIBackgroundCamera;
    public Camera UIForegroundCamera;
    public Sprite DefaultSprite;

    private readonly Dictionary<Type, UIObject> objects = new Dictionary<Type, UIObject>();

    public UIPopupPriorityManager UIPopupPriorityManager { get; private set; }

    public UIFader Fader
    {
        get { return Get<UIFader>(); }
    }

    public static bool IsIPhoneX()
    {
        return Screen.width > 0 && (float)Screen.height / Screen.width > 2f;
    }

    private void Awake()
    {
        Instance = this;
        SetupCanvas(CanvasBackground, UIBackgroundCamera, 0);
        SetupCanvas(CanvasForeground, UIForegroundCamera, 1);
        UIPopupPriorityManager = gameObject.AddComponent<UIPopupPriorityManager>();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private static void SetupCanvas(Transform root, Camera cam, int order)
    {
        Canvas canvas = root.GetComponent<Canvas>() ?? root.gameObject.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = cam;
        canvas.sortingOrder = order;
    }

    public K Get<K>() where K : UIObject
    {
        return (K)Get(typeof(K));
    }

    internal UIObject Get(Type type)
    {
        UIObject obj;
        if (objects.TryGetValue(type, out obj) && obj != null)
        {
            return obj;
        }

        GameObject go = new GameObject(type.Name);
        go.SetActive(false);
        go.transform.SetParent(CanvasForeground, false);
        obj = (UIObject)go.AddComponent(type);
        UIPrefabsPlaceholder.Build(obj);
        if (obj.BaseOffset == OffsetType.Background)
        {
            go.transform.SetParent(CanvasBackground, false);
        }

        // awake as a prefab made in the scene, then hidden until shown
        go.SetActive(true);
        go.SetActive(false);
        objects[type] = obj;
        return obj;
    }

    public T Show<T>() where T : UIObject
    {
        T obj = Get<T>();
        Show(obj);
        return obj;
    }

    public void Show(UIObject obj)
    {
        if (obj.gameObject.activeSelf)
        {
            return;
        }

        obj.transform.SetAsLastSibling();
        obj.ShowObject();
        Sort();
    }

    public T Hide<T>() where T : UIObject
    {
        UIObject obj;
        objects.TryGetValue(typeof(T), out obj);
        Hide(obj);
        return (T)obj;
    }

    public void HideAll<T>() where T : UIObject
    {
        foreach (UIObject obj in objects.Values.ToArray())
        {
            if (obj is T)
            {
                Hide(obj);
            }
        }
    }

    public void Hide(UIObject obj)
    {
        if (obj == null || !obj.gameObject.activeSelf)
        {
            return;
        }

        obj.HideObject();
    }

    public bool IsActiveInScene<T>() where T : UIObject
    {
        UIObject obj;
        return objects.TryGetValue(typeof(T), out obj) && obj != null && obj.gameObject.activeInHierarchy;
    }

    public bool HandlesTypeOf<K>() where K : UIObject
    {
        return true;
    }

    public string[] GetAllInstancesForDebug()
    {
        return objects.Values.Select(o => o.name + (o.gameObject.activeSelf ? " (shown)" : string.Empty)).ToArray();
    }

    public List<UIObject> GetAllActiveObjects()
    {
        return objects.Values.Where(o => o != null && o.gameObject.activeInHierarchy).ToList();
    }

    /// <summary>Orders each canvas by the objects' Offset; the last shown stays on top of its equals.</summary>
    public void Sort()
    {
        SortChildren(CanvasBackground);
        SortChildren(CanvasForeground);
    }

    private static void SortChildren(Transform canvas)
    {
        List<Transform> children = canvas.Cast<Transform>().OrderBy(t => OffsetOf(t)).ToList();
        for (int i = 0; i < children.Count; i++)
        {
            children[i].SetSiblingIndex(i);
        }
    }

    private static int OffsetOf(Transform t)
    {
        UIObject obj = t.GetComponent<UIObject>();
        return obj == null ? 0 : obj.Offset;
    }

    /// <summary>The back key goes to the top page or popup.</summary>
    public void HandleBackButton()
    {
        UIObject top = TopPageOrPopup(CanvasForeground) ?? TopPageOrPopup(CanvasBackground);
        if (top != null)
        {
            top.OnBackButton();
        }
    }

    private static UIObject TopPageOrPopup(Transform canvas)
    {
        for (int i = canvas.childCount - 1; i >= 0; i--)
        {
            UIObject obj = canvas.GetChild(i).GetComponent<UIObject>();
            if (obj != null && obj.gameObject.activeSelf && (obj is UIPage || obj is UIPopup))
            {
                return obj;
            }
        }
        return null;
    }
}
