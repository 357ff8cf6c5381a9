using UnityEngine;

/// <summary>
/// Prevents the GameObject from destroying when changing scenes
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour 
{
	private void Awake()
	{
		// Unity keeps only root objects across loads, and this applies to the whole GameObject.
		DontDestroyOnLoad(this.gameObject);
	}
}
