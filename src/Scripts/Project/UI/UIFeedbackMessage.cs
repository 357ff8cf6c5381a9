using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message to the player: closed with its button, or on its own after a few seconds when it has none.
/// </summary>
public class UIFeedbackMessage : UIPopup
{
    private const float AutoCloseSeconds = 3f;

    [SerializeField]
    private Text tfMessage;

    [SerializeField]
    private Button btConfirm;

    private string message;
    private bool showConfirmButton;
    private float elapsed;

    protected override void Awake()
    {
        base.Awake();
        btConfirm.onClick.AddListener(Signal_OnConfirmRelease);
    }

    public void Setup(string message, bool showConfirmButton = true)
    {
        this.message = message;
        this.showConfirmButton = showConfirmButton;
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        tfMessage.text = message;
        btConfirm.gameObject.SetActive(showConfirmButton);
        elapsed = 0f;
    }

    protected override void Update()
    {
        base.Update();
        if (showConfirmButton)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed >= AutoCloseSeconds)
        {
            UIManager.Instance.Hide<UIFeedbackMessage>();
        }
    }

    public void Signal_OnConfirmRelease()
    {
        UIManager.Instance.Hide<UIFeedbackMessage>();
    }
}
