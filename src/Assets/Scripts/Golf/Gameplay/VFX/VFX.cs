/*
 * Base for particle effects: it wraps one ParticleSystem for play, stop and alive checks. It
 * scales from the scale stored in Awake, so repeated SetScaleByCoeff calls don't compound.
 */
using UnityEngine;

public abstract class VFX : MonoBehaviour
{
    [SerializeField] private ParticleSystem particleSystem;
    private Vector3 originalScale;
    
    private void Reset()
    {
        particleSystem = GetComponent<ParticleSystem>();
    }
    
    private void Awake()
    {
        originalScale = transform.localScale;
    }

    public bool IsAlive => particleSystem.IsAlive();

    public void Play()
    {
        particleSystem.Play();
    }
    
    public void Stop()
    {
        particleSystem.Stop();
    }

    public void SetScaleByCoeff(float scaleCoeff)
    {
        transform.localScale = originalScale * scaleCoeff;
    }
}
