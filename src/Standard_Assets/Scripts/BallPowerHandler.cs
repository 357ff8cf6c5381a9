using UnityEngine;

/// <summary>The ball power used in a match: its effect stops when the game ends.</summary>
public class BallPowerHandler : MonoBehaviour
{
    [SerializeField] private GameObject powerEffect;

    public void OnGameEnded()
    {
        powerEffect.SetActive(false);
    }
}
