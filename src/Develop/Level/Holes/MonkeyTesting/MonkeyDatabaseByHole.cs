using System;
using UnityEngine;

public class MonkeyDatabaseByHole : Database<MonkeyDatabase>
{
	/// <summary>
	/// Gets the database by difficulty.
	/// </summary>
	/// <returns>The database by difficulty.</returns>
	/// <param name="type">Type.</param>
	public MonkeyDatabase GetDatabaseByDifficulty(golf.ownership_info.level_type type)
	{
		// Null entries are skipped. If several databases share a difficulty, the first one wins.
		return resources.Find(x => x != null && x.Type == type);
	}
}
