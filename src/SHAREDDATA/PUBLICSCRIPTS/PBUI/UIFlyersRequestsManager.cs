using System.Collections.Generic;
using UnityEngine;

/// <summary>Shows the in-game flyers asked for, one after the other, each for its duration.</summary>
public class UIFlyersRequestsManager : Manager<UIFlyersRequestsManager>
{
    private readonly Queue<UIFlyer> requests = new Queue<UIFlyer>();
    private UIFlyer current;
    private float hideAt;

    public void RequestInGameFlyerShow<T>() where T : UIFlyer
    {
        UIFlyer flyer = UIManager.Instance.Get<T>();
        if (flyer != current && !requests.Contains(flyer))
        {
            requests.Enqueue(flyer);
        }
    }

    private void Update()
    {
        if (current != null && Time.time >= hideAt)
        {
            UIManager.Instance.Hide(current);
            current = null;
        }

        if (current == null && requests.Count > 0)
        {
            current = requests.Dequeue();
            UIManager.Instance.Show(current);
            hideAt = Time.time + current.Duration;
        }
    }
}
