/*
 * Plays background music and sound effects behind one global sound switch. Map and level events
 * set activeClip and start or stop the music source. Effects go to GameServices.GetAudio(), and
 * nothing plays while sound is off. Re-enabling sound restarts whichever clip is active.
 */
using UnityEngine;

public enum Effect
{
    CLICK,
    COLLECT1,
    COLLECT2,
    COLLECT3,
    PUSH_FAIL,
    PUSH,
    WIN
}

public class SoundManager : MonoBehaviour 
{
    public static SoundManager instance = null;
    /// <summary>
    /// Static, so the switch survives a SoundManager being replaced. It starts as true on each
    /// launch, because nothing here stores it.
    /// </summary>
    private static bool soundEnabled = true;

    [Header("Audio")]
    public AudioSource MusicPlayer;
    public AudioClip MapMusic;
    public AudioClip LevelMusic;

    /// <summary>
    /// Null means no music should play now. MapHidden and LevelEnded clear it so that re-enabling
    /// sound does not bring back stale music.
    /// </summary>
    AudioClip activeClip = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // Only the duplicate component is removed, not its GameObject.
            Destroy(this);
        }
    }

    public void ToggleSound()
    {
        soundEnabled = !soundEnabled;

        if(soundEnabled)
        {
            StartMusic();
        }
        else
        {
            StopMusic();
        }
    }

    public bool isSoundEnabled()
    {
        return soundEnabled;
    }

    public void PlayEffect(Effect type)
    {
        // Effects are dropped, not queued, while sound is off.
        if (!soundEnabled)
            return;

        if (type == Effect.PUSH)
        {
            // PUSH is played at volume 3.0 and PUSH_FAIL at 12.0. All other effects use the
            // default.
            GameServices.GetAudio().PlayEffectWithVolume(type, 3.0f);
        }
        else if (type == Effect.PUSH_FAIL)
        {
            GameServices.GetAudio().PlayEffectWithVolume(type, 12.0f);
        }
        else
        {
            GameServices.GetAudio().PlayEffect(type);
        }

    }

    public void MapShown()
    {
        activeClip = MapMusic;
        StartMusic();
    }

    public void MapHidden()
    {
        activeClip = null;
        StopMusic();
    }
    
    public void LevelStarted()
    {
        activeClip = LevelMusic;
        StartMusic();
    }
    
    public void LevelEnded()
    {
        activeClip = null;
        StopMusic();
    }
    
    void StartMusic()
    {
        // Both guards must pass. Without them, ToggleSound would play nothing outside a map or
        // level, and map or level events would not play music while muted.
        if (activeClip == null)
            return;

        if (!soundEnabled)
            return;

        MusicPlayer.clip = activeClip;
        MusicPlayer.Play();
    }

    void StopMusic()
    {
        // Stops only a source that is playing, and leaves the clip assigned.
        if (MusicPlayer.isPlaying)
        {
            MusicPlayer.Stop();
        }
    }

}
