// The project's namespace Holders: UIBoxItem imports it and uses nothing from it; declared here so the using resolves.
namespace Holders
{
}
