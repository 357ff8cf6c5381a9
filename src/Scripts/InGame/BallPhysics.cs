/*
 * Turns the ball's transform using its own angular velocity, not the rigidbody's, integrating it
 * every fixed step while rotation is enabled. ResolveCollision sets that spin from a velocity and
 * a contact normal, and FixedUpdate applies and damps it.
 */
using UnityEngine;

public class BallPhysics : MonoBehaviour
{
    /// <summary>
    /// Spin vector applied to the transform. Above a magnitude of 10 it is damped on each step.
    /// </summary>
    public Vector3 AngularVelocity;

    private Rigidbody ballRigidbody;

    public float MaxAngular = 1.0f;
    [SerializeField]
    private bool enableBallRotation = true;
   

    void Start()
    {
        ballRigidbody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if(enableBallRotation)
        {
            IntegrateAngularVelocity(Time.deltaTime);
        }
    }

    /// <summary>
    /// Scales the velocity by 0.5^dt, then spins about the axis perpendicular to both the motion
    /// and the normal. Example: velocity (0,0,4) on flat ground with dt 0.02 gives about
    /// (3.95,0,0), and multiplied by 2.5 that is about 9.9 around x.
    /// </summary>
    public void ResolveCollision(Vector3 velocity, Vector3 normal, float dragCoeff = 1f)
    {
        float coefOfRestitution = 0.5f;
        Vector3 fixedVelocity = Mathf.Pow(1 - coefOfRestitution, Time.deltaTime) * velocity;
        AngularVelocity = Vector3.Cross(fixedVelocity, -normal) * 2.5f * dragCoeff;
        // angular vel x = vert vel
        // angular vel y = rot vel
        // angular vel z = hor vel
    }

    Vector3 ClampVector3(Vector3 vec, float max)
    {
        float x = Mathf.Clamp(vec.x, 0, max);
        float y = Mathf.Clamp(vec.y, 0, max);
        float z = Mathf.Clamp(vec.z, 0, max);

        return new Vector3(x, y, z);
    }
    
    /// <summary>
    /// Forms the quaternion product of the spin, as a pure quaternion, and the current rotation. It
    /// adds this times timestep, renormalizes, and writes the result back.
    /// </summary>
    void IntegrateAngularVelocity(float timestep)
    {
        Quaternion initialRotation = transform.rotation;
        Vector3 angVel = AngularVelocity;

        Vector4 angularVelQuat = new Vector4(angVel.x * initialRotation.w + angVel.y * initialRotation.z - angVel.z * initialRotation.y,
            -angVel.x * initialRotation.z + angVel.y * initialRotation.w + angVel.z * initialRotation.x,
            angVel.x * initialRotation.y - angVel.y * initialRotation.x + angVel.z * initialRotation.w,
            -angVel.x * initialRotation.x - angVel.y * initialRotation.y - angVel.z * initialRotation.z);

        Vector4 UpdatedRotation = new Vector4(initialRotation.x, initialRotation.y, initialRotation.z, initialRotation.w);

        UpdatedRotation.x += angularVelQuat.x * timestep;
        UpdatedRotation.y += angularVelQuat.y * timestep;
        UpdatedRotation.z += angularVelQuat.z * timestep;
        UpdatedRotation.w += angularVelQuat.w * timestep;

        float mag = Vector4.Dot(UpdatedRotation, UpdatedRotation);

        // Near-zero length is skipped to avoid dividing by zero.
        if (mag > Mathf.Epsilon)
        {
            UpdatedRotation = UpdatedRotation * (1.0f / Mathf.Sqrt(mag));

            transform.rotation = new Quaternion(UpdatedRotation.x, UpdatedRotation.y, UpdatedRotation.z, UpdatedRotation.w);
        }

        // Above 20 the spin loses 10% per step, and above 10 it loses 2%. At 10 or less it
        // persists until the next ResolveCollision.
        if (AngularVelocity.magnitude > 20)
        {
            AngularVelocity *= 0.9f;
        }
        else if (AngularVelocity.magnitude > 10)
        {
            AngularVelocity *= 0.98f;
        }
    }
}
