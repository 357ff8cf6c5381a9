// The project's namespace GolfUI: NotificationsManager imports it and uses nothing from it (UISharedObject is global); declared here so the using resolves.
namespace GolfUI
{
}
