using System;
using UnityEngine;

/// <summary>
/// Represents a record of a Generated/Not Generated level by GolfBot.
/// </summary>
[System.Serializable]
public class MonkeyRecord
{
	/// <summary>
	/// The name of this record.
	/// </summary>
	[SerializeField]
	string name;
	/// <summary>
	/// The identifier of this record.
	/// </summary>
	public int Id;
	/// <summary>
	/// The name of scene of the Hole were this record belongs.
	/// </summary>
	public string HoleSceneName;
	/// <summary>
	/// The spawn point identifier.
	/// </summary>
	public int SpawnPointId;
	/// <summary>
	/// The TESTING STATUS of this record.
	/// </summary>
	public MonkeyRecordStatus Status = MonkeyRecordStatus.NotTested;
	/// <summary>
	/// The path that represents GolfBot shooting sequence.
	/// </summary>
	public MonkeyPath     Path = new MonkeyPath();

	#region Methods
	/// <summary>
	/// Sets the name of this record.
	/// </summary>
	public void SetName()
	{
		// Example: Id 7, scene "H", spawn point 2, 4 shots, Tested gives
		// "Record007_H_SP02_004Shots\t☺\t[TESTED]". Any status other than Tested or NotTested is
		// labelled DISCARDED.
		name = "Record" + Id.ToString("000") + "_" + HoleSceneName + "_SP" + SpawnPointId.ToString("00") + "_" + Path.ShotsCount.ToString("000") + "Shots" + (Status == MonkeyRecordStatus.Tested ? "\t☺\t[TESTED]" : Status == MonkeyRecordStatus.NotTested ? "\t \t[NOT TESTED]" : "\t~\t[DISCARDED]");
	}

	/// <summary>
	/// Returns the text from the last SetName call. Status or id changes show up only after SetName
	/// runs again.
	/// </summary>
	public override string ToString()
	{
		return name;
	}
	#endregion

}
