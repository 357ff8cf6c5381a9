/*
 * Snapshot of an obstacle's animation cursor and direction. Id starts at -1, and the second
 * constructor copies all three fields.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MonkeyMovingObstacleData
{
	public int Id = -1;
	public float AnimationCursor;
	public bool Direction;

	public MonkeyMovingObstacleData() { }
	public MonkeyMovingObstacleData(MonkeyMovingObstacleData data)
	{
		Id = data.Id;
		AnimationCursor = data.AnimationCursor;
		Direction = data.Direction;
	}
}
