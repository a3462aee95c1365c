/*
 * The static methods all go through Instance, which creates the component on first use. Unity then
 * calls OnApplicationPause and OnApplicationQuit on it, and these call the stored delegates, which
 * run the listeners in the order they were added. Quit listeners cannot be removed.
 */
using System;
using UnityEngine;

namespace BrataRen.Framework.SceneAttach
{
    /// <summary>
    /// Relays the engine's pause and quit messages to listeners, from a GameObject made on first
    /// use and kept across scene loads.
    /// </summary>
    public class SceneAttachment : MonoBehaviour
    {
        private static SceneAttachment _instance;

        private Action<bool> _onPause;
        private Action _onQuit;

        private static SceneAttachment Instance
        {
            get
            {
                // Unity's == also reports a destroyed object as null, so a new object is made
                // after the old one is destroyed.
                if (_instance == null)
                {
                    GameObject attachmentObject = new GameObject("SceneAttachment");
                    DontDestroyOnLoad(attachmentObject);
                    _instance = attachmentObject.AddComponent<SceneAttachment>();
                }
                return _instance;
            }
        }

        public static void AddPauseListener(Action<bool> listener)
        {
            Instance._onPause += listener;
        }

        public static void RemovePauseListener(Action<bool> listener)
        {
            // Removing a listener that was never added leaves the delegate unchanged.
            Instance._onPause -= listener;
        }

        public static void AddQuitListener(Action listener)
        {
            Instance._onQuit += listener;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // With no listeners the delegate is null, hence the check.
            if (_onPause != null)
            {
                _onPause(pauseStatus);
            }
        }

        private void OnApplicationQuit()
        {
            if (_onQuit != null)
            {
                _onQuit();
            }
        }
    }
}
