using UnityEngine;

/// <summary>The trigger in the cup: a player's or bot's ball that enters it has reached the hole.</summary>
public class HoleTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        GolfPlayer player = other.GetComponentInParent<GolfPlayer>();
        if (player == null || !player.IsPlayerOrBot() || player.IsInHole)
        {
            return;
        }

        player.OnReachHole(GetComponentInParent<Hole>());
    }
}
