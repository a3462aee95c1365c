/*
 * Audio provider that plays effect clips from the AudioData resource on sources attached to one
 * persistent AudioPlayer object, and stays muted while the SFX setting is off. Plain and volume
 * plays share a dedicated source through PlayOneShot, which lets clips overlap. Pitched plays need
 * a source of their own because pitch applies to a whole source, so they draw from a pool that
 * grows on demand. Start must run before any play or Destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.AudioService;

public class PitchAudioProvider : IProvider, IAudio<Effect>
{
    #region Private Fields
    private GameObject audioPlayer;
    private AudioSource dedicatedAudio;
    private List<AudioSource> audioSources;
    private AudioData audioData;
    /// <summary>
    /// Where GiveSource starts its next search; it always stays between 0 and the pool size minus
    /// one.
    /// </summary>
    private int sourceIndex;
    private bool _isSfxOn = true;

    #endregion

    #region Constructor
    public PitchAudioProvider()
    {
    }

    public void Awake()
    {
        
    }
    #endregion
    public void Start()
    {
        _isSfxOn = GameServices.GetDB().GetBool(SettingsType.SFX, true);
        GameServices.GetDB().AddListener(SettingsType.SFX, OnSfxSettingsChanged);

        audioPlayer = new GameObject("AudioPlayer");
        GameObject.DontDestroyOnLoad(audioPlayer);
        dedicatedAudio = audioPlayer.AddComponent<AudioSource>();
        audioSources = new List<AudioSource>();

        audioData = Resources.Load<AudioData>("AudioData");

        // The pool starts with one source for pitched plays.
        CreateNewSource();
    }

    public void Destroy()
    {
        // Destroying audioPlayer removes every pooled source along with it; clearing the list only
        // drops the references.
        audioSources.Clear();
        GameServices.GetDB().RemoveListener(SettingsType.SFX, OnSfxSettingsChanged);

        GameObject.Destroy(audioPlayer);
    }

    #region App Methods
    public void PlayEffect(Effect effect)
    {
        if (_isSfxOn)
        {
            AudioClip clip = audioData.GetEffectClip(effect);
            if (clip != null)
            {
                dedicatedAudio.PlayOneShot(clip);
            }
        }
    }


    public void PlayEffectWithPitch(Effect effect, float pitch)
    {
        if (_isSfxOn)
        {
            AudioClip clip = audioData.GetEffectClip(effect);
            if (clip != null)
            {
                AudioSource audio = GiveSource();
                // Setting pitch on a pooled source affects only that source, so other playing
                // effects keep their pitch.
                audio.pitch = pitch;
                audio.clip = clip;
                audio.Play();
            }
        }
    }

    public void PlayEffectWithVolume(Effect effect, float volume)
    {
        if (_isSfxOn)
        {
            AudioClip clip = audioData.GetEffectClip(effect);
            if (clip != null)
            {
                dedicatedAudio.PlayOneShot(clip, volume);
            }
        }
    }

    /// <summary>
    /// Scans from sourceIndex to the end only, so sources before it are not checked in this call.
    /// Example with 3 sources and sourceIndex 2: if source 2 is idle it is returned and sourceIndex
    /// wraps to 0; if it is busy, a fourth source is created and sourceIndex resets to 0.
    /// </summary>
    private AudioSource GiveSource()
    {
        for (int i = sourceIndex; i < audioSources.Count; i++)
        {
            if (audioSources[i].isPlaying == false)
            {
                sourceIndex = i == audioSources.Count - 1 ? 0 : i + 1;
                return audioSources[i];
            }
        }
        sourceIndex = 0;
        return CreateNewSource();
    }

    private AudioSource CreateNewSource()
    {
        AudioSource audio = audioPlayer.AddComponent<AudioSource>();
        audioSources.Add(audio);
        return audio;
    }

    #endregion

    #region Private Methods
    private void OnSfxSettingsChanged(object setting, object currentValue)
    {
        _isSfxOn = (bool) currentValue;
    }
    #endregion
}
