using UnityEngine;

/// <summary>
/// Floats a UI element back and forth between two positions (5 units around where it stands by default).
/// </summary>
public class UIAnimateFloating : MonoBehaviour
{
    [SerializeField]
    private float period = 1.5f;

    private Vector2 from;
    private Vector2 to;
    private bool positionsSet;
    private bool animating;
    private float elapsed;

    public void SetPositions(Vector2 from, Vector2 to)
    {
        this.from = from;
        this.to = to;
        positionsSet = true;
    }

    public void StartAnimation()
    {
        RectTransform rect = (RectTransform)transform;
        if (!positionsSet)
        {
            SetPositions(rect.anchoredPosition + new Vector2(0f, -5f), rect.anchoredPosition + new Vector2(0f, 5f));
        }
        elapsed = 0f;
        animating = true;
    }

    public void StopAnimation()
    {
        if (animating)
        {
            animating = false;
            ((RectTransform)transform).anchoredPosition = (from + to) * 0.5f;
        }
    }

    private void Update()
    {
        if (!animating)
        {
            return;
        }
        elapsed += Time.deltaTime;
        float t = Mathf.PingPong(elapsed * 2f / period, 1f);
        ((RectTransform)transform).anchoredPosition = Vector2.Lerp(from, to, t);
    }
}
