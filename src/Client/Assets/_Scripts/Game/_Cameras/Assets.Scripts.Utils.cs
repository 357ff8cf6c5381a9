// The project's namespace Assets.Scripts.Utils: CameraRotator imports it and uses nothing from it; declared here so the using resolves.
namespace Assets.Scripts.Utils
{
}
