/*
 * Unity component that gives the analytics code a persistent scene object. It hosts the coroutines
 * for HTTP requests and forwards application pause and quit notifications to the callbacks
 * registered with AddListeners. The mode set through Configurate only decides whether these steps
 * are logged.
 */
using System;
using System.Collections;
using UnityEngine;

namespace BrasaBex
{
    public class SceneAdapter : MonoBehaviour
    {
        private Mode m_mode;
        private Action<bool> m_onPause;
        private Action m_onApplicationQuit;

        public SceneAdapter Configurate(Mode mode)
        {
            this.m_mode = mode;
            return this;
        }

        /// <summary>
        /// It holds one callback of each kind, so a second call replaces the earlier callbacks
        /// instead of adding to them.
        /// </summary>
        public void AddListeners(Action<bool> onPause, Action onApplicationQuit)
        {
            if (this.m_mode == Mode.DEBUG)
            {
                Debug.Log("[GA, SceneAdapter] Added listeners.");
            }

            this.m_onPause = onPause;
            this.m_onApplicationQuit = onApplicationQuit;
        }

        public void RemoveListeners()
        {
            if (this.m_mode == Mode.DEBUG)
            {
                Debug.Log("[GA, SceneAdapter] Removing listeners.");
            }

            this.m_onPause = null;
            this.m_onApplicationQuit = null;
        }


        /// <summary>
        /// Coroutines stop if this component is destroyed or its GameObject is deactivated, and a
        /// pending send's callbacks would then never run.
        /// </summary>
        public Coroutine AttachCoroutine(IEnumerator enumerator)
        {
            return StartCoroutine(enumerator);
        }

        private void Start()
        {
            // This keeps the object alive across scene loads so that pending sends and listeners
            // survive. It takes effect at Start, not at the moment the component is added.
            DontDestroyOnLoad(this.gameObject);
        }

        private void OnApplicationPause(bool pauseState)
        {
            if (this.m_mode == Mode.DEBUG)
            {
                Debug.Log("[GA, SceneAdapter] Pause Received: " + pauseState);
            }

            if (this.m_onPause != null)
            {
                this.m_onPause(pauseState);
            }
        }

        private void OnApplicationQuit()
        {
            if (this.m_mode == Mode.DEBUG)
            {
                Debug.Log("[GA, SceneAdapter] Quit Received.");
            }

            if (this.m_onApplicationQuit != null)
            {
                this.m_onApplicationQuit();
            }
        }
    }
}
