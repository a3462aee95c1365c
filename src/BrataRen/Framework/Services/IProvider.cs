/*
 * Lifecycle contract for service providers, with Awake, Start and Destroy hooks.
 */
namespace BrataRen.Framework.Services {
    public interface IProvider {
        void Awake();
        void Start();
        void Destroy();
    }
}
