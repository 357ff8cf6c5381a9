/// <summary>
/// Six predefined build sets, implicitly numbered from NONE 0 to TEST_CONFIG 5.
/// </summary>
public enum BuildConfigurationPredefinedSet
{
	NONE,
	EDITOR,
	DEVELOPMENT,
	TEST_BUNDLES,
	LIVE,
	TEST_CONFIG
}
