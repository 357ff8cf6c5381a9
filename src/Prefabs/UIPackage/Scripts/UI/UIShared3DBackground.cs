/// <summary>
/// The background behind the 3D scenes of the menus (the open-box page); SkipAnimation as the shared background's.
/// </summary>
public class UIShared3DBackground : UISharedBackground
{
}
