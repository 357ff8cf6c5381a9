using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full screen colour over everything: FadeIn covers the screen, FadeOut uncovers it and hides.
/// </summary>
public class UIFader : UIObject
{
    [SerializeField]
    private Image FadeImage;

    private float fromAlpha;
    private float toAlpha;
    private float duration;
    private float elapsed;
    private bool fading;

    public override OffsetType BaseOffset
    {
        get { return OffsetType.Fader; }
    }

    public void FadeIn(float duration, Color color)
    {
        float alpha = gameObject.activeSelf ? FadeImage.color.a : 0f;
        UIManager.Instance.Show(this);
        StartFade(color, alpha, 1f, duration);
    }

    public void FadeOut(float duration)
    {
        FadeOut(duration, FadeImage.color);
    }

    public void FadeOut(float duration, Color color)
    {
        float alpha = gameObject.activeSelf ? FadeImage.color.a : 1f;
        UIManager.Instance.Show(this);
        StartFade(color, alpha, 0f, duration);
    }

    private void StartFade(Color color, float from, float to, float time)
    {
        fromAlpha = from;
        toAlpha = to;
        duration = time;
        elapsed = 0f;
        fading = true;
        SetAlpha(color, from);
        Step(0f);
    }

    protected override void Update()
    {
        base.Update();
        if (fading)
        {
            Step(Time.deltaTime);
        }
    }

    private void Step(float deltaTime)
    {
        elapsed += deltaTime;
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        SetAlpha(FadeImage.color, Mathf.Lerp(fromAlpha, toAlpha, t));
        if (t >= 1f)
        {
            fading = false;
            if (toAlpha <= 0f)
            {
                UIManager.Instance.Hide(this);
            }
        }
    }

    private void SetAlpha(Color color, float alpha)
    {
        color.a = alpha;
        FadeImage.color = color;
    }
}
