using System;
using UnityEngine;

public class MonkeyDatabaseByHoleList : Database<MonkeyDatabaseByHole>
{
	/// <summary>
	/// Adds the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public void Add(MonkeyDatabaseByHole data)
	{
		resources.Add(data);
	}
	/// <summary>
	/// Clears all resources.
	/// </summary>
	public void Clear()
	{
		resources.Clear();
	}

	/// <summary>
	/// Unloads for a specific env (used for memory optimization, it was previously used).
	/// </summary>
	/// <param name="env">Env.</param>
	public void UnloadForEnv(string env)
	{
		Debug.Log("MonkeyDatabaseByHoleList::UnloadForEnv " + env);
		// Iterates backwards so RemoveAt does not shift entries not yet visited.
		for(int i = (resources.Count -1); i >= 0; i--)
		{
			var r = resources[i];
			Debug.Log("for " + i);
			// Null entries are dropped too. Names are lowercased but env is not, so env must be
			// lowercase to match.
			if(r == null || r.name.ToLower().Contains(env))
			{
				Debug.Log("MonkeyDatabaseByHoleList::UnloadForEnv index = " + i);
				resources.RemoveAt(i); 
			}
		}
	}
}
