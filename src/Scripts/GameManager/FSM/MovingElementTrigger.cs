using System.Collections.Generic;
using UnityEngine;

/// <summary>The area in front of moving obstacles: a ball inside it keeps rolling, and bots read the obstacles' timing from it.</summary>
public class MovingElementTrigger : MonoBehaviour
{
	public int Id;
	public float ObstaclesThreshold = 0.05f;
	public List<Transform> focusWayPoints;

	[SerializeField] private List<Animation> movingElements;

	public MonkeyMovingObstacleData[] GetMovingCubeDataArray()
	{
		var data = new MonkeyMovingObstacleData[movingElements.Count];
		for (int i = 0; i < movingElements.Count; i++)
		{
			Animation element = movingElements[i];
			AnimationState state = element[element.clip.name];
			data[i] = new MonkeyMovingObstacleData
			{
				Id = i,
				AnimationCursor = Mathf.Repeat(state.normalizedTime, 1f),
				Direction = Mathf.FloorToInt(state.normalizedTime) % 2 == 0
			};
		}
		return data;
	}

	private void OnTriggerEnter(Collider other)
	{
		GolfPlayer player = other.GetComponentInParent<GolfPlayer>();
		if (player != null)
		{
			player.SetIsInMovingObjArea(true);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		GolfPlayer player = other.GetComponentInParent<GolfPlayer>();
		if (player != null)
		{
			player.SetIsInMovingObjArea(false);
		}
	}
}
