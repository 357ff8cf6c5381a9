// The project's namespace SpriteCaching: UIUserDataHeader imports it and uses nothing from it (SpriteCacheManager is global); declared here so the using resolves.
namespace SpriteCaching
{
}
