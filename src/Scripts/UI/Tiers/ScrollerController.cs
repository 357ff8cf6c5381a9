using System.Collections.Generic;
using UnityEngine;

// A horizontal carousel: the items are children of the content, one itemSize apart; the content slides so that
// the actual item is centred. When the actual item changes it tells its parents (Signal_OnActualItemChanged).
public class ScrollerController : MonoBehaviour
{
    public RectTransform scrollerContent;
    public float itemSize = 400f;
    public float snapSpeed = 10f;
    public bool snappingOn = true;
    public bool disactivateItemsOutOfScroll = true;

    private List<GameObject> itemsPool;
    private int itemsCount;
    private int actualItemIdx = -1;
    private float minDragIdx;
    private float maxDragIdx;
    private float targetX;

    public bool IsMoving { get; private set; }

    public List<GameObject> ItemsPool()
    {
        if (itemsPool == null)
        {
            RebuildPool();
        }
        return itemsPool;
    }

    public int ItemsPoolSize()
    {
        return ItemsPool().Count;
    }

    public GameObject GetItemFromPool(int idx, bool activate = false)
    {
        GameObject item = ItemsPool()[idx];
        if (activate && !item.activeSelf)
        {
            item.SetActive(true);
        }
        return item;
    }

    // Takes an item out of the content; it stays in the pool for the next setup.
    public void DeattachChild(int idx)
    {
        GameObject item = ItemsPool()[idx];
        item.transform.SetParent(transform.parent, false);
        item.SetActive(false);
    }

    public void Init(int count)
    {
        itemsCount = count;
        actualItemIdx = -1;
        IsMoving = false;
        RebuildPool();
    }

    public Vector3 IdxToLocalPosition(int idx)
    {
        return new Vector3(idx * itemSize, 0f, 0f);
    }

    public void SetupMinMaxDragIdx(float min, float max)
    {
        minDragIdx = min;
        maxDragIdx = max;
    }

    public int GetActualItemIdx()
    {
        return actualItemIdx;
    }

    public void SetScrollActualItemIdx(int idx)
    {
        targetX = -idx * itemSize;
        Vector3 position = scrollerContent.localPosition;
        scrollerContent.localPosition = new Vector3(targetX, position.y, position.z);
        IsMoving = false;
        ChangeActualItem(idx);
    }

    public void GoToNext()
    {
        MoveTo(actualItemIdx + 1);
    }

    public void GoToPrevious()
    {
        MoveTo(actualItemIdx - 1);
    }

    private void MoveTo(int idx)
    {
        idx = Mathf.Clamp(idx, Mathf.CeilToInt(minDragIdx), Mathf.Min(itemsCount - 1, Mathf.FloorToInt(maxDragIdx)));
        if (idx < 0 || idx == actualItemIdx)
        {
            return;
        }

        targetX = -idx * itemSize;
        IsMoving = true;
        ChangeActualItem(idx);
    }

    private void Update()
    {
        if (!IsMoving || !snappingOn)
        {
            return;
        }

        Vector3 position = scrollerContent.localPosition;
        float x = Mathf.Lerp(position.x, targetX, Mathf.Clamp01(snapSpeed * Time.deltaTime));
        if (Mathf.Abs(x - targetX) < 1f)
        {
            x = targetX;
            IsMoving = false;
        }
        scrollerContent.localPosition = new Vector3(x, position.y, position.z);
    }

    private void ChangeActualItem(int idx)
    {
        actualItemIdx = idx;
        for (Transform t = transform; t != null; t = t.parent)
        {
            t.gameObject.SendMessage("Signal_OnActualItemChanged", idx, SendMessageOptions.DontRequireReceiver);
        }
    }

    // The pool keeps its items (also those moved out of the content) and takes in the content's new ones.
    private void RebuildPool()
    {
        if (itemsPool == null)
        {
            itemsPool = new List<GameObject>();
        }
        for (int i = 0; i < scrollerContent.childCount; i++)
        {
            if (!itemsPool.Contains(scrollerContent.GetChild(i).gameObject))
            {
                itemsPool.Add(scrollerContent.GetChild(i).gameObject);
            }
        }
    }
}
