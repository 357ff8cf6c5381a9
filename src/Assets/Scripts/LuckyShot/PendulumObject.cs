using UnityEngine;

/// <summary>A hole's swinging obstacle: it swings to and fro about its pivot (its own position) around its local Z axis.</summary>
public class PendulumObject : MonoBehaviour
{
    [SerializeField]
    private float amplitude = 45f;

    [SerializeField]
    private float period = 3f;

    private Quaternion restRotation;

    private void Awake()
    {
        restRotation = transform.localRotation;
    }

    private void Update()
    {
        float angle = amplitude * Mathf.Sin(2f * Mathf.PI * Time.time / period);
        transform.localRotation = restRotation * Quaternion.Euler(0f, 0f, angle);
    }
}
