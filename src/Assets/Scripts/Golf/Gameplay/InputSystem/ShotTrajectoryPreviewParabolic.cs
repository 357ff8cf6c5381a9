/*
 * Draws an arc preview of the shot from the ball while the local player drags. Each LateUpdate
 * flattens the drag direction, takes a power-based colour from ControlStatOverride, and fades the
 * line's alpha toward its end. It samples a parabola from the sand shot angle, the player's launch
 * speed and gravity. At the first sample blocked by geometry it stops the arc. It writes the
 * flattened direction back to the input, or zero when not dragging, so other readers of
 * CurrentDirection see the same value.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class ShotTrajectoryPreviewParabolic : MonoBehaviour
{
    // Cache
    [Header("Components")]
    [SerializeField] private LineRenderer lineRenderer;
    [SerializeField] private LayerMask layerMask;
    
    // Dependencies
    private InputBall input;
    private Transform ballTransform;
    private GolfPlayer golfPlayer;
    /// <summary>
    /// Ping-pong value between -1 and 1 that ControlStatOverride steps each frame; it is reset to 0
    /// below the power threshold.
    /// </summary>
    private float currentSign;
    
    [Header("Trajectory Props")]
    [SerializeField] private int totalPoints = 20;
    
    [Header("Shader Animation Props")] 
    [SerializeField] private Vector2 tiling = new Vector2(6f, 1f);
    [SerializeField] private string mainTextureName = "_MainTex";
    private float targetSign = 1f;
    
    private void Reset()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }
    
    private void Awake()
    {
        golfPlayer = GetComponentInParent<GolfPlayer>();
    }

    private void Start()
    {
        input = Manager<InputsManager>.Instance.InputBall;
        // Unlike the straight preview, the ball comes from the parent player.
        ballTransform = golfPlayer.BallRigidbody.transform;
    }

    private void LateUpdate()
    {
        if (!golfPlayer.IsPlayer()) return;
        
        if (input.IsDragging && Manager<InputsManager>.Instance.IsInputEnable)
        {
            lineRenderer.enabled = true;
            
            // Positions
            var points = new Vector3[totalPoints];
            
            var direction = input.CurrentDirection;
            direction.y = 0;
            direction.Normalize();

            // Control Stat Props
            ControlStatOverride(ref direction, out var currentColor);
            
            // Color rendering
            lineRenderer.startColor = new Color(currentColor.r, currentColor.g, currentColor.b, 1f);
            // Alpha goes from 1 at the ball to 0 at the tip.
            lineRenderer.endColor = new Color(currentColor.r, currentColor.g, currentColor.b, 0f);
            
            // Shoot configs and sandTrap magic angle
            var angleDeg = GameConstants.Instance.GameConstantsSO.ShootAngleOnSand;
            var angle = angleDeg * Mathf.Deg2Rad;

            // Start position
            var origin = ballTransform.position;
            // Shoot Power
            var currentPower = input.CurrentShootPower;
            // tan(angle)
            var tan = Mathf.Tan(angle);
            // Gravity
            var gravity = Mathf.Abs(Physics.gravity.y);
            // Initial velocity
            var initialVelocity = golfPlayer.GetInitialVelocity(currentPower, input.CurrentDirection).magnitude;
            // Cos
            var cos = Mathf.Cos(angle);
            // Sin
            var sin = Mathf.Sin(angle);
            
            var curveMultiplier = golfPlayer.PlayerClubStatHandler.ParabolicGuideLineConfig.ParabolicCurveMultiplier;

            // Maximum possible time in the air based on the shot power
            var maxTime = ((initialVelocity * initialVelocity) * Mathf.Sin(2f * angle)) / gravity;
            
            for (var i = 0; i < points.Length; i++)
            {
                // t is max time in the air, distributed by number of points
                var t = (float)i / (points.Length - 1);

                // t *= curveMultiplier
                var z1 = maxTime * t * curveMultiplier;

                // gravity * z1^2
                var z2 = gravity * z1 * z1;

                // 2 * initialVelocity * cosAngle * initialVelocity * cosAngle
                var z3 = 2f * initialVelocity * cos * initialVelocity * cos;

                // tan * z1 - z2 / 2 * initialVelocity * cosAngle * initialVelocity * cosAngle
                var y = z1 * tan - z2 / z3;
                
                // points linear extrapolation
                points[i] = origin + direction * z1;
                points[i].y = origin.y + y;

                // Point 0 sits at the ball and is not checked.
                if (i > 0)
                {
                    var segment = points[i] - points[i - 1];
                    var ray = new Ray(points[i], segment);
                    
                    // Blocked if a ray from the point along the last segment, of that segment's
                    // length, hits, or if any collider lies within 0.1 of the point.
                    var checkWithRaycast = Physics.Raycast(ray, out var hit, segment.magnitude, layerMask, QueryTriggerInteraction.Ignore);
                    var checkWithOverlapSphere = Physics.OverlapSphere(points[i], 0.1f, layerMask, QueryTriggerInteraction.Ignore).Length > 0;
                    
                    if (checkWithRaycast || checkWithOverlapSphere)
                    {
                        // Collapses this and all later points onto the last clear one, so the arc
                        // ends there.
                        for (; i < points.Length; i++)
                        {
                            points[i] = points[i - 1];
                        }

                        break;
                    }
                }
            }

            input.CurrentDirection = direction;
            
            // Update point positions
            SetPoints(points);
            
            // Shader Effect
            Animate();
        }
        else
        {
            input.CurrentDirection = Vector3.zero;
            lineRenderer.enabled = false;
        }
    }

    private void Animate()
    {
        lineRenderer.material.SetTextureScale(mainTextureName, tiling);
        var offset = lineRenderer.material.GetTextureOffset(mainTextureName);
        // Scrolls the texture offset by one unit per second, wrapping from 0 back to 1.
        var x = Mathf.Clamp01(offset.x - Time.deltaTime);

        if (x == 0f)
            x = 1;

        lineRenderer.material.SetTextureOffset(mainTextureName, new Vector2(x, 0f));
    }

    private void SetPoints(Vector3[] positions)
    {
        lineRenderer.positionCount = positions.Length;
        lineRenderer.SetPositions(positions);
    }

    /// <summary>
    /// Above the threshold, steps currentSign toward ±1 at a speed that grows with power, and
    /// blends green to red by its absolute value. Below the threshold it resets to 0 and white.
    /// </summary>
    private void ControlStatOverride(ref Vector3 direction, out Color color)
    {
        // prerequisites
        var power = input.CurrentShootPower;
        var powerThreshold = golfPlayer.PlayerClubStatHandler.ControlConfig.PowerThreshold;
        var minSpeed = golfPlayer.PlayerClubStatHandler.ControlConfig.MinSpeed;
        var maxSpeed = golfPlayer.PlayerClubStatHandler.ControlConfig.MaxSpeed;
        
        if (power >= powerThreshold)
        {
            // Maps power from the range threshold..1 onto 0..1, e.g. threshold 0.6 and power 0.8
            // give 0.5.
            var range = Mathf.InverseLerp(powerThreshold, 1f, power);
            var colorLerp = Mathf.Lerp(minSpeed, maxSpeed, range);
            currentSign = Mathf.MoveTowards(currentSign, targetSign, Time.deltaTime * colorLerp);
            if (currentSign == targetSign)
                targetSign *= -1f;

            color = Color.Lerp(Color.green, Color.red, Mathf.Abs(currentSign));
            return;
        }

        currentSign = 0f;
        color = Color.white;
    }

    // Sets the line start/end colors with the given alphas and the material color property
    // Example: rendererComponent.SetColor("_Color", Color.yellow, 1f, 0f);
    public void SetColor(string propertyName, Color color, float startAlpha, float endAlpha)
    {
        lineRenderer.startColor = new Color(color.r, color.g, color.b, startAlpha);
        lineRenderer.endColor = new Color(color.r, color.g, color.b, endAlpha);
        lineRenderer.material.SetColor(propertyName, color);
    }
}
