using System;
using System.Collections.Generic;
using BrataRen.Framework.SceneAttach;

namespace BrataRen.Framework.Services {
    /// <summary>
    /// Holds one provider per key and runs their lifecycle: Awake and Start on Boot, Destroy when
    /// the application quits.
    /// </summary>
    public class ServiceLocator<TKey> {
        public static ServiceLocator<TKey> Instance { get; private set; }

        private readonly Dictionary<TKey, IProvider> _providers;

        private ServiceLocator(Dictionary<TKey, IProvider> providers) {
            _providers = providers;
        }

        /// <summary>
        /// Sets Instance first, so providers can reach each other from Awake and Start; then calls
        /// Awake on every provider, then Start on every provider, then onBooted if given.
        /// </summary>
        public static void Boot(Dictionary<TKey, IProvider> providers, Action onBooted) {
            Instance = new ServiceLocator<TKey>(providers);
            foreach (IProvider provider in providers.Values) {
                provider.Awake();
            }
            foreach (IProvider provider in providers.Values) {
                provider.Start();
            }
            SceneAttachment.AddQuitListener(Instance.DestroyAll);
            if (onBooted != null) {
                onBooted();
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown key and InvalidCastException if the provider
        /// is not a T.
        /// </summary>
        public T GetService<T>(TKey key) {
            return (T)_providers[key];
        }

        /// <summary>
        /// Destroys the providers in reverse order, so the ones booted first, such as the database,
        /// are still there for the others.
        /// </summary>
        private void DestroyAll() {
            List<IProvider> providers = new List<IProvider>(_providers.Values);
            for (int i = providers.Count - 1; i >= 0; i--) {
                providers[i].Destroy();
            }
        }
    }
}
