/*
 * Converts horizontal movement of the first touch into camera rotation. It polls Input directly in
 * Update, not through InputProvider, and ignores touches while the ball is being dragged.
 * IsInputInverted on the manager flips the rotation direction.
 */
using UnityEngine;

public class InputCameraSlide : MonoBehaviour
{
    public bool IsInputEnable;

    public bool IsDragging;

    void Awake()
    {
        oodpi = InputUtils.Oodpi;
    }

    void Update()
    {
        if (!IsInputEnable)
        {
            return;
        }
        if (Input.touchCount > 0 && !Manager<InputsManager>.Instance.InputBall.IsDragging)
        {

            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began && !IsDragging)
            {
                lastTouchedDragPos = touch.position;
                IsDragging = true;
            }
            if (touch.phase == TouchPhase.Moved && IsDragging)
            {
                // Example: a 20 px move with oodpi 0.01 gives a delta of 20*0.01*100 = 20.
                float delta = 0;
                if (Manager<InputsManager>.Instance.IsInputInverted)
                    delta = (lastTouchedDragPos.x - touch.position.x) * oodpi * kInputDistMult;
                else
                    delta = (touch.position.x - lastTouchedDragPos.x) * oodpi * kInputDistMult;

                // Moves below the minimum are discarded rather than accumulated, since the last
                // position still updates.
                if (Mathf.Abs(touch.position.x - lastTouchedDragPos.x) * oodpi > kMinMovementMult)
                    Manager<CameraManager>.Instance.UpdateCameraRotation(delta);
                lastTouchedDragPos = touch.position;
            }
            if (touch.phase == TouchPhase.Ended && IsDragging)
            {                
                IsDragging = false;
            }
        }
    }

    #region Private Members
    private float kInputDistMult = 100;
    private float kMinMovementMult = 0.0005f;
    private Vector3 lastTouchedDragPos;
    private float oodpi;
    #endregion
}
