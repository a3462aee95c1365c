namespace BrataRen.Framework.Services.AudioService
{
    /// <summary>
    /// Plays the game's effects.
    /// </summary>
    public interface Audio
    {
        void PlayEffect(Effect effect);
        void PlayEffectWithPitch(Effect effect, float pitch);
        void PlayEffectWithVolume(Effect effect, float volume);
    }
}
