/*
 * In Awake, which runs once, it cuts 94 units from this RectTransform's height when
 * UIManager.IsIPhoneX() returns true, and the width stays the same.
 */
using UnityEngine;

public class UIRatioAdapter : MonoBehaviour
{
    void Awake()
    {
        RectTransform rectTransfrom = GetComponent<RectTransform>();
        if (UIManager.IsIPhoneX())
        {
            rectTransfrom.sizeDelta = new Vector2(rectTransfrom.sizeDelta.x, rectTransfrom.sizeDelta.y - 94);
        }
    }
}
