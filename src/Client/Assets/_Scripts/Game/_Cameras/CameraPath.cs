/*
 * Describes a hole's camera path. It holds waypoint nodes linked through Next, the goal node, a
 * point to look at once the ball is in the hole, and dead zones. In the editor, Reset fills these
 * from the children. At start, the goal is moved over the hole in x and z and the ball's transform
 * is cached. Given a position, the path finds the nearest waypoint and blends its forward with its
 * successor's. It also reports whether the ball is inside any dead zone.
 */
using System.Collections.Generic;
using DALTETEC.Core;
using UnityEngine;
using System.Linq;

public class CameraPath : MonoBehaviour
{
    public CameraPathNode Goal;
    public Transform PointToLookAtWhenInHole;
    public List<CameraPathNode> Waypoints;
    public List<CameraDeadZone> DeadZones;

    private Transform ballTransform;

    /// <summary>
    /// Unity calls this when the component is reset in the editor. The goal is the first waypoint
    /// whose Next is null. First throws if no child is named PointToLookAtWhenInHole.
    /// </summary>
    private void Reset()
    {
        Waypoints = GetComponentsInChildren<CameraPathNode>().ToList();

        Goal = Waypoints.Find(x => x.Next == null);
        PointToLookAtWhenInHole = GetComponentsInChildren<Transform>().First(x => x.name == "PointToLookAtWhenInHole");
        DeadZones = GetComponentsInChildren<CameraDeadZone>().ToList();
    }

    private void Start()
    {
        // This needs a Hole component on this object or a parent.
        Transform hole = gameObject.GetComponentInParent<Hole>().GetHoleTrans();
        if (GameManager.Instance)
        {
            ballTransform = GameManager.Instance.ThePlayer.BallRigidbody.transform;
        }
        else
        {
            ballTransform = FindObjectOfType<GolfPlayer>().BallRigidbody.transform;
        }

        // The goal keeps its own height but takes the hole's x and z.
        Vector3 goalPosition = Goal.transform.position;
        goalPosition.x = hole.position.x;
        goalPosition.z = hole.position.z;
        Goal.transform.position = goalPosition;
    }

    private void OnDrawGizmosSelected()
    {
        for (var x = 0; x < Waypoints.Count; x++)
        {
            // The waypoints are drawn as small red spheres.
            Gizmos.color = new Color(255, 0, 0, 150);
            Gizmos.DrawSphere(Waypoints[x].transform.position, 0.1f);
        }

        for (var x = 0; x < Waypoints.Count - 1; x++)
        {
            var node = Waypoints[x];
            var next = node.Next;

            // Returning here stops the link lines at the first node without Next, and it also
            // skips the dead-zone spheres below.
            if (next == null)
            {
                return;
            }

            var direction = next.transform.position - node.transform.position;

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(node.transform.position, next.transform.position);
        }

        Gizmos.color = new Color(1, 0, 0, 0.5f);
        
        for (var x = 0; x < DeadZones.Count; x++)
        {
            var deadZone = DeadZones[x];
            Gizmos.DrawSphere(deadZone.transform.position, deadZone.Radius);
        }
    }

    /// <summary>
    /// This sorts the public Waypoints list in place by distance to position, so its order changes
    /// on every call.
    /// </summary>
    public Vector3 GetCameraForwardFromPathTriangulation(Vector3 position)
    {
        Waypoints.Sort((x1, x2) =>
        {
            var distance1 = Vector3.Distance(x1.transform.position, position);
            var distance2 = Vector3.Distance(x2.transform.position, position);

            return distance1.CompareTo(distance2);
        });
        var target = Waypoints[0];
        var next = target.Next;

        // Near the goal, or one node before it, the result is simply the vector from position to
        // the goal.
        if (target == Goal)
        {
            return target.transform.position - position;
        }

        if (next == Goal)
        {
            return next.transform.position - position;
        }

        float r;
        var A = position.GetSpPoint(target.transform.position, next.transform.position, out r);
        A.y = target.transform.position.y;

        // Otherwise the nearest node's forward and its successor's forward are blended by the
        // ratio r returned from GetSpPoint.
        return Vector3.Lerp(target.transform.forward, next.transform.forward, r);
    }

    public Vector3 GetPointToLookAtWhenInHole()
    {
        if (PointToLookAtWhenInHole != null)
        {
            return PointToLookAtWhenInHole.transform.position;
        }

        // Without a look-at point, this falls back to the world origin.
        return Vector3.zero;
    }

    /// <summary>
    /// Returns true at the first dead zone that contains the ball. It returns false when there is
    /// no cached ball or there are no zones.
    /// </summary>
    public bool ThePlayerIsInDeadZone()
    {
        if (ballTransform != null && DeadZones.Count > 0)
        {
            for (var x = 0; x < DeadZones.Count; x++)
            {
                var deadZone = DeadZones[x];
                if (deadZone.IsInArea(ballTransform.position))
                {
                    return true;
                }
            }

            return false;
        }

        return false;
    }
}
