using UnityEngine;
using UnityEngine.UI;

/// <summary>The player's marker over its ball: the name, kept above the ball while the player is shown.</summary>
public class PlayerUiObject : MonoBehaviour
{
    public Text NameText;
    public float HeightOverBall = 0.5f;

    private GolfPlayer player;

    private void Awake()
    {
        player = GetComponentInParent<GolfPlayer>();
    }

    private void LateUpdate()
    {
        transform.position = player.BallRigidbody.transform.position + Vector3.up * HeightOverBall;
        NameText.text = player.PlayerDisplayName;
    }
}
