/*
 * Settings for the analytics SDK, filled in through chained setters that each return the same
 * instance. Device, OS, time zone, SDK version and endpoint get defaults at construction. GA.Init
 * requires the application id, user id and application version to be set.
 */
using System;
using System.Collections.Generic;
using BrasaBex;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GAConfig
{
    private const string SDK_VERSION = "0.0.11";
    private const string ANALYTICS_URL = "http://analytics.example/prototype/";

    public Mode Mode;
    public string UserUniqueId;
    public string IDFA;
    public string ApplicationId;
    public string ApplicationVersion;
    public string Device = SystemInfo.deviceModel;
    public string OS = SystemInfo.operatingSystem;
    /// <summary>
    /// The offset is captured once, when the config is created, as TimeSpan text; a UTC-3 zone, for
    /// example, gives "-03:00:00".
    /// </summary>
    public string Timezone = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).ToString();
    public string SDKVersion = SDK_VERSION;
    public string AnalyticsEndpoint = ANALYTICS_URL;
    /// <summary>
    /// Values are stored as functions rather than strings, so each value is produced whenever its
    /// function is invoked, not when it is registered.
    /// </summary>
    public Dictionary<string, Func<string>> PayloadAdditions = new Dictionary<string, Func<string>>();

    public GAConfig()
    {
        
    }

    public GAConfig SetApplicationId(string appId)
    {
        this.ApplicationId = appId;
        return this;
    }

    public GAConfig SetMode(Mode mode)
    {
        this.Mode = mode;
        return this;
    }

    public GAConfig SetUserId(string userId)
    {
        this.UserUniqueId = userId;
        return this;
    }

    public GAConfig SetIDFA(string idfa)
    {
        this.IDFA = idfa;
        return this;
    }

    public GAConfig SetApplicationVersion(string applicationVersion)
    {
        this.ApplicationVersion = applicationVersion;
        return this;
    }

    public GAConfig AddToPayload(string key, Func<string> valueMethod)
    {
        // Dictionary.Add throws ArgumentException on a repeated key, so each key can be added only
        // once.
        this.PayloadAdditions.Add(key, valueMethod);
        return this;
    }

    public const Mode DEBUG = Mode.DEBUG;
    public const Mode PROD = Mode.PROD;
}
