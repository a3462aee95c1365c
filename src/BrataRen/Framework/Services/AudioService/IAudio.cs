namespace BrataRen.Framework.Services.AudioService
{
    /// <summary>
    /// Plays effects named by values of T.
    /// </summary>
    public interface IAudio<T>
    {
        void PlayEffect(T effect);
        void PlayEffectWithPitch(T effect, float pitch);
        void PlayEffectWithVolume(T effect, float volume);
    }
}
