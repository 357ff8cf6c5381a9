using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Instance is whichever object ran Awake last.
/// </summary>
public class AudioRequestsManager : MonoBehaviour {

	public static AudioRequestsManager Instance = null;

	void Awake() {
		Instance = this;
	}


	/// <summary>
	/// Plays the 3D sound.
	/// </summary>
	/// <param name="pTransform">Transform.</param>
	/// <param name="strSoundName">String sound name.</param>
	/// <param name="fRandomPitchRange">F random pitch range.</param>
	/// <param name="fSpatialBlend">F spatial blend.</param>
	public AudioSource Request3DSound(Transform pTransform, string strSoundName, float fRandomPitchRange = 0f, float fSpatialBlend = 1f, float fVolume = 1f) {
		//currently 3D sound are played only in level mode
		if (!GameManager.Instance.IsOffgame) {
			// Plays only in-game. Returns null offgame or when sounds are disabled.
			return GameAudioManager.Instance.Play3DSound (pTransform, strSoundName, fRandomPitchRange, fSpatialBlend, fVolume);
		}
		return null;
	}

	/// <summary>
	/// Requests the ambient sound.
	/// </summary>
	/// <param name="soundName">Sound name.</param>
	/// <param name="volume">Volume.</param>
	public bool RequestAmbientSound(string soundName, float volume) {
		// Returns true even if the sound did not start (sounds off or pool full).
		// WorldAmbientRandomSoundsManager keeps its environment active on true.
		if (!GameManager.Instance.IsOffgame) {
			if (GameAudioManager.Instance != null) {
				GameAudioManager.Instance.PlaySound(soundName, volume);
				return true;
			}
		}
		return false;
	}
}
