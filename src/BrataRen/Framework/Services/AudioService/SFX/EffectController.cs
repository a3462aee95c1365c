/*
 * EffectController gates effect playback on the SFX setting. It reads the stored value, defaulting
 * to on, at construction and follows later changes through a settings listener that Destroy
 * removes. EffectPlayer is the persistent scene component that looks up each effect's clip in the
 * AudioData resource and plays it as a one-shot.
 */
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.AudioService.SFX;
using UnityEngine;

namespace BrataRen.Framework.Services.AudioService.SFX
{
    internal class EffectController
    {
        private readonly EffectPlayer _player;
        private bool _isSfxOn = true;
        public EffectController()
        {
            // AddComponent runs EffectPlayer.Awake right away, so the player's AudioSource and
            // AudioData are ready when NewPlayer returns.
            _player = EffectPlayer.NewPlayer();
            _isSfxOn = GameServices.GetDB().GetBool(SettingsType.SFX, true);
            GameServices.GetDB().AddListener(SettingsType.SFX, OnSfxSettingsChanged);
        }

        public void PlayEffect(Effect effect)
        {
            if (_isSfxOn)
            {
                _player.PlayEffect(effect);
            }
        }

        private void OnSfxSettingsChanged(object setting, object currentValue)
        {
            // The cast assumes the setting's value is a bool; a value of another type throws.
            _isSfxOn = (bool)currentValue;
        }

        public void Destroy()
        {
            GameServices.GetDB().RemoveListener(SettingsType.SFX, OnSfxSettingsChanged);
        }
    }

    internal class EffectPlayer : MonoBehaviour
    {
        private AudioData _audioData;

        public static EffectPlayer NewPlayer() {
            GameObject effectPlayerObject = new GameObject("EffectPlayer");
            return effectPlayerObject.AddComponent<EffectPlayer>();
        }

        public void PlayEffect(Effect effect) {
            AudioClip clip = _audioData.GetEffectClip(effect);
            // An effect with no clip is skipped silently.
            if (clip != null) {
                Play(clip);
            }
        }

        private AudioSource audioSource;
        private void Play(AudioClip clip) {
            audioSource.PlayOneShot(clip);
        }

        private void Awake() {
            DontDestroyOnLoad(gameObject);
            audioSource = gameObject.AddComponent<AudioSource>();

            _audioData = Resources.Load<AudioData>("AudioData");
        }
    }
}
