using UnityEngine;

/// <summary>
/// What the card contents share: their card, input, size and place, and removal.
/// </summary>
public abstract class UICardContentBase : MonoBehaviour, ICardContent
{
    protected UICard card;
    protected BoxItem boxItem;
    protected bool inputEnabled;

    public virtual void Setup(BoxItem item, UICard uiCard)
    {
        boxItem = item;
        card = uiCard;
    }

    public virtual void Refresh()
    {
    }

    public virtual void OnClick()
    {
    }

    public virtual bool UseUiBtns()
    {
        return false;
    }

    public virtual void OnStartRotation()
    {
    }

    public virtual void OnShown()
    {
    }

    public virtual void OnEndRotation()
    {
    }

    public virtual bool IsDifferentRarityLevel(CustomizationItemRarity rarity)
    {
        return false;
    }

    /// <summary>A rarer card than the box's shakes before it turns over.</summary>
    public virtual bool CheckRevealEffectBefore(bool shake, bool noExplosion, bool noBack)
    {
        return shake;
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    public void SetInputEnabled(bool value)
    {
        inputEnabled = value;
    }

    public Vector2 GetSize()
    {
        return ((RectTransform)transform).sizeDelta;
    }

    public Vector3 GetPos()
    {
        return transform.position;
    }
}
