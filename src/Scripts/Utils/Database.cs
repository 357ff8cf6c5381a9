/*
 * Generic base for ScriptableObject resource lists, exposing lookup by name and, through
 * IDatabase, lookup by type to DatabaseHandler. Load only logs a warning.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

public abstract class Database<T> : ScriptableObject, IDatabase where T : Object
{
	[SerializeField]
	protected List<T> resources;

	public void Load(string filters = "t:prefab", params string[] searchInFolders)
	{
		Debug.LogWarning("You must be in EDITOR MODE in order to load Resources in Databases");
	}

	bool IDatabase.HandlesTypeOf<K>()
	{
		// K matches when it equals T or derives from it.
		return typeof(K).IsSubclassOf(typeof(T)) || typeof(K) == typeof(T);
	}

	ReadOnlyCollection<K> IDatabase.GetAllResourcesOfType<K>()
	{
		for (int i = 0; i < resources.Count; i++)
		{
			if (resources[i] == null)
			{
				// Any empty slot throws before filtering, rather than being skipped.
				throw new UnityException("NullReference found in " + base.name);
			}
		}
		return new ReadOnlyCollection<K>(resources.OfType<K>().ToList());
	}

	public K Get<K>(string name) where K : Object
	{
		K match = null;
		for (int i = 0; i < resources.Count; i++)
		{
			// Names compare case-insensitively and the first match wins. A match of a type other
			// than K yields null and is logged as not found.
			if (!(resources[i] == null) && resources[i].name.ToLower() == name.ToLower())
			{
				match = resources[i] as K;
				break;
			}
		}
		if (match == null)
		{
			Debug.LogError("Database resource not found ---> " + name);
			return null;
		}
		return match;
	}

	public void CheckAllResources()
	{
		for (int i = 0; i < resources.Count; i++)
		{
			if (resources[i] == null)
			{
				throw new UnityException("NullReference found in " + base.name + " at position " + i);
			}
		}
	}
}
