/*
 * Keeps an ordered queue of analytics events and sends them one at a time through HTTPAdapter,
 * with an encrypted local file holding the queue between runs. The constructor loads the saved
 * events and starts sending at once, and Send appends an event and tries again. Each success
 * callback drops the head and sends the next event. A failure only clears the in-flight flag, so
 * the same head event is retried on the next Send or KickQueue. Persist writes the whole current
 * queue, including any event still in flight, as one JSON line per event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace BrasaBex
{
    public class Buffer
    {
        /// <summary>
        /// The key and IV go to both the reader and the writer, so they must stay identical or a
        /// file saved earlier cannot be read back; that failure is logged and the queue starts with
        /// whatever was read.
        /// </summary>
        private static readonly string encryptionkey = "ENCRYPTION_KEY_PLACEHOLDER";
        private static readonly byte[] encryptioniv = new byte[] { 0x3, 0x4, 0x1, 0x2, 0x2, 0x0, 0x4, 0x3, 0xc, 0x21, 0x11, 0xd, 0x2a, 0x17, 0xb, 0x5 };

        private List<Event> m_buffer = new List<Event>();
        private string m_filename;
        /// <summary>
        /// True while a request for m_buffer[0] is in flight, which keeps sends to one at a time.
        /// The head stays fixed meanwhile, because OnSuccess removes index 0 on the assumption that
        /// it is the event that was sent.
        /// </summary>
        private bool m_isInProgress;
        private SceneAdapter m_adapter;
        private GAConfig m_config;

        public Buffer(string bufferFile, GAConfig config, SceneAdapter adapter)
        {
            // The path sits under Unity's persistent data directory, so the queue survives app
            // restarts.
            this.m_filename = Application.persistentDataPath + "/" + bufferFile;
            this.m_adapter = adapter;
            this.m_config = config;

            this.LoadFromFile();
            this.SendFirstInQueue();
        }

        public void Send(Event anEvent)
        {
            this.m_buffer.Add(anEvent);
            this.SendFirstInQueue();
        }

        public void Persist()
        {
            this.WriteToFile();
        }

        public void KickQueue()
        {
            this.SendFirstInQueue();
        }

        private void SendFirstInQueue()
        {
            if (!this.m_isInProgress && this.m_buffer.Count > 0)
            {
                this.m_isInProgress = true;
                // The callbacks run later from a coroutine on the SceneAdapter, not inside this
                // call.
                HTTPAdapter.SendEvent(this.m_adapter, this.m_config, this.m_buffer[0], OnSuccess, OnFailure);
            }
        }

        private void OnSuccess()
        {
            this.m_buffer.RemoveAt(0);
            this.m_isInProgress = false;
            this.SendFirstInQueue();
        }

        private void OnFailure()
        {
            // The failed event stays at the head and nothing retries on a timer, so delivery
            // resumes only when Send or KickQueue is called again.
            this.m_isInProgress = false;
        }

        #region File IO

        private void LoadFromFile()
        {
            EncryptedLocalReader inStream = null;
            try
            {
                inStream = new EncryptedLocalReader(this.m_filename, encryptionkey, encryptioniv);


                string line = inStream.ReadLine();
                while (line != null)
                {
                    Event anEvent = JsonConvert.DeserializeObject<Event>(line);
                    this.m_buffer.Add(anEvent);
                    line = inStream.ReadLine();
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("[GA, Buffer] Failed to load from buffer: " + ex);
            }
            finally
            {
                if (inStream != null)
                {
                    inStream.Close();
                }
            }
        }

        private void WriteToFile()
        {
            EncryptedLocalWriter outStream = new EncryptedLocalWriter(this.m_filename, encryptionkey, encryptioniv);

            // Writing in queue order lets the next LoadFromFile restore the same sending order.
            for (int count = 0; count < this.m_buffer.Count; count++)
            {
                outStream.WriteLine(JsonConvert.SerializeObject(this.m_buffer[count]));
            }

            outStream.Close();
        }

        #endregion
    }
}
