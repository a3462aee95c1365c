namespace BrataRen.Framework.Services.AudioService
{
    /// <summary>
    /// Plays effects named by values of T.
    /// </summary>
    public interface IAudio<T>
    {
        void PlayTEffectType(T effect);
        void PlayTEffectTypeWithPitch(T effect, float pitch);
        void PlayTEffectTypeWithVolume(T effect, float volume);
    }
}
