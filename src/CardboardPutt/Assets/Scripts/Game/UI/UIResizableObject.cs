/*
 * Scales a RectTransform linearly between its scale at Awake and that scale multiplied by
 * resizeRate.
 */
using DALTETEC.Core;
using UnityEngine;

public class UIResizableObject : MonoBehaviour {
    private RectTransform contentRT;
    private Vector3 originalScale;

    void Awake()
    {
        contentRT = GetComponent<RectTransform>();
        originalScale = contentRT.localScale;
    }

    /// <summary>
    /// evaluation 0 gives the original scale and 1 the full rate; for example scale 1, rate 1.5,
    /// evaluation 0.5 gives 1.25.
    /// </summary>
    public void Animate(float evaluation, float resizeRate)
    {
        Vector3 finalScale = originalScale*resizeRate;
        Vector3 from = originalScale;
        contentRT.localScale = from + (finalScale - from)*evaluation;
    }

    public void ResetToOriginalScale()
    {
        contentRT.localScale = originalScale;
    }
}
