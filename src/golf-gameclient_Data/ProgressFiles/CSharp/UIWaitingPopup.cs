/*
 * Simple waiting popup: Setup stores the message and InvokeShowStart copies it into tfFeedback, so
 * Setup must be called before Show to take effect; both sounds are silenced.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWaitingPopup : UIPopup
{
    public Text tfFeedback;
    private string message;

    public void Setup(string _str)
    {
        message = _str;
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        tfFeedback.text = message;
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
    }

    public override void PlayShowSound()
    {        
    }

    public override void PlayHideSound()
    {        
    }
}
