/*
 * Plays sound effects through an EffectController that is created in Start, so Start must run
 * before PlayEffect or Destroy; the pitch and volume variants do nothing.
 */
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.AudioService.SFX;
using UnityEngine;

namespace BrataRen.Framework.Services.AudioService
{
    internal class AudioProvider : Audio, IProvider
    {
        EffectController sfx;
        public AudioProvider()
        {
        }

        public void Awake()
        {

        }
        public void Start()
        {
            sfx = new EffectController();
        }

        public void Destroy()
        {
            sfx.Destroy();
        }

        public void PlayEffect(Effect effect) {
            sfx.PlayEffect(effect);
        }

        public void PlayEffectWithPitch(Effect effect, float pitch) {}
        public void PlayEffectWithVolume(Effect effect, float volume) {}
    }
}
