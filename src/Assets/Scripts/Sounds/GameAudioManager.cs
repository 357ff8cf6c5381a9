/*
 * Game-wide audio manager singleton that initializes itself in Awake and fades in off-game music.
 * The first track starts from the beginning and later tracks start at a random offset from a fixed
 * table.
 */
using UnityEngine;

public class GameAudioManager : AudioManager
{

	public static GameAudioManager Instance = null;

	bool firstTimeForMusic;

#region DEBUG_MUSIC_OFFSET
	float[] startOffgameSeconds = {0, 7.804f, 15.609f, 31.219f, 46.829f };
#endregion

	void Awake ()
	{

		Initialize ();

		Instance = this;

		firstTimeForMusic = true; 

		// The configured default replaces the music-off default that Initialize applied, unless a
		// preference is saved.
		if (ConfigurationManager.Instance.GeneralConfigs != null) {
			bool musicDefaultEnabled = ConfigurationManager.Instance.GeneralConfigs.GetBoolValue("musicDefaultEnabled", false);
			ReadMusicEnabled(musicDefaultEnabled ? 1 : 0);
		}
	}

	public void PlayOffgameMusic(string musicName, float duration, float endVolume) {
		if (GetLastMusic() == musicName) {
			return;
		}
		float startOffset = 0f;
		if (firstTimeForMusic) {
			startOffset = 0f;
			firstTimeForMusic = false;
		} else {
			startOffset = startOffgameSeconds[Random.Range(0, startOffgameSeconds.Length)];
		}
		FadeInMusic(musicName, duration, endVolume, startOffset, 0f);
	}

	public bool IsPlayingMusic(string name) {
		return GetLastMusic() == name;
	}
}
