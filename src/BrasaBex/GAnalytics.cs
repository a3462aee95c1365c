using System.Collections.Generic;
using UnityEngine;

namespace BrasaBex
{
    /// <summary>
    /// The analytics client: queues events in the Buffer, which sends them one at a time and keeps
    /// the unsent ones in its file across runs.
    /// </summary>
    public class GAnalytics
    {
        private const string BUFFER_FILE = "ga_buffer.dat";
        private const string KEY_INSTALLED = "ga_installed";

        private GAConfig m_config;
        private SceneAdapter m_adapter;
        private Buffer m_buffer;

        /// <summary>
        /// Sends INSTALL on the first start ever, then LOGIN on every start.
        /// </summary>
        public GAnalytics(GAConfig config)
        {
            this.m_config = config;

            this.m_adapter = new GameObject("GAnalytics").AddComponent<SceneAdapter>().Configurate(config.Mode);
            this.m_adapter.AddListeners(this.OnPause, this.OnQuit);

            this.m_buffer = new Buffer(BUFFER_FILE, config, this.m_adapter);

            if (!PlayerPrefs.HasKey(KEY_INSTALLED))
            {
                this.m_buffer.Send(new Event(config, EventType.INSTALL, null, null, 0));
                PlayerPrefs.SetInt(KEY_INSTALLED, 1);
                PlayerPrefs.Save();
            }

            this.m_buffer.Send(new Event(config, EventType.LOGIN, null, null, 0));
        }

        public void TrackEvent(string eventType, Dictionary<string, string> parameters)
        {
            this.m_buffer.Send(new Event(this.m_config, EventType.EVENT, eventType, parameters, 0));
        }

        public void TrackRevenue(int amount, Dictionary<string, string> parameters)
        {
            this.m_buffer.Send(new Event(this.m_config, EventType.REVENUE, null, parameters, amount));
        }

        /// <summary>
        /// On pause the queue is written to the file; on resume sending starts again.
        /// </summary>
        private void OnPause(bool paused)
        {
            if (paused)
            {
                this.m_buffer.Persist();
            }
            else
            {
                this.m_buffer.KickQueue();
            }
        }

        private void OnQuit()
        {
            this.m_buffer.Persist();
        }
    }
}
