using UnityEngine;

/// <summary>The ball's shadow: it follows the ball and is shown while the ball is in play.</summary>
public class ShadowManager : MonoBehaviour
{
    private GolfPlayer player;

    private void Awake()
    {
        player = GetComponentInParent<GolfPlayer>();
    }

    private void LateUpdate()
    {
        if (player != null)
        {
            transform.position = player.BallRigidbody.transform.position;
        }
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
