using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown while the connection to the game server is down: what failed, while the game retries.
/// </summary>
public class UINetworkPopup : UIPopup
{
    [SerializeField]
    private Text TfMessage;

    [SerializeField]
    private GameObject loadingIcon;

    public void SetMessage(string message)
    {
        TfMessage.text = message;
    }

    public override void OnBackButton()
    {
    }

    protected override void Update()
    {
        base.Update();
        loadingIcon.transform.Rotate(-Vector3.forward, TimeManager.Instance.MasterSource.DeltaTime * 150f);
    }
}
