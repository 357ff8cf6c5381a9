using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles the the visual of trajectory of hitting a golf ball
/// </summary>
public class ShotTrajectoryHandler : MonoBehaviour
{
    [SerializeField]
    private ShotTrajectoryRenderer rendererPrefab;

    [SerializeField]
    private float baseLength = 1f;
    /// <summary>
    /// In degrees, since it is compared against Vector3.Angle.
    /// </summary>
    [SerializeField]
    private float maxReflectionAngle;
    [SerializeField]
    private Vector3 startOffset;

    [SerializeField]
    private LayerMask layerMask;

    [SerializeField]
    private string tintColorPropertyName = "_TintColor";

    /// <summary>
    /// Compared with hit.normal.y. Normals with y above it count as slope, and near-vertical
    /// surfaces fall below it.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]
    private float detectSlopeThreshold = .1f;
    /// <summary>
    /// World-space distance the line is lifted along a slope normal.
    /// </summary>
    [SerializeField]
    private float normalOffsetCoeff = .1f;
    [SerializeField]
    private bool projectSlopeNormalOnDirectionPlane;

    private InputBall input;
    private Transform ballTransform;
    private GolfPlayer golfPlayer;

    // used for control stat evaluation
    private float targetSign = 1f;
    /// <summary>
    /// Swings within [-1, 1] toward targetSign, which flips between 1 and -1.
    /// </summary>
    private float currentSign = 0f;

    // List of line renderers view elements for storing
    private List<ShotTrajectoryRenderer> renderers = new List<ShotTrajectoryRenderer>();
    // List of merged line renderers view elements for storing
    private List<ShotTrajectoryRenderer> mergedRenderers = new List<ShotTrajectoryRenderer>();

    private static bool isRegistered = false;

    private ShotTrajectoryRenderer parabolicDownFallRenderer;
    private List<Vector3> parabolicDownFallPoints = new List<Vector3>();

    /// <summary>
    /// Cached in Awake because OnEnable, which Unity runs right after Awake, already needs
    /// golfPlayer.
    /// </summary>
    private void Awake()
    {
        golfPlayer = GetComponentInParent<GolfPlayer>();
    }

    private void OnEnable()
    {
        if (golfPlayer.IsPlayer())
        {
            // Only the local player's handler registers the shared renderer pool, since LateUpdate
            // draws nothing for other players.
            Pool<ShotTrajectoryRenderer>.Register(() => Instantiate(rendererPrefab), 10);
        }
    }

    private void Start()
    {
        input = InputsManager.Instance.InputBall;
        ballTransform = GameManager.Instance.ThePlayer.BallRigidbody.transform;
    }

    /// <summary>
    /// Compute the highlight trajectory visual
    /// </summary>
    private void LateUpdate()
    {
        if (!golfPlayer.IsPlayer())
        {
            return;
        }

        if (input.IsDragging && InputsManager.Instance.IsInputEnable)
        {
            Color color;

            float power = input.CurrentShootPower;
            Vector3 direction = input.CurrentDirection;
            // Flattened to the horizontal plane before normalizing, so only the aim heading
            // counts. Height changes come only from raycast hits.
            direction.y = 0;
            direction.Normalize();

            // applies some overrides dependinig on the club types
            ControlStatOverride(ref direction, out color);
            // The curve remaps power after the control override, which reads the raw input power
            // on its own.
            GuidelineStatOverride(ref power);

            Vector3 start = ballTransform.position + startOffset;

            // The first length is baseLength times the curved power. For example, baseLength 1 and
            // power 0.6 give a 0.6 line.
            Compute(0, start, direction, baseLength * power, color, power);
        }
        else
        {
            // Runs on every non-dragging frame, and costs little once the lists are empty.
            RecycleLineRenderers(renderers);
            RecycleLineRenderers(mergedRenderers);
            if (parabolicDownFallRenderer != null)
            {
                RecycleLineRenderer(parabolicDownFallRenderer);
                parabolicDownFallRenderer = null;
            }

            input.CurrentDirection = Vector3.zero;
        }
    }

    private void OnDestroy()
    {
        if (golfPlayer.IsPlayer())
        {
            Pool<ShotTrajectoryRenderer>.DeRegister(x => Destroy(x));
        }
    }

    #region Computing methods
    /// <summary>
    /// Divide and compute the line into smaller lines to simulate the reflection process
    /// </summary>
    /// <param name="lineIndex">the index of the current line, used to retrieve a lineRenderer from a list dynamically, by instantiation/pooling</param>
    /// <param name="start">the startPoint where the ball will start launching</param>
    /// <param name="direction">the direction of projecting</param>
    /// <param name="remainingLength">the remaining length of the current line</param>
    /// <param name="color">the color of the line</param>
    /// <param name="pow">the strength of the shooting</param>
    private void Compute(int lineIndex, Vector3 start, Vector3 direction, float remainingLength, Color color, float pow)
    {
        // if the remainingLength is not valid, return;
        if (remainingLength <= 0)
            return;

        // update/create the current lineRenderer
        ShotTrajectoryRenderer currLine;
        // Reuses the renderer already at this index from earlier frames. Only new indices pull a
        // renderer from the pool.
        if (lineIndex < renderers.Count)
        {
            currLine = renderers[lineIndex];
            currLine.gameObject.SetActive(true);
        }
        else
        {
            currLine = GetLineRenderer();
            renderers.Add(currLine);
        }
        currLine.name = "Line " + lineIndex;

        // calculate end of the current line
        Vector3 end = start + direction * remainingLength;

        // calculate the alpha of the line
        float remainingCurrValue = Mathf.InverseLerp(0, baseLength * pow, remainingLength);
        float spendingCurrValue = 1 - (baseLength - remainingCurrValue) / baseLength;
        // End alpha starts at 0 so a segment with no hit fades out. A hit overwrites it below.
        float spendingNextValue = 0f;

        // set the color visual of the line
        currLine.SetColor(tintColorPropertyName, color, spendingCurrValue, spendingNextValue);

        // create the ray from the start point
        Ray ray = new Ray(start, direction);

        // get the distance from the start to the computed end
        float distance = Vector3.Distance(start, end);

        // perform the raycast
        if (Physics.Raycast(ray, out var hit, distance, layerMask, QueryTriggerInteraction.Ignore))
        {
            Vector3 normalOffset;
            bool isStillOnSlope = false;
            // detect if the bounced part is on slope or not
            if (hit.normal.y > detectSlopeThreshold)
            {
                currLine.IsOnSlope = true;

                // calculate the normal offset for draw the line on the slope
                normalOffset = hit.normal * normalOffsetCoeff;

                if (projectSlopeNormalOnDirectionPlane)
                {
                    // Removes the normal's sideways part relative to the aim, so the bounce stays
                    // in the shot's vertical plane.
                    hit.normal = Vector3.ProjectOnPlane(hit.normal, Vector3.Cross(Vector3.up, direction));
                }

                isStillOnSlope = true;
            }
            else
            {
                currLine.IsOnSlope = false;
                normalOffset = Vector3.zero;
            }

            // set new end point
            Vector3 newEnd = hit.point + normalOffset;

            // set the line components of the currLine
            currLine.SetPoints(start, newEnd);

            // re-set the remain length
            remainingLength -= Vector3.Distance(start, hit.point);

            // remember the previous direction, used for evaluating angle of reflection
            Vector3 previousDirection = direction;

            // calculate the new ray's direction by reflecting the the bounced ray across hit normal 
            direction = Vector3.Reflect(direction, hit.normal);

            // limit the reflection angle while on a slope
            if (isStillOnSlope && Vector3.Angle(previousDirection, direction) > maxReflectionAngle)
            {
                Vector3 a = Vector3.Cross(previousDirection, hit.normal);
                Vector3 b = Vector3.Cross(hit.normal, a);

                direction = (Quaternion.AngleAxis(maxReflectionAngle, a)) * b;
            }

            // change the start to new end
            start = newEnd;

            // calculate the alpha for the new line
            remainingCurrValue = Mathf.InverseLerp(0, baseLength * pow, remainingLength);
            // Equals the next segment's start alpha, because the next call recomputes it from the
            // same remainingLength. This keeps the fade continuous across a bounce.
            spendingNextValue = 1 - (baseLength - remainingCurrValue) / baseLength;

            currLine.SetColor(tintColorPropertyName, color, spendingCurrValue, spendingNextValue);

            // recursive call
            Compute(lineIndex + 1, start, direction, remainingLength, color, pow);
        }
        else
        {
            // A segment with no hit inherits the previous slope flag, so a slope run carries on
            // into its final leg.
            if (lineIndex > 0)
            {
                currLine.IsOnSlope = renderers[lineIndex - 1].IsOnSlope;
            }
            else
            {
                currLine.IsOnSlope = false;
            }
            // if the ray does not hit anything until running out of remainingLength
            // then we draw the last line
            {
                // if current line is still on slope, we raycast from the end of the line, we want to detect whether the line falls over the slope
                Ray slopeRay = new Ray(end, Vector3.down);
                Debug.DrawRay(slopeRay.origin, slopeRay.direction, Color.red);
                // A 0.2-unit downward probe from the end. Finding no ground here means the line
                // has run past a slope edge.
                if (lineIndex > 0 
                    && currLine.IsOnSlope 
                    && !Physics.Raycast(slopeRay, out var _, .2f, layerMask, QueryTriggerInteraction.Ignore))
                {
                    // Clamp(v, v, 2) acts as Mathf.Min(v, 2). For example, 3.5 becomes 2 and 1.2
                    // stays 1.2.
                    end = start + direction * Mathf.Clamp(remainingLength, remainingLength, 2f);
                }

                // set the last line
                currLine.SetPoints(start, end);
            }

            // recycle all the rest of lineRenderers in the pool
            while (++lineIndex < renderers.Count)
            {
                ShotTrajectoryRenderer lr = renderers[lineIndex];
                RecycleLineRenderer(lr);
                renderers.Remove(lr);
            }
        }

        // Appends the slope flag to the object name, where it is visible in the hierarchy.
        currLine.name += " " + currLine.IsOnSlope;

        // Runs at the end of every recursion level, so it repeats once per segment each frame.
        MergeOnSlopeRenderers();
    }

    /// <summary>
    /// Compute the parabolic trajectory falling down from the top of a beach ramp
    /// after called, it will create another lineRenderer to visualize
    /// </summary>
    /// <param name="start"></param>
    /// <param name="direction"></param>
    /// <param name="attempts"></param>
    private void ComputeParabolicDownFall(Vector3 start, Vector3 direction, int attempts, float power)
    {
        float offsetAngle = Mathf.Lerp(50f, 10f, power);
        float length = 0.5f;

        // apply the negative rotation
        Vector3 downAxis = Vector3.Cross(direction, Vector3.up);

        Vector3 up = Vector3.Cross(Vector3.up, downAxis);
        Vector3 dir = (Quaternion.AngleAxis(-offsetAngle, downAxis)) * direction;

        Ray ray = new Ray(start, dir);
        Debug.DrawRay(ray.origin, ray.direction, Color.red);
        if (Physics.Raycast(ray, out RaycastHit hit, length, layerMask, QueryTriggerInteraction.Ignore))
        {
            parabolicDownFallPoints.Add(hit.point);

            if (parabolicDownFallRenderer == null)
            {
                parabolicDownFallRenderer = GetLineRenderer();
            }

            parabolicDownFallRenderer.SetPoints(parabolicDownFallPoints.ToArray());
        }
        else
        {
            Vector3 end = ray.origin + ray.direction;
            parabolicDownFallPoints.Add(end);

            if (attempts == 100)
            {
                if (parabolicDownFallRenderer == null)
                {
                    parabolicDownFallRenderer = GetLineRenderer();
                }

                parabolicDownFallRenderer.SetPoints(parabolicDownFallPoints.ToArray());

                return;
            }

            ComputeParabolicDownFall(end, dir, ++attempts, power);
        }
    }

    /// <summary>
    /// Merge all the lineRenderers into a big one (points has length greater than 3) to make the line smoothier
    /// </summary>
    private void MergeOnSlopeRenderers()
    {
        List<ShotTrajectoryRenderer> onSlopeRenderers = new List<ShotTrajectoryRenderer>();
        int mergedLineIndex = -1;
        for (int i = 0; i < renderers.Count; i++)
        {
            var currRenderer = renderers[i];
            // A run takes in slope segments plus the first non-slope segment after them, so the
            // merged line includes the leg that leaves the slope.
            if (currRenderer.IsOnSlope || (i > 0 && !currRenderer.IsOnSlope && renderers[i - 1].IsOnSlope))
            {
                onSlopeRenderers.Add(currRenderer);
            }
            else
            {
                // A single segment is left as it is, since merging needs at least two.
                if (onSlopeRenderers.Count >= 2)
                {
                    ++mergedLineIndex;
                    MergeOnSlopeRenderers(onSlopeRenderers, mergedLineIndex);
                    onSlopeRenderers.Clear();
                }
            }
        }

        // if still not being cleared
        if (onSlopeRenderers.Count >= 2)
        {
            ++mergedLineIndex;
            MergeOnSlopeRenderers(onSlopeRenderers, mergedLineIndex);
            onSlopeRenderers.Clear();
        }

        // recycle remaining renderers
        while (++mergedLineIndex < mergedRenderers.Count)
        {
            ShotTrajectoryRenderer lr = mergedRenderers[mergedLineIndex];
            RecycleLineRenderer(lr);
            mergedRenderers.Remove(lr);
        }
    }
    /// <summary>
    /// Perform merge
    /// </summary>
    /// <param name="onSlopeRenderers"></param>
    /// <param name="mergedLineIndex"></param>
    private void MergeOnSlopeRenderers(List<ShotTrajectoryRenderer> onSlopeRenderers, int mergedLineIndex)
    {
        List<Vector3> points = new List<Vector3>();

        // collects all the points from the onSlopeRenderers
        for (int i = 0; i < onSlopeRenderers.Count; i++)
        {
            var renderer = onSlopeRenderers[i];
            // Neighbouring segments share an endpoint, so the merged array repeats each joint
            // point.
            points.AddRange(renderer.GetPoints());

            // deactivate all of them
            renderer.gameObject.SetActive(false);
        }

        // get the merged lineRender from the list dynamically
        ShotTrajectoryRenderer mergedLineRenderer;
        if (mergedLineIndex < mergedRenderers.Count)
        {
            mergedLineRenderer = mergedRenderers[mergedLineIndex];
            mergedLineRenderer.gameObject.SetActive(true);
        }
        else
        {
            mergedLineRenderer = GetLineRenderer();
            mergedRenderers.Add(mergedLineRenderer);
        }
        mergedLineRenderer.name = "MergedLine " + mergedLineIndex;

        // draw the line
        mergedLineRenderer.SetPoints(points.ToArray());

        // obtain both first and last item of onSlopeRenderers to evaluate the very first and the last colors of the mergedLineRenderer
        var firstRenderer = onSlopeRenderers[0];
        var lastRenderer = onSlopeRenderers[onSlopeRenderers.Count - 1];

        // calculate the new colors
        mergedLineRenderer.SetColor(tintColorPropertyName, firstRenderer.GetStartColor(), firstRenderer.GetStartColor().a, lastRenderer.GetEndColor().a);
    }

    /// <summary>
    /// Get the lineRenderer from the pool
    /// </summary>
    /// <returns></returns>
    private ShotTrajectoryRenderer GetLineRenderer()
    {
        // Every fetched renderer is parented under this handler and activated.
        var res = Pool<ShotTrajectoryRenderer>.GetInstance(x => {
            x.transform.SetParent(transform);
            x.gameObject.SetActive(true);
        });

        return res;
    }

    /// <summary>
    /// Recycle the lineRenderer
    /// </summary>
    /// <param name="renderer"></param>
    private void RecycleLineRenderer(ShotTrajectoryRenderer renderer)
    {
        // Recycling only deactivates the renderer. Parenting is set again on the next fetch.
        Pool<ShotTrajectoryRenderer>.RecycleInstance(renderer, x => x.gameObject.SetActive(false));
    }

    /// <summary>
    /// Recycle a group of lineRenderer
    /// </summary>
    /// <param name="rs"></param>
    private void RecycleLineRenderers(List<ShotTrajectoryRenderer> rs)
    {
        for (int i = 0; i < rs.Count; i++)
        {
            RecycleLineRenderer(rs[i]);
        }

        // Cleared after recycling so the next drag fetches fresh instances from the pool.
        rs.Clear();
    }
    #endregion

    #region club stat overrides
    /// <summary>
    /// Applies the control stat override to the current guideline
    /// </summary>
    /// <param name="direction"></param>
    /// <param name="color"></param>
    private void ControlStatOverride(ref Vector3 direction, out Color color)
    {
        float power = input.CurrentShootPower;
        var threshold = golfPlayer.PlayerClubStatHandler.ControlConfig.PowerThreshold;
        var minSpeed = golfPlayer.PlayerClubStatHandler.ControlConfig.MinSpeed;
        var maxSpeed = golfPlayer.PlayerClubStatHandler.ControlConfig.MaxSpeed;
        var minHalfAngle = golfPlayer.PlayerClubStatHandler.ControlConfig.MinHalfAngle;
        var maxHalfAngle = golfPlayer.PlayerClubStatHandler.ControlConfig.MaxHalfAngle;
        if (power >= threshold)
        {
            // Maps power above the threshold onto 0..1. For example, threshold 0.6 and power 0.8
            // give 0.5, a speed halfway from minSpeed to maxSpeed.
            var mappedPower = Mathf.InverseLerp(threshold, 1f, power);
            var currSpeed = Mathf.Lerp(minSpeed, maxSpeed, mappedPower);

            // Moves at currSpeed per second and reverses the target whenever it arrives at either
            // end.
            currentSign = Mathf.MoveTowards(currentSign, targetSign, Time.deltaTime * currSpeed);
            if (currentSign == targetSign)
                targetSign *= -1f;

            // calculate color
            color = Color.Lerp(Color.green, Color.red, Mathf.Abs(currentSign));
        }
        else
        {
            // Resetting to 0 makes the next swing above the threshold start from the centre.
            currentSign = 0;
            color = Color.white;
        }
    }

    /// <summary>
    /// Applies the guideline stat override
    /// </summary>
    /// <param name="power"></param>
    private void GuidelineStatOverride(ref float power)
    {
        // The curve output replaces power outright, and no clamping is applied here.
        power = golfPlayer.PlayerClubStatHandler.GuideLineConfig.Curve.Evaluate(power);
    }
    #endregion
}
