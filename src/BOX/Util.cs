/*
 * Converts the current time or a given DateTime to whole seconds since the Unix epoch, in UTC.
 */
using System;
using UnityEngine;

namespace BOX
{
    public static class Util
    {
        private static readonly System.DateTime unixstart = new System.DateTime(1970, 1, 1);

        public static long GetTime()
        {
            // The cast to long drops any fraction of a second.
            return (long)System.DateTime.UtcNow.Subtract(unixstart).TotalSeconds;
        }

        public static long GetTimestampFromDateTime(System.DateTime timestamp)
        {
            return (long)timestamp.ToUniversalTime().Subtract(unixstart).TotalSeconds;
        }
    }
}
