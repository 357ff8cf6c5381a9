/*
 * Plays a random ambient clip for the current environment from time to time, through
 * AudioRequestsManager. Once minSecondsBetweenSounds have passed, each frame rolls against a
 * chance that grows over time. A success plays a clip from the matching environment list, avoiding
 * the previous clip where possible, and resets the timer and the chance. SetCurrentEnvironment
 * chooses the list by string hash and starts the cycle; Stop or a failed request halts it.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldAmbientRandomSoundsManager : MonoBehaviour
{
    public static WorldAmbientRandomSoundsManager Instance = null;

    [SerializeField]
    private List<SoundsList> randomSoundPerEnvironment;
    private float currentRemainingSeconds;
    private AudioClip prevAudioClip;
    private int currentEnvHash;
    private bool isEnvHashSet;
    private float currentChance;

    [Header("Time settings")]
    [SerializeField]
    private float minSecondsBetweenSounds = 10;
    [SerializeField]
    private float baseChance = 0.2f;
    [SerializeField]
    private float chanceIncrementOverSeconds = 0.1f;

    void Awake() {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < randomSoundPerEnvironment.Count; i++)
        {
            SoundsList soundsList = randomSoundPerEnvironment[i];
            // SoundsList is a struct, so the hash is set on a copy and the copy is written back.
            soundsList.strHash = randomSoundPerEnvironment[i].envName.GetHashCode();
            randomSoundPerEnvironment[i] = soundsList;
        }

        prevAudioClip = null;
        currentRemainingSeconds = minSecondsBetweenSounds;
        isEnvHashSet = false;
        currentChance = baseChance;
    }

    private void Update()
    {
        // Gated on the music setting, not the sound setting.
        if (!isEnvHashSet || !GameAudioManager.Instance.MusicsEnabled)
            return;

        //Decrement elapsed time
        currentRemainingSeconds -= Time.deltaTime;

        if (currentRemainingSeconds <= 0)
        {
            // The timer is left at 0, so PlayRandomSound runs every frame until a roll succeeds.
            currentRemainingSeconds = 0;
            PlayRandomSound();
        }
    }

    void PlayRandomSound()
    {
        // Random.Range(0, 100) gives 0 to 99, so a chance of 0.2 passes for 20 of the 100 values.
        if (Random.Range(0, 100) < currentChance * 100)//Now seconds for current env has passed
        {
            //Play a sound (of those available with this env)
            currentRemainingSeconds = minSecondsBetweenSounds;
            currentChance = baseChance;

            for (int i = 0; i < randomSoundPerEnvironment.Count; i++)
            {
                if (randomSoundPerEnvironment[i].strHash != currentEnvHash) continue;

                List<AudioClip> envClips = randomSoundPerEnvironment[i].clips;

                if (envClips != null && envClips.Count > 0)
                {
                    AudioClip clip;
                    if (envClips.Count > 1 && prevAudioClip != null)
                    {
                        // Draws again while the pick has the previous clip's name, unless every
                        // clip shares that name.
                        do
                        {
                            clip = envClips[Random.Range(0, envClips.Count)];
                        }
                        while (clip.name == prevAudioClip.name && envClips.Exists(c => c.name != prevAudioClip.name));
                    }
                    else
                    {
                        clip = envClips[Random.Range(0, envClips.Count)];
                    }

                    prevAudioClip = clip;
                    // When the request manager exists, the cycle continues only if the request
                    // reported success.
                    if (AudioRequestsManager.Instance != null)
                        isEnvHashSet = AudioRequestsManager.Instance.RequestAmbientSound(clip.name, 1.1f);
                }
                return;
            }
            // No list matches the environment hash, so the cycle stops until SetCurrentEnvironment
            // is called again.
            isEnvHashSet = false;
        }
        else
        {
            // With the default of 0.1 per second, the chance rises by about 0.1 for each second of
            // failed rolls.
            currentChance += chanceIncrementOverSeconds * Time.deltaTime;
        }
    }

    public void SetCurrentEnvironment(string env) {
        currentEnvHash = env.GetHashCode();
        currentRemainingSeconds = minSecondsBetweenSounds;
        prevAudioClip = null;
        isEnvHashSet = true;
    }


    public void Stop() {
        isEnvHashSet = false;
    }

    public string LastPlayedClip()
    {
        if (prevAudioClip == null)
            return string.Empty;
        return prevAudioClip.name;
    }

    [System.Serializable]
    struct SoundsList {
        public string envName;
        public int strHash;
        public List<AudioClip> clips;
    }
}
