/*
 * Each frame, finds objects on one layer that lie between the camera and its target and tells
 * their CameraCoverObject to turn transparent, then restores any that no longer cover. Detection
 * uses a small sphere overlap at the camera position and a ray from the camera through the
 * target's screen point, limited to the camera-to-target distance. IsCovering is cleared on all
 * tracked objects first and set again by either check, so the final pass can split them into
 * still-covered and uncovered. ForceTransparent and its delayed variant let other code toggle an
 * object directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraCoverCheck : MonoBehaviour
{
    private Camera mainCamera;
    public LayerMask transparentObjLayerMask;
    [SerializeField]
    private int LayerMaskIndex = 18;
    /// <summary>
    /// Objects currently treated as covering; the checks add entries and the final pass removes
    /// them once they stop covering.
    /// </summary>
    public List<CameraCoverObject> objectToSetTransparent = new List<CameraCoverObject>();
    public Transform target;
    [Tooltip("check and hide object above the target also if dont cover the camera (tunnel)")]
    public bool ChekAboveTarget;

    /// <summary>
    /// Returns early when the object is already in the requested state, so its callbacks aren't
    /// repeated.
    /// </summary>
    public void ForceTransparent(CameraCoverObject obj, bool isTransparent)
    {
        if (isTransparent)
        {
            if (obj.IsCovering) return;

            obj.IsCovering = true;
            obj.OnTargetBeeinCovered();
        }
        else
        {
            if (!obj.IsCovering) return;

            obj.IsCovering = false;
            obj.OnTargetBeeinView();
        }
    }
    public void ForceTransparentDelayed(CameraCoverObject obj, bool isTransparent, float delay)
    {
        StartCoroutine(ForceTransparentCoroutine(obj,isTransparent,delay));
    }
    /// <summary>
    /// Waits delay seconds of scaled game time before applying the change.
    /// </summary>
    IEnumerator ForceTransparentCoroutine(CameraCoverObject obj, bool isTransparent, float delay)
    {
        yield return new WaitForSeconds(delay);
        ForceTransparent(obj, isTransparent);
    }

    void Start()
    {
        transparentObjLayerMask = (1 << LayerMaskIndex);
        mainCamera = GetComponent<Camera>();
        GameCamera camera = GetComponent<GameCamera>();
        // The target is only taken from GameCamera when present; Update retries while it is still
        // missing.
        if (camera && camera.TargetPlayer)
        {
            target = GetComponent<GameCamera>().TargetPlayer.transform;
        }
    }

    void Update()
    {
        if (mainCamera == null)
        {
            return;
        }
        // A lost target is reassigned from GameCamera's TargetPlayer, and the rest of the frame is
        // skipped.
        if (target == null)
        {
            // ho perso il bersaglio... riassegnamolo
            GameCamera camera = GetComponent<GameCamera>();
            if (camera == null) return;
            if (camera.TargetPlayer != null)
            {
                target = camera.TargetPlayer.transform;
            }
            return;
        }

        // Ray length, so only hits between the camera and the target count.
        float distance = Vector3.Distance(target.position, transform.position);
        Vector3 targetScreenPoint = mainCamera.WorldToScreenPoint(target.position);

        // Runs from the camera through the target's screen position, pointing toward the target.
        Ray ray = mainCamera.ScreenPointToRay(targetScreenPoint);

        // Clears every flag first; the two checks below set it again for objects still in the way.
        foreach (CameraCoverObject coveringObj in objectToSetTransparent)
        {
            if (coveringObj != null)
            {
                coveringObj.IsCovering = false;
            }
        }
        RaycastHit hit;

        // -----------
        // METODO CHECK SFERA
        // vi è un problema, se son al bordo, la sfera può non toccare l'oggetto

        Collider[] SphereCheck = Physics.OverlapSphere(transform.position, 0.1f, transparentObjLayerMask, QueryTriggerInteraction.Collide);
        // Only the first overlapping collider is used, and triggers count because of
        // QueryTriggerInteraction.Collide.
        if (SphereCheck.Length > 0)
        {
            if (SphereCheck[0] == null)
            {
                return;
            }

            CameraCoverObject covering = SphereCheck[0].gameObject.GetComponent<CameraCoverObject>();
            if (covering)
            {
                covering.IsCovering = true;

                if (!objectToSetTransparent.Contains(covering))
                {
                    objectToSetTransparent.Add(covering);
                }
            }
        }

        //--------------------


        //-----------------------
        // METODO CHECK RAY
        if (Physics.Raycast(ray, out hit, distance, transparentObjLayerMask, QueryTriggerInteraction.Collide))
        {
            if (hit.collider == null)
            {
                return;
            }

            CameraCoverObject covering = hit.collider.gameObject.GetComponent<CameraCoverObject>();
            if (covering)
            {
                covering.IsCovering = true;
                if (!objectToSetTransparent.Contains(covering))
                {
                    objectToSetTransparent.Add(covering);
                }
            }
        }

        //--------frame end


        // ora posso resettare gli oggetti che non son più coperti
        for (int k = objectToSetTransparent.Count - 1; k >= 0; k--)
        {
            // Walks backwards so that removing the current entry doesn't shift the entries still
            // to visit.
            CameraCoverObject covering = objectToSetTransparent[k];
            if (covering == null)
            {
                continue;
            }

            // Called every frame while covering; CameraCoverObject's own flag keeps the effect
            // from restarting.
            if (covering.IsCovering)
            {
                covering.OnTargetBeeinCovered();
            }
            else
            {
                covering.OnTargetBeeinView();
                // Restored objects leave the list and get no further callbacks until a check finds
                // them again.
                objectToSetTransparent.Remove(covering);
            }
        }
    }
}
