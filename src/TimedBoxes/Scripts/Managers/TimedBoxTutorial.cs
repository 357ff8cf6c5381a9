// Tutorial step after the first match: open the tutorial timed box.
public class TimedBoxTutorial
{
    // Back in the main menu: the first match is over, and the step ends once the tutorial box is gone from the slots.
    public static void OnMainEntered()
    {
        TutorialManager tutorial = TutorialManager.Instance;

        if (tutorial.IsInState(typeof(MatchWithBotFirstGameplay)) && GameManager.Instance.LastMatchResults != null)
        {
            tutorial.CompleteCurrentState();
        }

        if (tutorial.IsInState(typeof(TimedBoxTutorial)) && Manager<BoxesManager>.Instance.GetTutorialTimedBox() == null)
        {
            tutorial.CompleteCurrentState();
        }
    }

    // The tutorial box's cards have come: the step is done.
    public static void OnOpenBoxReceivedItems()
    {
        TutorialManager tutorial = TutorialManager.Instance;

        if (tutorial.IsInState(typeof(TimedBoxTutorial)) && UIOpenBoxPage.IsTimedBox && UIOpenBoxPage.category == BoxCategory.tutorial)
        {
            tutorial.CompleteCurrentState();
        }
    }
}
