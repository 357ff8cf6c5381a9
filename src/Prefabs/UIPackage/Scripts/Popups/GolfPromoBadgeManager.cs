using UnityEngine;

/// <summary>
/// The promo badges (IPromoBadgeListener) refresh their state when a session starts: the promos may have changed.
/// </summary>
public class GolfPromoBadgeManager : Manager<GolfPromoBadgeManager>
{
    public void OnSessionState()
    {
        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
        {
            IPromoBadgeListener listener = behaviour as IPromoBadgeListener;
            if (listener != null)
            {
                listener.OnRefreshBadgeState();
            }
        }
    }
}
