using System.Collections;
using UnityEngine;

/// <summary>
/// The lucky shot's cutscene camera: it takes the main camera off the ball to look down on a point (the hole's
/// target as the hole opens, the ball where it stopped before it goes back to the tee), then eases it back to its
/// place behind the ball and hands it back to the gameplay camera. Its moves are coroutines: stopping them leaves
/// the camera where it is.
/// </summary>
public class LuckyShotCamera : MonoBehaviour
{
    [SerializeField]
    private Vector3 viewOffset = new Vector3(0f, 6f, -4f);

    [SerializeField]
    private float moveSpeed = 4f;

    private Transform view;
    private Vector3 gameplayLocalPosition;
    private Quaternion gameplayLocalRotation = Quaternion.identity;

    /// <summary>Looks down on the current hole's target, keeping the gameplay camera's place to come back to.</summary>
    public void StartCutscene()
    {
        view = Manager<CameraManager>.Instance.MainCamera.transform;
        gameplayLocalPosition = view.localPosition;
        gameplayLocalRotation = view.localRotation;
        Hole hole = StageManager.Instance.CurrentHole;
        Init(hole != null ? hole.GetHolePos() : view.position, true);
    }

    /// <summary>Looks down on the point: at once (snap) or easing there.</summary>
    public void Init(Vector3 point, bool snap)
    {
        view = Manager<CameraManager>.Instance.MainCamera.transform;
        Vector3 position = point + viewOffset;
        Quaternion rotation = Quaternion.LookRotation(point - position);
        if (snap)
        {
            view.position = position;
            view.rotation = rotation;
        }
        Move(HoldView(position, rotation));
    }

    /// <summary>Eases the camera back to its place behind the ball, at that speed (a share of the way a second).</summary>
    public void AnimateOnRestart(float speed)
    {
        Move(ReturnToGameplay(speed));
    }

    /// <summary>The camera is back at its place behind the ball; the gameplay camera leads again.</summary>
    public void EndCutscene()
    {
        StopAllCoroutines();
        view.localPosition = gameplayLocalPosition;
        view.localRotation = gameplayLocalRotation;
    }

    private void Move(IEnumerator routine)
    {
        StopAllCoroutines();
        StartCoroutine(routine);
    }

    // after the frame's Updates, so the gameplay camera's own moves don't take it back
    private IEnumerator HoldView(Vector3 position, Quaternion rotation)
    {
        while (true)
        {
            yield return null;
            float t = Mathf.Clamp01(Time.deltaTime * moveSpeed);
            view.position = Vector3.Lerp(view.position, position, t);
            view.rotation = Quaternion.Slerp(view.rotation, rotation, t);
        }
    }

    private IEnumerator ReturnToGameplay(float speed)
    {
        while (true)
        {
            yield return null;
            float t = Mathf.Clamp01(Time.deltaTime * speed);
            view.localPosition = Vector3.Lerp(view.localPosition, gameplayLocalPosition, t);
            view.localRotation = Quaternion.Slerp(view.localRotation, gameplayLocalRotation, t);
        }
    }
}
