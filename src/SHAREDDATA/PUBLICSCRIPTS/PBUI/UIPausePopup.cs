/// <summary>The match's pause: the player's input stops until it resumes; quitting leaves the match.</summary>
public class UIPausePopup : UIPopup
{
    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        GameManager.Instance.IsInPauseMenu = true;
    }

    protected override void InvokeHideStart()
    {
        base.InvokeHideStart();
        GameManager.Instance.IsInPauseMenu = false;
    }

    public void Signal_OnResumeRelease()
    {
        UIManager.Instance.Hide(this);
    }

    // QuitGame hides this popup
    public void Signal_OnQuitRelease()
    {
        GameManager.Instance.QuitGame(true);
    }
}
