using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

[System.Serializable]
public class MonkeyDatabase : ScriptableObject
{
	public golf.ownership_info.level_type Type;

	[SerializeField]
	List<MonkeyRecord> records = new List<MonkeyRecord>();
	/// <summary>
	/// Rebuilt only by SetupRecords; it is stale after AddRecord or ClearRecords until SetupRecords
	/// runs again.
	/// </summary>
	Dictionary<int, List<MonkeyRecord>> recordsMapListBySpawnPointID = new Dictionary<int, List<MonkeyRecord>>();

	/// <summary>
	/// Gets the number of records present in this database.
	/// </summary>
	/// <value>The records count.</value>
	public int RecordsCount { get { return records.Count; } }
	/// <summary>
	/// Gets the number of not tested records in this database.
	/// </summary>
	/// <value>The records count.</value>
	public int NotTestedRecordsCount { get { return records.Where(x => x.Status == MonkeyRecordStatus.NotTested).Count(); } }

	/// <summary>
	/// Adds a record to this database.
	/// </summary>
	/// <param name="record">Record.</param>
	public void AddRecord(MonkeyRecord record)
	{
		records.Add(record);
		// Keeps records ordered by shot count. Ids and names are not refreshed here, so call
		// SetupRecords before relying on Id or the spawn point map.
		records.Sort((x1, x2) => x1.Path.ShotsCount.CompareTo(x2.Path.ShotsCount));
	}

	/// <summary>
	/// Removes the record from this database.
	/// </summary>
	/// <param name="record">Record.</param>
	public void RemoveRecord(MonkeyRecord record)
	{
		records.Remove(record); SetupRecords();
	}

	/// <summary>
	/// Gets the a random record by spawnpoint identifier from the stored records.
	/// </summary>
	/// <returns>The random record by spawn point identifier.</returns>
	/// <param name="spawnPointId">Spawn point identifier.</param>
	public MonkeyRecord GetRandomRecordBySpawnPointId(int spawnPointId)
	{
		// Stored SpawnPointId is one higher than the argument, so argument 0 matches records with
		// SpawnPointId 1.
		var recs = records.Where(x => x.SpawnPointId == (spawnPointId + 1));
		if(recs != null && recs.Count() > 0)
			return GameUtils.Random(recs);
		return null;
	}
	/// <summary>
	/// Gets a totally random record from the stored records.
	/// </summary>
	/// <returns>The random record.</returns>
	public MonkeyRecord GetRandomRecord()
	{
		return GameUtils.Random(records);
	}

	/// <summary>
	/// Gets the record by index from the stored records.
	/// </summary>
	/// <returns>The record by index.</returns>
	/// <param name="index">Index.</param>
	public MonkeyRecord GetRecordByIndex(int index)
	{
		// Only indexes past the end are logged and return null.
		if(index < records.Count)
			return records.ElementAt(index);
		
		Debug.LogError("MonkeyDB :: GetRecordByIndex => Indexoutofrange " + index);
		return null;
	}

	/// <summary>
	/// Clears all records.
	/// </summary>
	public void ClearRecords()
	{
		records.Clear();
	}
	/// <summary>
	/// Clears the records above a specific path's shots count.
	/// </summary>
	/// <param name="count">Count.</param>
	public void ClearAboveShotsCount(int count)
	{
		records.RemoveAll(x => x.Path.ShotsCount > count);
		SetupRecords();
	}
	/// <summary>
	/// Clears the records below a specific path's shots count.
	/// </summary>
	/// <param name="count">Count.</param>
	public void ClearBelowShotsCount(int count)
	{
		records.RemoveAll(x => x.Path.ShotsCount < count);
		SetupRecords();
	}
	/// <summary>
	/// Removes records of a specific spawnpoint identifier.
	/// </summary>
	/// <param name="spawnPointId">Spawn point identifier.</param>
	public void FilterBySpawnPointId(int spawnPointId)
	{
		// Compares the raw id with no +1 offset, unlike the random lookups, and keeps only the
		// matching spawn point.
		records.RemoveAll(x => !(x.SpawnPointId == spawnPointId));
		SetupRecords();
	}
	/// <summary>
	/// Removes the records of a specific status
	/// </summary>
	/// <param name="status">Status.</param>
	public void RemoveByStatus(MonkeyRecordStatus status)
	{
		records.RemoveAll(x => x.Status == status);
		SetupRecords();
	}
	/// <summary>
	/// Changes the status of all records.
	/// </summary>
	/// <param name="fromStatus">Status of the records to change.</param>
	/// <param name="toStatus">Their new status.</param>
	public void ChangeStatus(MonkeyRecordStatus fromStatus, MonkeyRecordStatus toStatus)
	{
		records.Where(x => x.Status == fromStatus).ToList()
			.ForEach(x => x.Status = toStatus);
		SetupRecords();
	}
	/// <summary>
	/// Renames the scene of all records.
	/// </summary>
	/// <param name="renameSceneField">Rename scene field.</param>
	public void RenameScene(string renameSceneField)
	{
		records.ForEach(x => x.HoleSceneName = renameSceneField);
		SetupRecords();
	}

	/// <summary>
	/// Setups the records so they are ready for use.
	/// </summary>
	public void SetupRecords()
	{
		// Id becomes the record's position in the current order, so any reorder or removal must be
		// followed by this call.
		int recordsCount = records.Count;
		recordsMapListBySpawnPointID.Clear();

		for(int i = 0; i < recordsCount; i++)
		{
			MonkeyRecord record = records[i]; record.Id = i; record.SetName();
			// Records that share a spawn point id are grouped into one list.
			if(!recordsMapListBySpawnPointID.ContainsKey(record.SpawnPointId))
			{
				var newList = new List<MonkeyRecord>();
				recordsMapListBySpawnPointID.Add(record.SpawnPointId, newList);
			}
			recordsMapListBySpawnPointID[record.SpawnPointId].Add(records[i]);
		}
	}

	/// <summary>
	/// Saves this.
	/// Not Used
	/// </summary>
	public void Save()
	{
		
	}

	/// <summary>
	/// Gets a random record by spawnpoint identifier and par calibration chance.
	/// </summary>
	/// <returns>The random record.</returns>
	/// <param name="spawnPointId">Spawn point identifier.</param>
	/// <param name="par">Par.</param>
	/// <param name="calibrations">Calibrations.</param>
	public MonkeyRecord GetRandomRecord(int spawnPointId, int par, MonkeyBrain.Calibration[] calibrations)
	{
		// Same one-based spawn point offset as GetRandomRecordBySpawnPointId.
		var recs = records.Where(x => x.SpawnPointId == (spawnPointId + 1));
		IEnumerable<MonkeyRecord> randomPick = null;
		if(recs != null && recs.Count() > 0)
		{
			// Caps the retries at 50, so a calibration table that never matches cannot loop
			// forever.
			var canMoveOn = false; var breaker = 50; 
			do
			{
				// Cumulative pick. With rates 0.5, 0.3, 0.2 and r = 0.65, the running sum passes r
				// at the second entry. Its DistanceFromPar is used, so with par 4 and offset 1
				// only 5-shot records qualify. If the rates sum below r, this attempt picks
				// nothing.
				var r = UnityEngine.Random.value; r = Mathf.Clamp(r, 0, 0.99f);
				float calibrVal = 0;

				for(int i = 0; i < calibrations.Length; i++)
				{
					var calibr = calibrations[i];
					calibrVal += calibr.Rate;
					if(r < calibrVal)
					{
						randomPick = recs.Where(x => x.Path.ShotsCount == (par + calibr.DistanceFromPar));
						if(randomPick != null && randomPick.Count() > 0) { canMoveOn = true; }
						break;
					}
				}
				breaker--;
			} while(!canMoveOn && breaker > 0);

			if(randomPick != null && randomPick.Count() > 0) { return GameUtils.Random(randomPick); }
			else return GameUtils.Random(recs);
		}
		return null;
	}
}
