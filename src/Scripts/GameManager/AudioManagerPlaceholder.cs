// Stand-in for the first scene's audio manager as the editor set it: its pool size and its clips (blank placeholders named as the code plays them).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the scene's GameAudioManager with the pool size and the generic (menus) and scene (course) clips set before its Awake.
/// </summary>
public static class AudioManagerPlaceholder
{
    private const int AudioSources = 10;

    private static readonly string[] GenericSounds =
    {
        "click", "collect_coins", "collect_gems", "menu_button_collect", "menu_money_in", "menu_number_stats",
        "menu_stats_upgrade_pressed", "menu_stats_upgrade_ready", "music_menu", "reward_money_in", "sent_gift"
    };

    private static readonly string[] SceneSounds =
    {
        "ball_ramp", "bounce_green", "bounce_ice", "bounce_wood", "go", "hit_green", "hit_red", "hit_yellow", "hole_in",
        "hole_in_one", "icebreaker", "lucky_ball_in_area_ok", "lucky_ball_out", "lucky_ball_vanishes", "lucky_circle_vanishes",
        "lucky_circles", "lucky_hole_in_one", "outbound", "ready", "sand_ball", "sand_ball_bounce", "sand_hit", "time_counter",
        "times_over", "wood_ball_roll"
    };

    public static GameAudioManager Build(Transform parent)
    {
        GameObject go = new GameObject("GameAudioManager");
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        GameAudioManager audio = go.AddComponent<GameAudioManager>();
        audio.AUDIO_SOURCES = AudioSources;
        audio.GenericAudioClips = Clips(GenericSounds);
        audio.SceneAudioClips = Clips(SceneSounds);
        go.SetActive(true);
        return audio;
    }

    private static List<AudioClip> Clips(string[] names)
    {
        List<AudioClip> clips = new List<AudioClip>();
        foreach (string name in names)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clips.Add(clip);
        }
        return clips;
    }
}
