using UnityEngine;

/// <summary>Puts the ball back at the last shot's point when it keeps moving without getting anywhere (not once it is in the cup).</summary>
public class CheckBallStuck : MonoBehaviour
{
    [SerializeField] private float stuckTime = 5f;
    [SerializeField] private float minDistance = 0.1f;

    private GolfPlayer player;
    private Vector3 lastPosition;
    private float timer;

    private void Awake()
    {
        player = GetComponent<GolfPlayer>();
    }

    private void OnEnable()
    {
        timer = 0f;
    }

    private void Update()
    {
        // a ball in the cup is not stuck
        if (!player.IsPlayerOrBot() || player.IsInHole)
        {
            return;
        }

        Vector3 position = player.BallRigidbody.transform.position;
        if (!player.IsMoving() || Vector3.Distance(position, lastPosition) > minDistance)
        {
            lastPosition = position;
            timer = 0f;
            return;
        }

        timer += Time.deltaTime;
        if (timer >= stuckTime)
        {
            timer = 0f;
            player.RespawnToLastShootPointDelayed();
        }
    }
}
