/*
 * Keeps one scene-wide registry of database assets and a player prefab. Static lookups search the
 * registered databases in list order and throw when none fits. Static calls need Awake to have set
 * the instance first.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class DatabaseHandler : MonoBehaviour
{
	[SerializeField]
	private GolfPlayer golfPlayerPrefab;

	[SerializeField]
	private List<ScriptableObject> databases;

	private static DatabaseHandler instance;

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, which leaves it with
	/// an empty list.
	/// </summary>
	private void Reset()
	{
		ResetInternal();
	}

	public void ResetInternal()
	{
		databases = new List<ScriptableObject>();
	}

	private void Awake()
	{
		if (instance != null)
		{
			// A second handler destroys its own object, so the first registry stays in place.
			Object.Destroy(base.gameObject);
		}
		else
		{
			instance = this;
		}
	}

	public static ReadOnlyCollection<T> GetAllResourcesOfType<T>() where T : Object
	{
		for (int i = 0; i < instance.databases.Count; i++)
		{
			IDatabase database = instance.databases[i] as IDatabase;
			if (database.HandlesTypeOf<T>())
			{
				return database.GetAllResourcesOfType<T>();
			}
		}
		throw new UnityException("Resources of type " + typeof(T).ToString() + " not found");
	}

	public static T GetDatabaseOfType<T>() where T : class, IDatabase
	{
		for (int i = 0; i < instance.databases.Count; i++)
		{
			T database;
			if ((database = instance.databases[i] as T) != null)
			{
				return database;
			}
		}
		throw new UnityException(typeof(T).ToString() + " not found");
	}

	public static GolfPlayer GetPlayerInstance()
	{
		// Each call creates a new player copy from the prefab.
		return Object.Instantiate(instance.golfPlayerPrefab);
	}
}
