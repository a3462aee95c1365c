// Stand-in for the Adjust attribution SDK: the parts src/com/adjust/sdk/Adjust.cs and
// src/AdjustAdapter.cs call. No attribution service: start and trackEvent keep and print what they get.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }

    public enum AdjustLogLevel
    {
        Verbose,
        Debug,
        Info,
        Warn,
        Error
    }

    public class AdjustConfig
    {
        public string AppToken { get; }
        public AdjustEnvironment Environment { get; }
        public AdjustLogLevel LogLevel { get; private set; } = AdjustLogLevel.Info;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            AppToken = appToken;
            Environment = environment;
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            LogLevel = logLevel;
        }
    }

    public class AdjustEvent
    {
        public string EventToken { get; }

        public AdjustEvent(string eventToken)
        {
            EventToken = eventToken;
        }
    }

    public static class Adjust
    {
        private static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();

        /// <summary>The config given to the last start call, or null.</summary>
        public static AdjustConfig Config { get; private set; }

        /// <summary>Every event given to trackEvent, in order.</summary>
        public static IReadOnlyList<AdjustEvent> TrackedEvents => trackedEvents.AsReadOnly();

        public static void start(AdjustConfig adjustConfig)
        {
            Config = adjustConfig;
            Console.WriteLine("[Adjust] start appToken=" + adjustConfig.AppToken
                + " environment=" + adjustConfig.Environment + " logLevel=" + adjustConfig.LogLevel);
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            trackedEvents.Add(adjustEvent);
            Console.WriteLine("[Adjust] trackEvent " + adjustEvent.EventToken);
        }
    }

    /// <summary>A parsed JSON value (wraps a Newtonsoft JToken).</summary>
    public class JSONNode
    {
        public JToken Token { get; }

        public JSONNode(JToken token)
        {
            Token = token;
        }

        /// <summary>The value at the key, or null when this is not an object or the key is missing.</summary>
        public JSONNode this[string key]
        {
            get
            {
                JObject obj = Token as JObject;
                if (obj == null || !obj.TryGetValue(key, out JToken value))
                {
                    return null;
                }
                return new JSONNode(value);
            }
        }

        /// <summary>This node when it is a JSON object, otherwise null.</summary>
        public JSONNode AsObject => Token is JObject ? this : null;
    }

    public static class JSON
    {
        /// <summary>The parsed node, or null for null text or text that is not JSON.</summary>
        public static JSONNode Parse(string text)
        {
            if (text == null)
            {
                return null;
            }
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(text)))
                {
                    // Keep date-looking strings (timestamps) as the text they were.
                    reader.DateParseHandling = DateParseHandling.None;
                    JToken token = JToken.ReadFrom(reader);
                    if (reader.Read())
                    {
                        return null; // more text after the value
                    }
                    return new JSONNode(token);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    public static class AdjustUtils
    {
        public const string KeyAdid = "adid";
        public const string KeyMessage = "message";
        public const string KeyTimestamp = "timestamp";
        public const string KeyEventToken = "eventToken";
        public const string KeyJsonResponse = "jsonResponse";
        public const string KeyWillRetry = "willRetry";

        /// <summary>The text of the value at the key; null when missing, JSON null, an object or an array.</summary>
        public static string GetJsonString(JSONNode node, string key)
        {
            JSONNode value = node[key];
            if (value == null)
            {
                return null;
            }
            return ScalarText(value.Token);
        }

        /// <summary>
        /// Fills the dictionary from a JSON object node: nested objects become nested dictionaries,
        /// other values their text (arrays as compact JSON text). Anything but an object node adds nothing.
        /// </summary>
        public static void WriteJsonResponseDictionary(object node, Dictionary<string, object> dictionary)
        {
            JObject obj = (node as JSONNode)?.Token as JObject;
            if (obj == null)
            {
                return;
            }
            Fill(obj, dictionary);
        }

        /// <summary>The dictionary as compact JSON text.</summary>
        public static string GetJsonResponseCompact(Dictionary<string, object> dictionary)
        {
            return JsonConvert.SerializeObject(dictionary, Formatting.None);
        }

        private static void Fill(JObject obj, Dictionary<string, object> dictionary)
        {
            foreach (JProperty property in obj.Properties())
            {
                if (property.Value is JObject child)
                {
                    Dictionary<string, object> childDictionary = new Dictionary<string, object>();
                    Fill(child, childDictionary);
                    dictionary[property.Name] = childDictionary;
                }
                else if (property.Value is JArray)
                {
                    dictionary[property.Name] = property.Value.ToString(Formatting.None);
                }
                else
                {
                    dictionary[property.Name] = ScalarText(property.Value);
                }
            }
        }

        private static string ScalarText(JToken token)
        {
            if (token.Type == JTokenType.String)
            {
                return (string)token;
            }
            if (token is JValue && token.Type != JTokenType.Null)
            {
                return token.ToString(Formatting.None); // numbers and true/false as written in JSON
            }
            return null;
        }
    }
}
