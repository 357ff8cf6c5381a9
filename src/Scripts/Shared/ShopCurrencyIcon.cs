/*
 * Serializable icon settings for a shop currency: which sprite to show, whether to apply a mask,
 * and the size to give the RectTransform.
 */
using System;
using UnityEngine;

[Serializable]
public struct ShopCurrencyIcon
{
    [SerializeField]
    public Sprite Sprite;
    [SerializeField]
    public bool UseMask;
    [SerializeField]
    public Vector2 SizeDelta;
}
