using UnityEngine;

// The art of a promotion that a promo badge shows.
public class UIPromoGfx : MonoBehaviour
{
}
