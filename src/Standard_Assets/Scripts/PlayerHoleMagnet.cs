using UnityEngine;

/// <summary>Draws a slow ball that rolls into the hole's magnet area (tag "HoleMagnet") towards the cup.</summary>
public class PlayerHoleMagnet : MonoBehaviour
{
    [SerializeField] private float maxSpeed = 1.5f;
    [SerializeField] private float pullSpeed = 0.8f;

    private GolfPlayer player;

    private void Awake()
    {
        player = GetComponentInParent<GolfPlayer>();
    }

    private void OnDisable()
    {
        if (player != null && player.IsMagnetized)
        {
            player.SetIsMagnetized(false);
        }
    }

    private void FixedUpdate()
    {
        if (!player.IsPlayerOrBot())
        {
            return;
        }

        if (player.IsInHole)
        {
            if (player.IsMagnetized)
            {
                player.SetIsMagnetized(false);
            }
            return;
        }

        Rigidbody ball = player.BallRigidbody;
        Collider magnet = FindMagnet(ball.position);
        if (magnet == null)
        {
            if (player.IsMagnetized)
            {
                player.SetIsMagnetized(false);
            }
            return;
        }

        if (!player.IsMagnetized)
        {
            if (ball.isKinematic || ball.velocity.magnitude > maxSpeed)
            {
                return;
            }
            player.SetIsMagnetized(true);
        }

        Hole hole = magnet.GetComponentInParent<Hole>();
        Vector3 target = hole != null ? hole.GetHolePos() : magnet.bounds.center;
        Vector3 toHole = target - ball.position;
        toHole.y = 0f;
        Vector3 pull = toHole.normalized * pullSpeed;
        ball.velocity = new Vector3(pull.x, ball.velocity.y, pull.z);
    }

    private Collider FindMagnet(Vector3 position)
    {
        Collider[] colliders = Physics.OverlapSphere(position, player.BallRadius, Physics.AllLayers, QueryTriggerInteraction.Collide);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (GameUtils.GetTag(colliders[i]) == "HoleMagnet")
            {
                return colliders[i];
            }
        }
        return null;
    }
}
