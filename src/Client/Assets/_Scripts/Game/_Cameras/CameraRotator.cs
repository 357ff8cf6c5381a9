/*
 * Turns this transform around the world Y axis. UpdateCameraRotation adds to a rotation speed, and
 * FixedUpdate applies that speed and lets it decay. UpdateCameraRotationAngle sets an angle that
 * FixedUpdate also applies and decays. UpdateCameraRotationWhileAiming turns the transform
 * directly. In FixedUpdate, a held primary mouse button or touch turns off hole following. While
 * following is on, the transform turns toward the world origin when the ball is between 5 and 10
 * units away in XZ. Each step ends by clearing pitch and roll. SetDefaultParameter supplies
 * friction, top speed and speed multiplier from CameraManager's settings.
 */
using Assets.Scripts.Utils;
using DALTETEC.Core;
using UnityEngine;

public class CameraRotator : MonoBehaviour
{
    public Transform Target;
    public bool followBall = true;
    public bool followHole = true;

    private bool hasSetFirstShotRotation = false;
    private Quaternion firstShotRotation = Quaternion.identity;

    /// <summary>
    /// FixedUpdate sets this to the ball's XZ position every step. RotateCameraToShotDirection
    /// compares against it to detect movement.
    /// </summary>
    private Vector3 lasBallPosition = Vector3.zero;
    private Vector3 roatationSpeed;
    private float rotationSpeedMult = 0.1f;

    private float rotationAngle;
    private float roationFriciotnMult = 6;

    private float maxSpeed = 20;

    private float camSpeedMult = 498f;

    public bool isInputSlide = false;

    private bool rotationOnInputEnabled = true;

    public float RotationSpeedWhileAiming = 80f;

    public bool IsRotationOnInputEnabled
    {
        get
        {
            return rotationOnInputEnabled;
        }
    }

    private void FixedUpdate()
    {
        if (Target == null)
        {
            return;
        }

        // The speed decays by deltaTime times friction. With 6 and 0.02, 88% of the speed is kept
        // each step. It is then clamped to plus or minus maxSpeed and scaled by 0.1 into degrees.
        if (roatationSpeed != Vector3.zero)
        {
            var lerpSpeed = Time.deltaTime * roationFriciotnMult;
            roatationSpeed = Vector3.Lerp(roatationSpeed, Vector3.zero, lerpSpeed);
            var movementMagnitudeToAdd =
                Mathf.Clamp(roatationSpeed.x, -maxSpeed, maxSpeed);

            transform.Rotate((Vector3.up * (movementMagnitudeToAdd * rotationSpeedMult)), Space.World);
        }

        // The angle decays at twice the friction rate. Its sign flips with inverted input.
        if (rotationAngle != 0)
        {
            var lerpSpeed = Time.deltaTime * roationFriciotnMult * 2;
            rotationAngle = Mathf.Lerp(rotationAngle, 0, lerpSpeed);

            if (Manager<InputsManager>.Instance.IsInputInverted)
                transform.Rotate((Vector3.up), rotationAngle);
            else
                transform.Rotate((Vector3.up), -rotationAngle);
        }

        // A primary press cancels the recorded first-shot rotation and turns off both follow
        // flags.
        if (Input.GetMouseButton(0))
        {
            hasSetFirstShotRotation = false;
            followBall = false;
            followHole = false;
        }

        var ballPosition = Target.position;
        // The hole is taken to be at the world origin.
        var holePosition = Vector3.zero;

        var ballPositionOnXZ = new Vector3(ballPosition.x, 0, ballPosition.z);

        if (followHole && Vector3.Distance(ballPositionOnXZ, holePosition) < 10 && Vector3.Distance(ballPositionOnXZ, holePosition) > 5)
        {
            RotateCameraToHole(ballPosition);
        }      

        lasBallPosition = ballPositionOnXZ;

        // Zeroing x and z keeps the rotation to yaw only.
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
    }

    public void SetRotationOnInputEnabled(bool enabled)
    {
        rotationOnInputEnabled = enabled;
    }

    public void UpdateCameraRotation(float inputdist)
    {
        if (!rotationOnInputEnabled)
        {
            return;
        }

        // The speed grows with the square of the input but keeps its sign. Input 0.5 with a
        // multiplier of 498 adds 0.5² × 498 / 1000 = 0.1245.
        var speedFactor = (inputdist * inputdist) * camSpeedMult;
        roatationSpeed += new Vector3(speedFactor * Mathf.Sign(inputdist), 0, 0) / (1000);
    }


    public void UpdateCameraRotationAngle(float angle,float direction, float touchSpeed)
    {
        // The angle is cleared before the enabled check, so calls made while input is disabled
        // still drop any pending angle.
        rotationAngle = 0;

        if (!rotationOnInputEnabled)
        {
            return;
        }

        // With direction 1, touchSpeed 100 and a multiplier of 498, the angle is 0.001 × 498 × 1 ×
        // 1 = 0.498.
        rotationAngle += 0.001f * camSpeedMult * direction * (touchSpeed * 0.01f);
    }

    public void SetDefaultParameter( CameraManager.CameraRotationSettings settings)
    {
        roationFriciotnMult = settings.FriciotnMult;
        maxSpeed = settings.MaxSpeed;
        camSpeedMult = settings.SpeedMult;
    }

    public void UpdateCameraRotationWhileAiming(float value)
    {
       
        if (!rotationOnInputEnabled)
        {
            return;
        }

        float direction = -Mathf.Sign(value);

        // Values up to 26 in size give a negative offset, which is clamped to 0 so nothing turns.
        // A value of -126 gives 100 × 0.08 = 8. That is capped at maxSpeed, then turned 0.8
        // degrees in the positive direction.
        float offset = Mathf.Abs(value) - 26;

        offset *= (RotationSpeedWhileAiming * 0.001f);

        var movement = new Vector3(Mathf.Clamp(offset, 0, maxSpeed) * direction, 0, 0);

        transform.Rotate((Vector3.up * (movement.x * rotationSpeedMult)), Space.World);

    }

    public void RotateCameraToHole(Vector3 playerPosition)
    {
        Vector3 holePosition = Vector3.zero;
        Vector3 targetPositionOnXZ = new Vector3(playerPosition.x, 0, playerPosition.z);

        Vector3 directionToHole = holePosition - targetPositionOnXZ;
        Quaternion targetRotation = Quaternion.LookRotation(directionToHole);

        // Each call moves deltaTime of the way toward facing the origin.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime);

    }

    public void ResetValues()
    {
        rotationAngle = 0f;
    }

    public void LookAtPositionInstant(Vector3 playerPosition, Vector3 position)
    {
        Vector3 playerPositicionOnXZ = new Vector3(playerPosition.x, 0, playerPosition.z);
        Vector3 directionToHole = position - playerPositicionOnXZ;
        Quaternion targetRotation = Quaternion.LookRotation(directionToHole);

        // A blend factor of 1 gives the target rotation, so the turn is instant. Any height
        // difference can tilt the result until FixedUpdate flattens it.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 1);
    }

    public void RotateCameraToShotDirection(Vector3 playerPosition)
    {
        if (!rotationOnInputEnabled)
        {
            return;
        }
        
        Vector3 holePosition = Vector3.zero;
        Vector3 playerPositionOnXZ = new Vector3(playerPosition.x, 0, playerPosition.z);

        // Record rotation of first shot
        if (!hasSetFirstShotRotation)
        {
            if (Vector3.Distance(playerPositionOnXZ, lasBallPosition) > 0.01f)
            {
                Vector3 firstDirection = playerPositionOnXZ - lasBallPosition;
                firstShotRotation = Quaternion.LookRotation(firstDirection);
                hasSetFirstShotRotation = true;
            }
        }

        // Rotate to first shot rotation
        if (hasSetFirstShotRotation)
        {
            // The transform then eases toward that direction at twice deltaTime per call.
            transform.rotation = Quaternion.Lerp(transform.rotation, firstShotRotation, Time.deltaTime * 2);
        }
    }
}
