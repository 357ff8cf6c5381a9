using UnityEngine;

public static class RectTransformExtensions
{
    /// <summary>
    /// Recursively gets the canvas either on selected or in parent transforms
    /// </summary>
    /// <param name="trans"></param>
    /// <returns>canvas</returns>
	public static Canvas GetCanvas(this RectTransform trans)
    {
        // Searches this transform first, then each parent in turn, and returns the nearest Canvas
        // found.
        Canvas canvas = trans.GetComponent<Canvas>();
        if (canvas != null)
            return canvas;
        else
            return GetCanvas(trans.parent as RectTransform);
    }

    /// <summary>
    /// Sets values for RectTransform
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="top"></param>
    /// <param name="bottom"></param>
    /// <param name="left"></param>
    /// <param name="right"></param>
	public static void SetRectTransform(this RectTransform rect, float top, float bottom, float left = float.PositiveInfinity, float right = float.PositiveInfinity)
	{
        // PositiveInfinity means "keep the current horizontal offset", so callers can change only
        // top and bottom.
        float sLeft = (left == float.PositiveInfinity) ? rect.offsetMin.x : left;
        // Right and top are inward distances, so they are negated into offsetMax; right = 10 gives
        // offsetMax.x = -10.
        float sRight = (right == float.PositiveInfinity) ? rect.offsetMax.x : -right;
		rect.offsetMin = new Vector2(sLeft, bottom);
		rect.offsetMax = new Vector2(sRight, -top);
	}
}
