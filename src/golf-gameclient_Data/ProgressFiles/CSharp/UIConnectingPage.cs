using UnityEngine;

/// <summary>
/// The first screen: shown from the start until the session begins.
/// </summary>
public class UIConnectingPage : UIPage
{
    [SerializeField]
    private GameObject loadingIcon;

    public override void OnBackButton()
    {
        BackButtonManager.Instance.QuitGame();
    }

    protected override void Update()
    {
        base.Update();
        loadingIcon.transform.Rotate(-Vector3.forward, TimeManager.Instance.MasterSource.DeltaTime * 150f);
    }
}
