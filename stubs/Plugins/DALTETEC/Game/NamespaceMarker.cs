// Stand-in for DALTETEC.Game: imported by UIUserProfilePopup and UIShopBoxItem, which use nothing from it; this only makes the namespace exist.
namespace DALTETEC.Game
{
    internal static class NamespaceMarker
    {
    }
}
