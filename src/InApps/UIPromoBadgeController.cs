using UnityEngine;

// A promotion's badge on a button; its kinds are named by the promo buttons.
public class UIPromoBadgeController : MonoBehaviour
{
    public enum BadgeType
    {
    }
}
