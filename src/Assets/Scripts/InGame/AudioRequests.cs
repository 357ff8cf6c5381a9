// The project's namespace AudioRequests: BallCollision imports it and uses nothing from it (AudioRequestsManager is global); declared here so the using resolves.
namespace AudioRequests
{
}
