using System;
using UnityEngine;

/// <summary>
/// Represents a single Bot shot data
/// </summary>
[System.Serializable]
public class MonkeyShot
{
	public Vector3 Position;
	public Vector3 Direction;
	public float Force;
	public MovingElementTriggerData MovingElementTriggerData;
}
