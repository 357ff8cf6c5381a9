/*
 * Shows a spawn point in the Scene view as an icon at its position.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon (transform.position, "SpawnPointIcon.png", true);
    }
}
