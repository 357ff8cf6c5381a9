using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Represents a GolfBot shot sequence. Used in <see cref="MonkeyRecord"/>
/// </summary>
[System.Serializable]
public class MonkeyPath
{
	[SerializeField]
	List<MonkeyShot> shots = new List<MonkeyShot>();

	/// <summary>
	/// Gets the number of <see cref="MonkeyShot"/> that define the path.
	/// </summary>
	/// <value>The shots count.</value>
	public int ShotsCount { get { return shots.Count; }}
	/// <summary>
	/// Gets the original shots count; the one before optimization is performed (See Initalization methods)
	/// </summary>
	/// <value>The original shots count.</value>
	public int OriginalShotsCount { get; private set; }

	/// <summary>
	/// Initializes this path.
	/// </summary>
	public void Init()
	{
		OriginalShotsCount = shots.Count;
	}

	/// <summary>
	/// Adds a specified shot to this path.
	/// </summary>
	/// <param name="shot">Shot.</param>
	public void AddShot(MonkeyShot shot)
	{
		shots.Add(shot);
	}

	/// <summary>
	/// Gets the specified shot by its index.
	/// </summary>
	/// <returns>The shot by index.</returns>
	/// <param name="index">Index.</param>
	public MonkeyShot GetShotByIndex(int index)
	{
		// An index past the end returns null. A negative index reaches the list indexer and
		// throws.
		if(index >= ShotsCount)
			return null;
		return shots[index];
	}
}
