// Stand-in for Dalvitix_SimplePopups: imported by GolfLocalNotifications, which uses nothing from it; this only makes the namespace exist.
namespace Dalvitix_SimplePopups
{
    internal static class NamespaceMarker
    {
    }
}
