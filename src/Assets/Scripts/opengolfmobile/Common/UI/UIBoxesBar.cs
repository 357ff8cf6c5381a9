using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main menu's timed box slots: a box item for each box in a slot, kept in step with the boxes' states.
/// </summary>
public class UIBoxesBar : MonoBehaviour
{
    [SerializeField]
    private UIBoxItem boxItemPrefab;

    [SerializeField]
    private List<UIBoxItem> boxItems;

    public void Setup(bool languageChanged = false)
    {
        BoxesManager boxes = Manager<BoxesManager>.Get();
        boxes.OnTimedBoxStateChanged -= OnTimedBoxStateChanged;
        boxes.OnTimedBoxStateChanged += OnTimedBoxStateChanged;
        Refresh();
    }

    public void OnClose()
    {
        Manager<BoxesManager>.Get().OnTimedBoxStateChanged -= OnTimedBoxStateChanged;
    }

    private void OnTimedBoxStateChanged(object sender, System.EventArgs e)
    {
        Refresh();
    }

    private void Update()
    {
        BoxesManager boxes = Manager<BoxesManager>.Get();
        for (int i = 0; i < boxItems.Count && i < boxes.TimedBoxesSlots.Count; i++)
        {
            TimedBox box = boxes.TimedBoxesSlots[i];
            if (box != null && box.state == TimedBox.TimedBoxState.waiting)
            {
                boxItems[i].UpdateTextOnOpening();
            }
        }
    }

    private void Refresh()
    {
        BoxesManager boxes = Manager<BoxesManager>.Get();
        gameObject.SetActive(BoxesManager.AreTimedBoxesEnabled && boxes.IsTimedBoxBarEnabled());

        List<TimedBox> slots = boxes.TimedBoxesSlots;
        for (int i = 0; i < slots.Count; i++)
        {
            if (boxItems.Count <= i)
            {
                boxItems.Add(NewBoxItem(i));
            }
            boxItems[i].gameObject.SetActive(slots[i] != null);
            if (slots[i] != null)
            {
                boxItems[i].Setup(slots[i]);
            }
        }
    }

    private UIBoxItem NewBoxItem(int slot)
    {
        UIBoxItem item = boxItemPrefab != null ? Instantiate(boxItemPrefab, transform, false) : new GameObject().AddComponent<UIBoxItem>();
        item.name = "BoxSlot" + (slot + 1);
        item.transform.SetParent(transform, false);
        return item;
    }
}
