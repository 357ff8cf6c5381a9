/// <summary>
/// Sand trail effect that adds nothing to the base; it is pooled by type.
/// </summary>
public class VFXSandTrail : VFX
{
}
