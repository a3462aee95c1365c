using System;
using System.Collections.Generic;

namespace BrasaBex
{
    /// <summary>
    /// One analytics event as queued, sent as JSON and stored in the buffer file: what happened,
    /// when, and who sent it, with the config's payload additions as they were when it was made.
    /// </summary>
    public class Event
    {
        public EventType Type;
        public string Name;
        public Dictionary<string, string> Parameters;
        public int Amount;
        /// <summary>
        /// Unix time in whole UTC seconds.
        /// </summary>
        public long Time;

        public string ApplicationId;
        public string ApplicationVersion;
        public string UserId;
        public string IDFA;
        public Mode Mode;
        public string Device;
        public string OS;
        public string Timezone;
        public string SDKVersion;
        public Dictionary<string, string> PayloadAdditions;

        /// <summary>
        /// For JsonConvert reading an event back.
        /// </summary>
        public Event()
        {
        }

        /// <summary>
        /// Calls each of the config's payload addition functions now.
        /// </summary>
        public Event(GAConfig config, EventType type, string name, Dictionary<string, string> parameters, int amount)
        {
            this.Type = type;
            this.Name = name;
            this.Parameters = parameters;
            this.Amount = amount;
            this.Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            this.ApplicationId = config.ApplicationId;
            this.ApplicationVersion = config.ApplicationVersion;
            this.UserId = config.UserUniqueId;
            this.IDFA = config.IDFA;
            this.Mode = config.Mode;
            this.Device = config.Device;
            this.OS = config.OS;
            this.Timezone = config.Timezone;
            this.SDKVersion = config.SDKVersion;

            this.PayloadAdditions = new Dictionary<string, string>();
            foreach (KeyValuePair<string, Func<string>> addition in config.PayloadAdditions)
            {
                this.PayloadAdditions[addition.Key] = addition.Value();
            }
        }
    }
}
