// Stand-in for MovementEffects: imported by FriendsChallenges, which uses nothing from it; this only makes the namespace exist.
namespace MovementEffects
{
    internal static class NamespaceMarker
    {
    }
}
