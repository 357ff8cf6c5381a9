using System;

/// <summary>Where the moving obstacles of a hole's moving element trigger were when a bot shot.</summary>
[Serializable]
public class MovingElementTriggerData
{
	public int TriggerId;
	public MonkeyMovingObstacleData[] MovingObstacleDataArray;
}
