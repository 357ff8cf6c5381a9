using UnityEngine;

/// <summary>
/// Renders one segment of the trajectory line
/// </summary>
public class ShotTrajectoryRenderer : MonoBehaviour
{
    public bool IsOnSlope { get; set; }

    [SerializeField]
    private LineRenderer lineRenderer;
    /// <summary>
    /// Filled only by the two-point SetPoints, and stays null until that overload runs.
    /// </summary>
    private Vector3[] points;

    [SerializeField]
    private Vector2 tiling = new Vector2(6, 1);

    [SerializeField]
    private string mainTextureName = "_MainTex";

    /// <summary>
    /// Must be at least 2, because GetStep divides by totalPoints - 1 and a value of 1 makes that
    /// divisor zero.
    /// </summary>
    [SerializeField]
    private int totalPoints = 10;

    private void Reset()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    private void LateUpdate()
    {
        Animate();
    }

    /// <summary>
    /// Use for draw
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    public void SetPoints(Vector3 start, Vector3 end)
    {
        lineRenderer.positionCount = totalPoints;
        points = new Vector3[totalPoints];

        Vector3 step = GetStep(start, end);

        for (int i = 0; i < totalPoints; i++)
        {
            points[i] = start + step * i;
        }

        lineRenderer.SetPositions(points);
    }
    /// <summary>
    /// Use for draw
    /// </summary>
    /// <param name="points"></param>
    public void SetPoints(Vector3[] points)
    {
        // Unlike the two-point overload, this does not store the points, so GetPoints keeps
        // returning the earlier array.
        lineRenderer.positionCount = points.Length;
        lineRenderer.SetPositions(points);
    }
    /// <summary>
    /// Use for setting line-color visuals dynamically
    /// </summary>
    /// <param name="startAlpha">alpha at the start of the line</param>
    /// <param name="endAlpha">alpha at the end of the line</param>
    public void SetColor(string propertyName, Color color, float startAlpha, float endAlpha)
    {
        // draw the start/end colors
        lineRenderer.startColor = new Color(color.r, color.g, color.b, startAlpha);
        lineRenderer.endColor = new Color(color.r, color.g, color.b, endAlpha);

        // replace the gradient of the material by the main color
        lineRenderer.material.SetColor(propertyName, color);
    }
    public Color GetStartColor()
    {
        return lineRenderer.startColor;
    }
    public Color GetEndColor()
    {
        return lineRenderer.endColor;
    }
    /// <summary>
    /// Evaluate a step to create a line with exact totalPoints
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <returns></returns>
    public Vector3 GetStep(Vector3 start, Vector3 end)
    {
        var dist = end - start;
        // Spaces the points so the last one lands exactly on end. For example, 10 points give 9
        // steps of dist / 9 each.
        var res = dist / (totalPoints - 1);
        return res;
    }

    public Vector3[] GetPoints()
    {
        return points;
    }

    /// <summary>
    /// Perform animation for the material
    /// </summary>
    private void Animate()
    {
        // Tiling is reapplied every frame, so changes made to it at runtime show up at once.
        lineRenderer.material.SetTextureScale(mainTextureName, tiling);
        
        Vector2 offset = lineRenderer.material.GetTextureOffset(mainTextureName);
        // The offset scrolls down by deltaTime each frame. When clamping reaches 0 it wraps back
        // to 1, looping the texture.
        float delta = Mathf.Clamp01(offset.x - Time.deltaTime);

        if (delta == 0)
            delta = 1f;

        lineRenderer.material.SetTextureOffset(mainTextureName, new Vector2(delta, 0));
    }
}
