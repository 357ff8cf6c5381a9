/// <summary>
/// Explicit, gapped values run from Background -5 up to Debug 500.
/// </summary>
public enum OffsetType
{
    Background=-5,
    ScrollablePage=0,
    Page=5,
    Flyer=10,
    Panel=80,
    Shared=100,
    Popup=130,
    Fader=300,
    Debug=500
}
