/*
 * Base for configuration handlers; constructing one immediately runs the subclass's
 * OnConfigFileProcessed override.
 */
using UnityEngine;

public class ConfigHandler 
{
	public ConfigHandler()
	{
		OnConfigFileProcessed();
	}
	
	virtual public void OnConfigFileProcessed()
	{}
}
