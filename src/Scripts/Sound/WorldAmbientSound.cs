using UnityEngine;

public class WorldAmbientSound : MonoBehaviour 
{
	protected AudioSource myAudioSource;
	protected Transform myListener;
	protected float maxDistance;
	protected float nextUpdateTime = -1f;

	// Use this for initialization
	void Start () 
	{
		myAudioSource = gameObject.GetComponent<AudioSource>();
		// Needs an object tagged MainCamera to exist at Start. Otherwise this throws
		// NullReferenceException.
		myListener    = GameObject.FindGameObjectWithTag("MainCamera").transform;
		// The audible radius is read once here, so later changes to the source's maxDistance are
		// not seen.
		maxDistance   = myAudioSource.maxDistance;
		nextUpdateTime = Time.time; // Ensure an update immediately
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Muting is checked every frame, even though play and stop are throttled below.
		myAudioSource.mute = !GameAudioManager.Instance.SoundsEnabled || (Time.timeScale <= 0);
		
		// Only update the sound occasionally - so we don't update in all the sounds in the same frame
		// This keeps away any freeze frame spikes
		float now = Time.time;
		// Random.Range(0,4) returns an integer from 0 to 3, so updates are spaced 0.1 to 0.148 s
		// apart.
		if (now > nextUpdateTime)
		{
			// At least 100ms before the next update - but then jiggled by at least 16ms
			// i.e. think of it as an assembly line with the audiosources on it
			nextUpdateTime = now + 0.1f + Random.Range(0,4) * 0.016f;
			
			// Is it outside the audible radius
			float distSq = (myListener.position - transform.position).sqrMagnitude;
			// Comparing squared distances avoids a square root.
			if (distSq <= maxDistance*maxDistance)
			{
				// Inside the radius
				
				// Is it already playing - if not then start it
				if (!myAudioSource.isPlaying)
				{
					myAudioSource.Play();
				}
			}
			else
			{
				// Outside the radius
				
				// Is it playing - if so then stop it
				if (myAudioSource.isPlaying)
				{
					myAudioSource.Stop();
				}
			}
		}
	}
}
