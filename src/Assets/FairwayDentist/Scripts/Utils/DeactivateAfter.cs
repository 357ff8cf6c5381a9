using UnityEngine;

/// <summary>
/// Deactivates the game object after some seconds. Its "Init" function must be called to start the deactivation clock.
/// </summary>
public class DeactivateAfter : MonoBehaviour 
{
	private float startTime = -1f;
	private float deactivateTime = -1f;

	public void Init(float time)
	{
		startTime = Time.time;
		deactivateTime = time;
	}

	private void Update()
	{
		// -1 means "not started or already fired", so nothing happens before Init and deactivation
		// fires once per Init.
		if(deactivateTime <= -1)
			return;

		// Uses scaled Time.time, so a lowered timeScale delays deactivation.
		if(Time.time - startTime > deactivateTime)
		{
			deactivateTime = -1;
			this.gameObject.SetActive(false);
		}
	}
}
