/*
 * Draws an aiming line from the ball along the drag direction while the local player drags. Each
 * frame it flattens the direction to the ground plane and scales the line's length by a curve of
 * the shot power. Above a power threshold it pulses the tint from green to red and back, and it
 * can also widen the line. It then raycasts step by step so the line follows gentle slopes and
 * stops at steep surfaces, and it scrolls the texture for a moving effect.
 */
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(LineRenderer))]
public class ShotTrajectoryPreview : MonoBehaviour
{
    // Cache
    [Header("Components")]
    [SerializeField] private LineRenderer lineRenderer;
    
    /// <summary>
    /// Input source and ball are looked up in Start, so Update must not run before Start has filled
    /// them.
    /// </summary>
    private InputBall input;
    private Transform ballTransform;
    private GolfPlayer golfPlayer;
    /// <summary>
    /// Ping-pong value between -1 and 1, stepped toward targetSign each frame; its absolute value
    /// drives the green-to-red tint.
    /// </summary>
    private float currentSign;
    private bool isControlStatEnabled;
    
    [Header("Trajectory Props")]
    [SerializeField] private float trajectoryMaxLength = 1f;
    [SerializeField] private int trajectoryMaxPoints = 20;
    
    // Slope
    [Header("Slope Props")]
    [SerializeField, Range(0f, 1f)] private float detectSlopeThreshold = 0.1f;
    [SerializeField, Range(0f, 360f)] private float minSlopeStepAngle = 90f;
    [SerializeField, Range(0f, 360f)] private float maxSlopeStepAngle = 10f;
    
    [Header("Raycast Props")]
    [SerializeField] private float rayCastOnSlopingNormalHeightCoeff = 0.1f;
    /// <summary>
    /// Length of each follow-up ray cast along a slope to find the next surface point.
    /// </summary>
    [SerializeField] private float rayCastOnSlopingMaxDistance = 1f;
    [SerializeField] private LayerMask layerMask = 0;
    
    [Header("Shader Animation Props")] 
    [SerializeField] private Vector2 tiling = new Vector2(6f, 1f);
    [SerializeField] private string mainTextureName = "_MainTex";
    [SerializeField] private string tintColorPropertyName = "_TintColor";
    /// <summary>
    /// Current end point of the ping-pong; it flips sign each time currentSign reaches it.
    /// </summary>
    private float targetSign = 1f;

    /// <param name="value">if true the control stat line is used, otherwise the guide line keeps its fixed look</param>
    internal void SetControlStat(bool value)
    {
        isControlStatEnabled = value;
    }
    
    private void Reset()
    {
        // Editor reset fills the serialized renderer reference from this object.
        lineRenderer = GetComponent<LineRenderer>();
    }
    
    private void Awake()
    {
        golfPlayer = GetComponentInParent<GolfPlayer>();
    }

    private void Start()
    {
        input = Manager<InputsManager>.Instance.InputBall;
        // The ball comes from the game manager's main player, not from the parent golfPlayer.
        ballTransform = GameManager.Instance.ThePlayer.BallRigidbody.transform;
    }

    private void Update()
    {
        // Only the player-controlled golfer draws a preview.
        if (!golfPlayer.IsPlayer()) return;
        
        if (input.IsDragging && Manager<InputsManager>.Instance.IsInputEnable)
        {
            lineRenderer.enabled = true;
            // Positions
            var positions = new Vector3[trajectoryMaxPoints];
            
            var direction = input.CurrentDirection;
            // Clears the vertical part so the line starts horizontal; a purely vertical direction
            // normalizes to zero.
            direction.y = 0;
            direction.Normalize();
                
            var power = input.CurrentShootPower;
            
            var stat = golfPlayer.PlayerClubStatHandler.NewControlConfig;
            
            // Control Stat
            var powerThreshold = stat.PowerThreshold;
            var minAngle = stat.FixedMinHalfAngle;
            var maxAngle = stat.FixedMaxHalfAngle;
            var minColorSpeed = stat.MinColorSpeed;
            var maxColorSpeed = stat.MaxColorSpeed;
            var minLineWidth = stat.MinLineWidth;
            var maxLineWidth = stat.MaxLineWidth;
            
            // The randomized control line applies only when the control stat is on and power has
            // reached the threshold.
            if (power >= powerThreshold && isControlStatEnabled)
            {
                // Maps power from the range threshold..1 onto 0..1, e.g. threshold 0.6 and power
                // 0.8 give 0.5.
                var range = Mathf.InverseLerp(powerThreshold, 1f, power);
                
                // Mathf.Sign returns 1 for zero, so bias is always +1 or -1.
                var bias = Mathf.Sign(Random.Range(-1f, 1f));
                
                var rotY = Random.Range(minAngle, maxAngle);
                var fluctuationAngle = bias * rotY;
                Debug.Log($"<color=yellow>{fluctuationAngle}</color>");
             
                var pos = Quaternion.Euler(0f, fluctuationAngle, 0f) * direction;
                // The end width grows with how far power is above the threshold.
                var lineWidthLerp = Mathf.Lerp(minLineWidth, maxLineWidth, range);
                
                lineRenderer.endWidth = lineWidthLerp;
                
                var colorLerp = Mathf.Lerp(minColorSpeed, maxColorSpeed, range);
                // Moves at colorLerp units per second; at speed 2 it goes from 0 to 1 in 0.5 s,
                // then back through 0 (green) to -1 over 1 s. The exact equality on the next line
                // holds because MoveTowards returns the target once it is within one step.
                currentSign = Mathf.MoveTowards(currentSign, targetSign, Time.deltaTime * colorLerp);
                if (currentSign == targetSign)
                    targetSign *= -1f;

                var color = Color.Lerp(Color.green, Color.red, Mathf.Abs(currentSign));
                lineRenderer.material.SetColor(tintColorPropertyName, color);
            }
            else
            {
                // reset control stat line
                lineRenderer.material.SetColor(tintColorPropertyName, Color.white);
                // Restores the base look every frame the control line is off, so earlier width
                // changes don't persist.
                lineRenderer.endWidth = golfPlayer.PlayerClubStatHandler.NewControlConfig.MinLineWidth;
                lineRenderer.widthMultiplier = golfPlayer.PlayerClubStatHandler.NewControlConfig.MinLineWidth;
                
                // apply fixed line color
                if (power >= powerThreshold)
                {
                    var range = Mathf.InverseLerp(powerThreshold, 1f, power);
                    var colorLerp = Mathf.Lerp(minColorSpeed, maxColorSpeed, range);
                    currentSign = Mathf.MoveTowards(currentSign, targetSign, Time.deltaTime * colorLerp);
                    if (currentSign == targetSign)
                        targetSign *= -1f;
            
                    var colorFixed = Color.Lerp(Color.green, Color.red, Mathf.Abs(currentSign));
                    lineRenderer.material.SetColor(tintColorPropertyName, colorFixed);
                }
            }
            
            // The curve turns raw power into a length factor, e.g. max length 1, curve value 0.8
            // and 20 points give a step of 0.8/19 ≈ 0.042.
            var curvePower = golfPlayer.PlayerClubStatHandler.GuideLineConfig.Curve.Evaluate(power);
            
            var powerNormalized = curvePower;
            var totalMaxLength = trajectoryMaxLength * powerNormalized;
            var stepLength = totalMaxLength / (positions.Length - 1);
            
            var displacement = direction * stepLength;
            
            // Uses raw power here, not the curve value.
            var maxSlopeAngle = Mathf.Lerp(minSlopeStepAngle, maxSlopeStepAngle, input.CurrentShootPower);

            positions[0] = ballTransform.position;
            var start = ballTransform.position;
            
            // Each pass moves one step further out and casts a ray one step long; if nothing is
            // hit, the straight point is kept.
            for (int i = 0; i < positions.Length; i++)
            {
                var p1 = start + displacement * i;

                var ray = new Ray(p1, displacement);
                if (Physics.Raycast(ray, out var hit, stepLength, layerMask, QueryTriggerInteraction.Ignore))
                {
                    var normal = hit.normal;
                    // A steep hit fills the rest of the array with the hit point, so the line ends
                    // at the wall; point 0 keeps the ball position if the first ray already hits.
                    if (normal.y <= detectSlopeThreshold)
                    {
                        for (; i < positions.Length; i++)
                        {
                            // This edge case is happened where the line is started on a slope.
                            positions[i] = i == 0 ? start : hit.point;
                        }

                        break;
                    }
                    
                    // A gentle surface hit discards the straight points and rebuilds the line from
                    // the ball and the hit, following the surface.
                    positions = new Vector3[positions.Length];
                    positions[0] = start;

                    // Each point is placed at the last hit, lifted along its normal; the ray from
                    // it picks the next hit.
                    for (int j = 1; j < positions.Length; j++)
                    {
                        var addThisVect = hit.normal * rayCastOnSlopingNormalHeightCoeff;
                        
                        positions[j] = hit.point + addThisVect;
 
                        // get At vector
                        var rightVect = Vector3.Cross(direction, hit.normal);
                        // right = direction × normal and dirVect = normal × right give a vector in
                        // the surface plane that points the way of travel.
                        var dirVect = Vector3.Cross(hit.normal, rightVect);
                        // The travel vector is tilted about the right axis by the power-dependent
                        // slope angle before casting, and it becomes the next direction.
                        var rotatedDirVect = Quaternion.AngleAxis(-maxSlopeAngle, rightVect) * dirVect;
                        
                        direction = rotatedDirVect;
                        var rayCast = new Ray(positions[j], rotatedDirVect);
                        
                        // Check head point position per step
                        if (Physics.Raycast(rayCast, out hit, rayCastOnSlopingMaxDistance, layerMask, QueryTriggerInteraction.Ignore))
                        {
                            var slopeNormal = hit.normal;
                            // Steep follow-up hits end the line at that hit, like the first check.
                            if (slopeNormal.y < detectSlopeThreshold)
                            {
                                for (; j < positions.Length; j++)
                                {
                                    positions[j] = j == 0 ? start : hit.point;
                                }
                                break;
                            }
                        }
                        else
                        {
                            // When the slope ray finds nothing, the rest of the line runs straight
                            // along the surface direction in equal steps.
                            for (; j < positions.Length - 1; j++)
                            {
                                displacement = dirVect * stepLength;
                                positions[j + 1] = positions[j] + displacement;
                            }

                            break;
                        }
                    }

                    // Surface handling fills the whole array, so the outer loop stops.
                    break;
                }
                positions[i] = p1;
            }

            // Apply positions
            lineRenderer.positionCount = positions.Length;
            
            lineRenderer.SetPositions(positions);

            // animate
            lineRenderer.material.SetTextureScale(mainTextureName, tiling);
            var offset = lineRenderer.material.GetTextureOffset(mainTextureName);
            // Scrolls the texture offset by one unit per second, then wraps from 0 back to 1.
            var x = Mathf.Clamp01(offset.x - Time.deltaTime);

            if (x == 0f)
                x = 1;
            
            lineRenderer.material.SetTextureOffset(mainTextureName, new Vector2(x, 0f));
        }
        else
        {
            lineRenderer.enabled = false;
            // Hiding also zeroes the width, so the next shown frame starts from the reset branch's
            // width.
            lineRenderer.widthMultiplier = 0f;
        }
    }
}
