/*
 * Plays named audio clips through a fixed pool of AudioSources, one looping music source and
 * per-object 3D sources, and stores the sound and music on/off flags in PlayerPrefs. Initialize
 * builds the pool and reads the flags. Start then builds the name-to-clip map from the generic and
 * scene clip lists, and every lookup by name depends on that map. Each play call takes the first
 * idle pool source, so a request is dropped when all sources are busy. Update runs music fades,
 * delayed music and per-frame sound fades, and pause/resume mutes everything while saving the
 * music position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Both lists are mapped by clip name in Start, so names must be unique across the two lists:
	/// Dictionary.Add throws on a duplicate key.
	/// </summary>
	public List<AudioClip> GenericAudioClips = new List<AudioClip> ();
	public List<AudioClip> SceneAudioClips = new List<AudioClip> ();
	public string GENERIC_SOUNDS_PATH;
	public string SCENE_SOUNDS_PATH;

	/// <summary>
	/// Pool size. Initialize refuses to run when this is zero or less, and then neither the pool
	/// nor the music source is created.
	/// </summary>
	public int AUDIO_SOURCES;
	public bool SoundsEnabled;
	public bool MusicsEnabled;

	AudioSource[] m_aSources;
	/// <summary>
	/// Maps a bare clip name, with no path, to its clip. It is built in Start with ordinal
	/// comparison.
	/// </summary>
	Dictionary<string, AudioClip> m_kSoundsHash;
	/// <summary>
	/// Sources that Play3DSound added to each transform, with one source reused per clip.
	/// </summary>
	Dictionary<Transform, List<AudioSource>> m_k3DSoundsHash;
	AudioSource m_pMusic;
	AudioClip m_pNextMusicClip;

	/// <summary>
	/// Pool sources used for looping ambients. An entry can be null when the pool was full or
	/// sounds were off.
	/// </summary>
	Stack<AudioSource> m_aAmbients;
	/// <summary>
	/// Sources whose volume Update lowers every frame until it reaches zero.
	/// </summary>
	List<AudioSource> m_kFadingSoundsList;
	/// <summary>
	/// Scene AudioSources that already had a clip when Initialize ran. DisableSounds and
	/// EnableSounds mute and unmute them.
	/// </summary>
	List<AudioSource> m_k3DSoundsList = null;
	bool m_bFadeMusic;
	bool m_bFadeInMusic;
	float m_fFadeStartTime;
	float m_fFadeInStartTime;
	/// <summary>
	/// Fade length in seconds, shared by the fade-out and the fade-in.
	/// </summary>
	float m_fFadeEndTime;
	float m_fFadeStartVolume;
	float m_fFadeEndVolume;

	float m_fNextMusicStartTime;
	float m_fNextMusicDelay;
	float m_fDelayedMusicVol = 1f;
	string m_strLastMusic = string.Empty;
	/// <summary>
	/// Music position saved by PauseSources and restored by ResumeSources.
	/// </summary>
	float m_fLastMusicOffset;

	bool m_bSourcesPaused;
	bool m_bMusicDelayed;
	bool m_bMusicWasPlaying;

	public virtual void Initialize () {
		if (AUDIO_SOURCES <= 0) {
			Debug.LogError ("[ ERROR ] : AudioManager::Initialize -> please specify pool size in the inspector!");
			return;
		}
		if (GenericAudioClips == null) {
			Debug.LogError ("[ ERROR ] : AudioManager::Initialize -> GenericAudioClips are empty!");
			return;
		}
		if (SceneAudioClips == null) {
			Debug.LogError ("[ ERROR ] : AudioManager::Initialize -> SceneAudioClips are empty!");
			return;
		}
		// When no preference is stored, sound defaults to on and music to off.
		SoundsEnabled = PlayerPrefs.GetInt ("SoundsEnabled", 1) > 0;
		MusicsEnabled = PlayerPrefs.GetInt ("MusicsEnabled", 0) > 0;

		m_k3DSoundsList = new List<AudioSource> ();
		// This runs before the pool sources are added, so it gathers only sources already in the
		// scene.
		AudioSource[] all3DSounds = FindObjectsOfType<AudioSource> ();
		for (int i = 0; i < all3DSounds.Length; ++i) {
			if (all3DSounds[i].clip != null) {
				m_k3DSoundsList.Add(all3DSounds[i]);
			}
		}

		m_aAmbients = new Stack<AudioSource> ();
		m_kFadingSoundsList = new List<AudioSource> ();
		m_aSources = new AudioSource[AUDIO_SOURCES];
		for (int i = 0; i < AUDIO_SOURCES; ++i) {
			m_aSources [i] = gameObject.AddComponent<AudioSource> ();
			m_aSources [i].playOnAwake = false;
			m_aSources [i].loop = false;
		}
		m_pMusic = gameObject.AddComponent<AudioSource> ();
		m_pMusic.playOnAwake = false;
		// The music source loops, so a track repeats until it is stopped or faded out.
		m_pMusic.loop = true;

		AudioListener.volume = 1f;
	}

	public void ReadMusicEnabled(int defaultValue) {
		// Lets the caller choose the default used when no music preference is saved.
		MusicsEnabled = PlayerPrefs.GetInt("MusicsEnabled", defaultValue) > 0;
	}

	void Start ()
	{
		// The map is created here rather than in Initialize, so name lookups made before Start
		// find no map.
		m_kSoundsHash = new Dictionary<string, AudioClip> (StringComparer.Ordinal);
		m_k3DSoundsHash = new Dictionary<Transform, List<AudioSource>> ();

		for (int i = 0; i < GenericAudioClips.Count; ++i) {
			AudioClip pClip = GenericAudioClips [i];
			if (pClip != null) {
				m_kSoundsHash.Add (pClip.name, pClip);
			} else {
				Debug.LogError ("Sound missing in GenericAudioClips!");
			}
		}

		for (int i = 0; i < SceneAudioClips.Count; ++i) {
			AudioClip pClip = SceneAudioClips [i];
			if (pClip != null) {
				m_kSoundsHash.Add (pClip.name, pClip);
			} else {
				Debug.LogError("Sound missing in SceneAudioClips!");
			}
		}
	}

	/// <summary>
	/// Unmaps the current scene clips, then maps the new ones. Null entries stay in SceneAudioClips
	/// but are not mapped. A new clip whose name is already mapped, such as a generic clip's name,
	/// makes Add throw. The name map built in Start must already exist.
	/// </summary>
	public void ReplaceSceneClips (AudioClip[] aNewClips) {
		for (int i = 0; i < SceneAudioClips.Count; ++i) {
			AudioClip pClip = SceneAudioClips [i];
			if (pClip != null) {
				m_kSoundsHash.Remove (pClip.name);
			}
		}
		SceneAudioClips.Clear ();

		for (int i = 0; i < aNewClips.Length; ++i) {
			SceneAudioClips.Add(aNewClips[i]);
			if (aNewClips[i] != null) {
				m_kSoundsHash.Add (aNewClips [i].name, aNewClips [i]);
			}
		}
	}

	public virtual void PlayMusic (string strMusicName, float fVolume) {
		PlayMusicInternal (strMusicName, 0f, fVolume);
	}

	public virtual void PlayMusic (string strMusicName, float fVolume, float startOffset) {
		PlayMusicInternal (strMusicName, 0f, fVolume, startOffset);
	}

	/// <summary>
	/// Nothing plays here. Update swaps in the clip once the delay has passed, and only while music
	/// is enabled: a delay of 3 requested at time 10 plays on the first frame at or after 13. The
	/// last-music name is not updated.
	/// </summary>
	public virtual void PlayMusicDelayed (string strMusicName, float fDelay, float fVolume) {
		m_fNextMusicStartTime = Time.time;
		m_fNextMusicDelay = fDelay;
		m_fDelayedMusicVol = fVolume;
		m_pNextMusicClip = GetSoundClip (strMusicName);
		m_bMusicDelayed = true;
	}

	/// <summary>
	/// Always records the name and sets the clip, offset and volume, but plays only when music is
	/// enabled; otherwise EnableMusics later plays the stored clip. With no delay, Play is called
	/// only if the source is idle.
	/// </summary>
	void PlayMusicInternal (string strMusicName, float fDelay, float fVolume, float fStartOffset = 0f) {
		m_strLastMusic = strMusicName;
		m_pMusic.clip = GetSoundClip (strMusicName);
		m_pMusic.time = fStartOffset;
		m_pMusic.volume = fVolume;
		if (MusicsEnabled) {
			if (fDelay > 0f) {
				m_pMusic.Stop ();
				m_pMusic.PlayDelayed (fDelay);
			} else if (!m_pMusic.isPlaying) {
				m_pMusic.Play ();
			}
		}
	}

	protected string GetLastMusic() {
		return m_strLastMusic;
	}

	public virtual void SetMusicVolume (float fVolume) {
		m_pMusic.volume = fVolume;
	}

	public virtual float GetMusicVolume () {
		return m_pMusic.volume;
	}

	/// <summary>
	/// Clearing the last-music name lets PlayOffgameMusic start the same track again.
	/// </summary>
	public virtual void StopMusic () {
		if (m_pMusic != null) {
			m_bFadeMusic = false;
			m_bFadeInMusic = false;
			m_bMusicDelayed = false;
			m_pMusic.Stop ();
			m_strLastMusic = string.Empty;
		}
	}

	/// <summary>
	/// The argument is used as a duration: Update sets the volume to start volume × (1 −
	/// elapsed/duration). Starting at 0.8 over 2 s, the volume is 0.4 after 1 s, and at 2 s the
	/// track is stopped and rewound.
	/// </summary>
	public virtual void FadeOutMusic (float fFadeEndTime) {
		if (m_pMusic != null) {
			m_bFadeMusic = true;
			m_fFadeEndTime = fFadeEndTime;
			m_fFadeStartTime = Time.time;
			m_fFadeStartVolume = m_pMusic.volume;
		}
	}

	/// <summary>
	/// Starts the track at volume 0, and Update raises the volume to elapsed/duration until it
	/// reaches fEndVolume. With duration 4 and end volume 0.5, the fade ends after 2 s at 0.5. With
	/// music off, the volume is set straight to the end value.
	/// </summary>
	public virtual void FadeInMusic (string strMusicName, float fDuration, float fEndVolume = 1f, float fOffset = 0f, float fDelay = 0f) {
		PlayMusicInternal(strMusicName, fDelay, 0f, fOffset);

		if (m_pMusic != null) {
			m_bFadeMusic = false;
			m_bFadeInMusic = true;
			m_fFadeEndTime = fDuration;
			m_fFadeInStartTime = Time.time;
			m_fFadeEndVolume = fEndVolume;
			if (!MusicsEnabled) {
				m_pMusic.volume = fEndVolume;
			} else {
				m_pMusic.volume = 0f;
			}
		}
	}

	/// <summary>
	/// Skips a name already in the ambient stack. Otherwise it plays the clip looping from the pool
	/// and pushes the source, which is null when no source was free or sounds are off.
	/// </summary>
	public virtual void PlayAmbientSound (string strAmbientName, float fVolume) {
		if (IsPlayingAmbient(strAmbientName)) {
			return;
		}
		AudioSource source = PlaySoundInternal(strAmbientName, fVolume, true, false, 0f);
		m_aAmbients.Push (source);
	}

	private bool IsPlayingAmbient(string strAmbientName) {
		if (m_aAmbients == null) {
			return false;
		}
		foreach (AudioSource s in m_aAmbients) {
			// Compares bare clip names, so a name given with a path never matches.
			if (s != null && s.clip != null && (s.clip.name == strAmbientName)) {
				return true;
			} 
		}
		return false;
	}

	public virtual bool IsFadingOutMusic() {
		return m_bFadeMusic;
	}

	public virtual bool IsFadingInMusic() {
		return m_bFadeInMusic;
	}

	public virtual void StopAmbientSounds () {
		if (m_aAmbients == null) {
			return;
		}

		int count = m_aAmbients.Count;
		if (count <= 0) {
			return;
		}

		// Pops every entry, so the stack is empty afterwards, even for entries that were skipped.
		for (int i = 0; i < count; ++i) {
			AudioSource source = m_aAmbients.Pop ();
			if (source == null || source.clip == null) {
				continue;
			}
			source.Stop ();
		}
	}

	public virtual void Play3DSound (AudioSource pSource) {
		if (!SoundsEnabled) {
			return;
		}
		pSource.Play ();
	}

	public virtual AudioSource Play3DSound (AudioSource pSource, AudioClip pClip) {
		if (!SoundsEnabled) {
			return null;
		}
		pSource.clip = pClip;
		pSource.Play ();
		return pSource;
	}

	/// <summary>
	/// Keeps one AudioSource per clip on each transform and adds a new component the first time
	/// that clip plays there. Pitch is 1 plus a random value in [−range, range], so a range of 0.1
	/// gives 0.9 to 1.1. GetAudioClip throws for an unknown name.
	/// </summary>
	public virtual AudioSource Play3DSound (Transform pTransform, string strSoundName, float fRandomPitchRange = 0f, float fSpatialBlend = 1f, float fVolume = 1f) {
		if (!SoundsEnabled) {
			return null;
		}
		if (!m_k3DSoundsHash.ContainsKey (pTransform)) {
			m_k3DSoundsHash.Add(pTransform, new List<AudioSource>());
		}

		AudioClip pClip = GetAudioClip (strSoundName);

		AudioSource source = m_k3DSoundsHash[pTransform].Find(s => s.clip != null && s.clip == pClip);

		if (source == null) {
			source = pTransform.gameObject.AddComponent<AudioSource> ();
			source.playOnAwake = false;

			m_k3DSoundsHash[pTransform].Add(source);
		}

		source.clip = pClip;
		source.spatialBlend = fSpatialBlend;
		source.volume = fVolume;
		source.pitch = 1f + UnityEngine.Random.Range (-fRandomPitchRange, fRandomPitchRange);

		return Play3DSound (source, pClip);
	}

	public virtual void PlaySound (string strSoundName, bool playInPause = false) {
		PlaySoundInternal(strSoundName, 1f, false, false, 0f, 0f, playInPause);
	}

	public virtual void StopSound (string strSoundName) {
		// Stops every pool source whose clip has this bare name, including sources that are not
		// playing.
		for (int i = 0; i < AUDIO_SOURCES; ++i) {
			if (m_aSources [i] == null || m_aSources [i].clip == null) {
				continue;
			}
			if (m_aSources [i].clip.name == strSoundName) {
				m_aSources [i].Stop ();
			}
		}
	}

	public virtual bool IsPlayingSound (string strSoundName) {
		for (int i = 0; i < AUDIO_SOURCES; ++i) {
			if (m_aSources [i] == null || m_aSources [i].clip == null) {
				continue;
			}
			if (m_aSources [i].clip.name == strSoundName && m_aSources [i].isPlaying) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Update lowers the volume by 0.005 per frame, so a sound at full volume stops after 200
	/// frames.
	/// </summary>
	public virtual void PlaySoundWithFade (string strSoundName, float fFadeTime) {
		AudioSource source = PlaySoundInternal(strSoundName, 1f, false, false, 0f);
		if (source != null) {
			m_kFadingSoundsList.Add (source);
		}
	}

	public virtual void PlaySoundDelayed (string strSoundName, float fDelay) {
		PlaySoundInternal (strSoundName, 1f, false, false, fDelay);
	}

	public virtual void PlaySoundDelayed (string strSoundName, float fVolume, float fDelay) {
		PlaySoundInternal (strSoundName, fVolume, false, false, fDelay);
	}

	public virtual void PlaySoundDelayed (string strSoundName, float fVolume, bool bLooping, float fDelay) {
		PlaySoundInternal (strSoundName, fVolume, bLooping, false, fDelay);
	}

	public virtual void PlaySoundDelayed (string strSoundName, float fVolume, bool bLooping, float fDelay, float fPan) {
		PlaySoundInternal (strSoundName, fVolume, bLooping, false, fDelay, fPan);
	}

	public virtual void PlaySound (string strSoundName, float fVolume) {
		PlaySoundInternal (strSoundName, fVolume, false, false, 0f);
	}

	public virtual void PlaySound (string strSoundName, float fVolume, bool bLooping) {
		PlaySoundInternal (strSoundName, fVolume, bLooping, false, 0f);
	}

	public virtual void PlaySound (string strSoundName, float fVolume, float fPan) {
		PlaySoundInternal (strSoundName, fVolume, false, false, 0f, fPan);
	}

	public virtual void PlaySound (string strSoundName, float fVolume, bool bLooping, bool bPlayOnAwake) {
		PlaySoundInternal (strSoundName, fVolume, bLooping, bPlayOnAwake, 0f);
	}

	public virtual void PlaySoundWithPitch(string strSoundName, float fVolume, float fPitch) {
		PlaySoundInternal (strSoundName, fVolume, false, false, 0f, 0f, false, fPitch);
	}

	public virtual void PlaySoundRangeMinMax (string strSoundName, int iRangeMin, int iRangeMax, float fVolume) {
		// Random.Range on ints excludes the maximum, hence the +1: min 1 and max 3 picks 1, 2 or
		// 3.
		int rndNum = UnityEngine.Random.Range (iRangeMin, iRangeMax + 1);
		var numberSuffix  = string.Empty + rndNum; // "3"
		if (rndNum <= 9) {
			numberSuffix = "0" + rndNum; // "03"
		}
		PlaySoundInternal (strSoundName + numberSuffix, fVolume, false, false, 0f);
	}

	public virtual void PlaySoundRangeMinMax (string strSoundName, int iRangeMin, int iRangeMax) {
		int rndNum = UnityEngine.Random.Range (iRangeMin, iRangeMax + 1);
		var numberSuffix  = string.Empty + rndNum; // "3" 
		if (rndNum <= 9) {
			numberSuffix = "0" + rndNum; // "03"
		}
		PlaySoundInternal (strSoundName + numberSuffix, 1f, false, false, 0f);
	}

	public virtual void PlaySoundRangeMinMax (string strSoundName, int iRange) {
		// Picks 0 to iRange − 1 with no zero padding, so iRange 3 appends 0, 1 or 2.
		PlaySoundInternal (strSoundName + UnityEngine.Random.Range (0, iRange), 1f, false, false, 0f);
	}

	public virtual void PlaySoundRangeMinMax (string strSoundName, int iRange, float fVolume) {
		PlaySoundInternal (strSoundName + UnityEngine.Random.Range (0, iRange), fVolume, false, false, 0f);
	}

	public virtual void PlaySoundRangeMinMaxWithPitch (string strSoundName, int iRangeMin, int iRangeMax, float fVolume, float fPitch) {
		// Here iRangeMax itself is never picked, and the number gets no padding.
		PlaySoundInternal (strSoundName + UnityEngine.Random.Range (iRangeMin, iRangeMax), fVolume, false, false, 0f, 0f, false, fPitch);
	}

	public virtual void PlaySoundRangeMinMax (string strSoundName, int iRange, float fVolume, bool bLooping) {
		PlaySoundInternal (strSoundName + UnityEngine.Random.Range (0, iRange), fVolume, bLooping, false, 0f);
	}

	public virtual void PlaySoundRangeMinMax (string strSoundName, int iRange, float fVolume, bool bLooping, bool bPlayOnAwake) {
		PlaySoundInternal (strSoundName + UnityEngine.Random.Range (0, iRange), fVolume, bLooping, bPlayOnAwake, 0f);
	}

	public virtual void PlaySoundRangeMinMax (string strSoundName, int iRange, float fVolume, bool bLooping, bool bPlayOnAwake, float fPan) {
		PlaySoundInternal (strSoundName + UnityEngine.Random.Range (0, iRange), fVolume, bLooping, bPlayOnAwake, 0f, fPan);
	}


	/// <summary>
	/// Unlike GetSoundClip, the indexer throws for an unknown name and does not strip a path.
	/// </summary>
	public AudioClip GetAudioClip (string strSoundName) {
		return m_kSoundsHash[strSoundName];
	}

	/// <summary>
	/// Returns the first idle source in pool order, or null when every source is busy.
	/// </summary>
	AudioSource GetValidSource () {
		for (int i = 0; i < AUDIO_SOURCES; ++i) {
			if (!m_aSources[i].isPlaying) {
				return m_aSources[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The chosen source is fully reconfigured each time because pool sources keep the settings of
	/// their last use. A delayed call returns this source without playing it. The coroutine later
	/// plays the sound through PlaySound on whichever source is free then, passing only volume and
	/// loop, so pan, pitch and playInPause do not carry over.
	/// </summary>
	AudioSource PlaySoundInternal (string strSoundName, float fVolume, bool bLooping, bool bPlayOnAwake, float fDelay, float fPan = 0, bool playInPause = false, float fPitch = 1f) {
		if (!SoundsEnabled) {
			return null;
		}
		AudioSource pSource = GetValidSource();
		if (pSource == null) {
			return null;
		}
		pSource.volume = fVolume;
		pSource.loop = bLooping;
		pSource.clip = GetSoundClip(strSoundName);
		pSource.playOnAwake = false;
		pSource.pitch = fPitch;
		pSource.mute = false;
		pSource.panStereo = fPan;

		// While paused, the listener volume is forced to 0, unless the sound is meant to be heard
		// during the pause, which sets it back to 1.
		if (playInPause) {
			AudioListener.volume = 1f;
		} else if (m_bSourcesPaused) {
			AudioListener.volume = 0f;
		}

		if (fDelay <= 0f) {
			pSource.Play ();
		} else {
			StartCoroutine (PlaySoundTask (strSoundName, fVolume, bLooping, bPlayOnAwake, fDelay));
		}

		return pSource;
	}

	IEnumerator PlaySoundTask (string strSoundName, float fVolume, bool bLooping, bool bPlayOnAwake, float fDelay) {
		yield return new WaitForSeconds (fDelay);
		PlaySound (strSoundName, fVolume, bLooping, bPlayOnAwake);
	}

	#region OUTSIDE GETTERS

	/// <summary>
	/// Stops the pool, every ambient and the music, which also clears the last-music name.
	/// </summary>
	public void StopAllSources () {
		for (int i = 0; i < AUDIO_SOURCES; ++i) {
			m_aSources[i].Stop ();
		}
		StopAmbientSounds();
		StopMusic();
	}

	void Disable3DSounds () {
		for (int i = 0; i < m_k3DSoundsList.Count; ++i) {
			if (m_k3DSoundsList[i] == null) {
				m_k3DSoundsList.RemoveAt(i);
			} else {
				m_k3DSoundsList[i].mute = true;
			}
		}
	}

	void Enable3DSounds () {
		for (int i = 0; i < m_k3DSoundsList.Count; ++i) {
			if (m_k3DSoundsList[i] == null) {
				m_k3DSoundsList.RemoveAt(i);
			} else {
				m_k3DSoundsList[i].mute = false;
			}
		}
	}

	/// <summary>
	/// The preference is saved at once so the choice survives a restart. Sources are muted rather
	/// than stopped, so looping sounds keep running silently.
	/// </summary>
	public void DisableSounds () {
		SoundsEnabled = false;
		PlayerPrefs.SetInt("SoundsEnabled", 0);
		PlayerPrefs.Save();

		MuteSources(true);

		Disable3DSounds();
	}

	public void EnableSounds () {
		SoundsEnabled = true;
		PlayerPrefs.SetInt ("SoundsEnabled", 1);
		PlayerPrefs.Save();

		// While paused, the pool stays muted; ResumeSources unmutes it.
		if (!m_bSourcesPaused) {
			MuteSources(false);
		}

		Enable3DSounds();
	}

	public void DisableMusics () {
		MusicsEnabled = false;
		PlayerPrefs.SetInt("MusicsEnabled", 0);
		PlayerPrefs.Save();
		StopMusic ();
	}

	/// <summary>
	/// StopMusic first clears the fades and the delayed track. Play then restarts whatever clip the
	/// music source still holds.
	/// </summary>
	public void EnableMusics () {
		StopMusic ();

		MusicsEnabled = true;
		PlayerPrefs.SetInt("MusicsEnabled", 1);
		PlayerPrefs.Save();
		m_pMusic.Play ();
	}

	#endregion

	#region INSIDE PAUSE/RESUME

	void MuteSources (bool mute) {
		for (int i = 0; i < AUDIO_SOURCES; ++i) {
			if (m_aSources[i] != null) {
				m_aSources[i].mute = mute;
			}
		}
	}

	/// <summary>
	/// The flag guard stops a second pause from overwriting the saved music position.
	/// </summary>
	void PauseSources () {
		if (m_bSourcesPaused) {
			return;
		}
		if (m_aSources == null) {
			return;
		}

		m_bSourcesPaused = true;

		// Mute sources
		MuteSources(true);

		// Mute music
		m_pMusic.mute = true;
		m_fLastMusicOffset = m_pMusic.time;
		m_bMusicWasPlaying = m_pMusic.isPlaying;

		AudioListener.volume = 0f;
	}
	/// <summary>
	/// Takes the text after the last '/', so "Music/Theme" looks up "Theme". Returns null for empty
	/// input, before Start, or for an unknown name.
	/// </summary>
	AudioClip GetSoundClip (string strClip) {
		if (string.IsNullOrEmpty (strClip)) {
			return null;
		}
		var stringSplit = strClip.Split ('/');
		var soundName = stringSplit [stringSplit.Length - 1];
		if (m_kSoundsHash == null) {
			return null;
		}
		AudioClip clip = null;
		m_kSoundsHash.TryGetValue (soundName, out clip);
		if (clip == null) {
			return null;
		}
		return clip;
	}

	/// <summary>
	/// Sounds and music are unmuted only if they are still enabled, since either may have been
	/// switched off during the pause. Music restarts from the saved position only if it was playing
	/// when paused.
	/// </summary>
	void ResumeSources () {
		if (!m_bSourcesPaused) {
			return;
		}
		if (m_aSources == null) {
			return;
		}

		m_bSourcesPaused = false;

		// Unmute sounds
		if (SoundsEnabled) {
			MuteSources(false);
		}

		// Unmute music
		if (MusicsEnabled) {
			m_pMusic.mute = false;
			if (m_bMusicWasPlaying) {
				m_pMusic.time = m_fLastMusicOffset;
				m_pMusic.Play ();
			}
		}

		// Restore volume
		AudioListener.volume = 1f;

		// Process muted sources
		WorldAmbientSound[] spawnedAmbients = FindObjectsOfType<WorldAmbientSound>();
		// Unmutes the AudioSource of every WorldAmbientSound object, whatever the value of
		// SoundsEnabled.
		int len = spawnedAmbients.Length;
		for (int i = 0; i < len; ++i) {
			spawnedAmbients[i].gameObject.GetComponent<AudioSource>().mute = false;
		}
	}

	#endregion


	/// <summary>
	/// Empty hook that Update calls last each frame, for subclasses to override.
	/// </summary>
	public virtual void UpdateManager() {

	}

	protected void Update () {
		// Music fades and delayed music advance only while music is enabled.
		if (MusicsEnabled) {
			if (m_bFadeMusic && m_pMusic != null) {
				float relativeValue = 1f - Mathf.Clamp01 ((Time.time - m_fFadeStartTime) / m_fFadeEndTime);
				m_pMusic.volume = relativeValue * m_fFadeStartVolume;
				// Reaching 0 ends the fade: the track is rewound and stopped, and its name is
				// cleared.
				if(m_pMusic.volume <= 0f)
				{
					m_pMusic.time = 0f;
					m_pMusic.Stop ();
					m_bFadeMusic = false;
					m_strLastMusic = string.Empty;
				}
			}
			if (m_bFadeInMusic && m_pMusic != null) {
				float relativeValue = Mathf.Clamp01 ((Time.time - m_fFadeInStartTime) / m_fFadeEndTime);
				m_pMusic.volume = relativeValue;
				if (m_pMusic.volume >= m_fFadeEndVolume) {
					m_bFadeInMusic = false;
				}
			}
			if (m_bMusicDelayed && Time.time - m_fNextMusicStartTime >= m_fNextMusicDelay) {
				m_bMusicDelayed = false;
				m_pMusic.clip = m_pNextMusicClip;
				m_pMusic.volume = m_fDelayedMusicVol;
				m_pMusic.Play();
			}
		}

		if (SoundsEnabled && m_kFadingSoundsList != null) {
			int count = m_kFadingSoundsList.Count;
			if (count > 0) {
				for (int i = 0; i < count; i++) {
					AudioSource s = m_kFadingSoundsList[i];
					// The volume drops by a fixed step per frame, so the fade length depends on
					// the frame rate.
					s.volume -= 0.005f;
					if (s.volume <= 0f) {
						s.Stop();
						m_kFadingSoundsList.RemoveAt(i);
						count--;
					}
				}
			}
		}
		UpdateManager();
	}

	protected void OnPause () {
		PauseSources();
	}

	protected void OnResume () {
		ResumeSources();
	}

	public float CurrentMusicOffset() {
		return m_pMusic.time;
	}
}
