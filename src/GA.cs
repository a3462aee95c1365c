/*
 * Static entry point for analytics. Init validates a GAConfig and creates one shared GAnalytics
 * instance, and TrackEvent and TrackRevenue forward to that instance. When Init has not succeeded,
 * the tracking calls log an error instead. Only the first valid Init takes effect; later calls are
 * ignored with a warning.
 */
using System.Collections.Generic;
using BrasaBex;
using UnityEngine;

public static class GA
{
    private static GAnalytics _analytics = null;

    public static void Init(GAConfig config)
    {
        // An invalid config leaves _analytics null, so Init can be called again with a corrected
        // config.
        if (IsValidConfig(config))
        {
            if (_analytics == null)
            {
                _analytics = new GAnalytics(config);
            }
            else
            {
                Debug.LogWarning("[GA] Already initialized, no action taken.");
            }
        }
        else
        {
            Debug.LogError("[GA] Invalid configuration provided.");
        }
    }

    public static void TrackEvent(string eventType, Dictionary<string, string> parameters = null)
    {
        // Events tracked before a successful Init are dropped, not queued.
        if (_analytics != null)
        {
            _analytics.TrackEvent(eventType, parameters);
        }
        else
        {
            Debug.LogError("[GA] SDK has not been initialized. Initialize it first with BrasaBex.Init().");
        }
    }

    public static void TrackRevenue(int amount, Dictionary<string, string> parameters = null)
    {
        if (_analytics != null)
        {
            _analytics.TrackRevenue(amount, parameters);
        }
        else
        {
            Debug.LogError("[GA] SDK has not been initialized. Initialize it first with BrasaBex.Init().");
        }
    }

    /// <summary>
    /// Checks the application id, then the user id, then the version, and logs only the first one
    /// that is null or empty. The config itself must be non-null, or reading its fields throws.
    /// </summary>
    private static bool IsValidConfig(GAConfig config)
    {
        if (string.IsNullOrEmpty(config.ApplicationId))
        {
            Debug.LogError("[GA, Config] Config does not provide an application identifier.");
            return false;
        }

        if (string.IsNullOrEmpty(config.UserUniqueId))
        {
            Debug.LogError("[GA, Config] Config does not provide a unique user identifier.");
            return false;
        }

        if (string.IsNullOrEmpty(config.ApplicationVersion))
        {
            Debug.LogError("[GA, Config] Config does not provide an Application Version, events will not be logged without a version.");
            return false;
        }

        return true;
    }
}
