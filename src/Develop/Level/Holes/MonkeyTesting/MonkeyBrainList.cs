/*
 * Finds the first bot tuning asset whose Type matches a difficulty.
 */
using System;
using UnityEngine;

public class MonkeyBrainList : Database<MonkeyBrain>
{
	public MonkeyBrain GetBrainByDifficulty(golf.ownership_info.level_type type)
	{
		return resources.Find(x => x.Type == type);
	}
}
