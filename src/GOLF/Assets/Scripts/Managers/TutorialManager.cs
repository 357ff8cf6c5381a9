using System;
using System.Collections.Generic;

// The tutorial's steps in order; the server keeps the current index and the steps done.
public class TutorialManager : Manager<TutorialManager>
{
    private static readonly Type[] states = { typeof(MatchWithBotFirstGameplay), typeof(TimedBoxTutorial) };

    private int currentIndex;
    private List<int> completedStates = new List<int>();

    public void SessionStart(int index, List<int> completed)
    {
        currentIndex = index;
        completedStates = new List<int>(completed);
        if (!GetStateDone(typeof(MatchWithBotFirstGameplay)))
        {
            // the tutorial's first match is to come: its holes and bots are fetched now
            StageDownloadHelper.PreloadFirstHolesForTutorial();
        }
    }

    public bool IsInTutorial()
    {
        return currentIndex >= 0 && currentIndex < states.Length;
    }

    public bool IsInState(Type stateType)
    {
        return GetTutorialStateType() == stateType;
    }

    public bool GetStateDone(Type stateType)
    {
        return completedStates.Contains(Array.IndexOf(states, stateType));
    }

    public Type GetTutorialStateType()
    {
        return IsInTutorial() ? states[currentIndex] : null;
    }

    // Marks the current step done, moves to the next one and tells the server.
    public void CompleteCurrentState()
    {
        if (!IsInTutorial())
        {
            return;
        }

        GolfAnalytics.Instance.OnTutorialStateDone();

        if (!completedStates.Contains(currentIndex))
        {
            completedStates.Add(currentIndex);
        }
        currentIndex++;
        if (!IsInTutorial())
        {
            GolfAdjust.Instance.OnTutorialCompleted();
        }

        OnTutorialShown.Send(currentIndex, completedStates);
    }
}
