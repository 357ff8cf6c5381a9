/// <summary>
/// Sends itself back to the pool, inactive and stopped, once its particles stop.
/// </summary>
public class VFXSandImpact : VFX
{
    private void Update()
    {
        if (!IsAlive)
        {
            Pool<VFXSandImpact>.RecycleInstance(this, x =>
            {
                x.gameObject.SetActive(false);
                Stop();
            });
        }
    }
}
