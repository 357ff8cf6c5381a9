/*
 * A waypoint that links to the next one. A null Next marks the path's end, which CameraPath.Reset
 * picks as Goal.
 */
using UnityEngine;

public class CameraPathNode : MonoBehaviour
{
    public CameraPathNode Next;
}
