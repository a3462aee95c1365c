/*
 * Helpers and result types for a mobile attribution SDK. They turn an environment value into
 * lowercase text and parse the SDK's JSON callbacks into event-success, session-success and
 * session-failure objects. Each result type fills its string fields from known keys and copies the
 * nested JSON response into a dictionary through AdjustUtils, which also renders that dictionary
 * back as compact text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public static class AdjustEnvironmentExtension
    {
        /// <summary>
        /// Values outside the two known members map to "unknown" instead of throwing.
        /// </summary>
        public static string lowercaseToString(this AdjustEnvironment adjustEnvironment)
        {
            switch (adjustEnvironment)
            {
                case AdjustEnvironment.Sandbox:
                    return "sandbox";
                case AdjustEnvironment.Production:
                    return "production";
                default:
                    return "unknown";
            }
        }
    }

    /// <summary>
    /// The parameterless constructor leaves every property at its default so the object can be
    /// filled by hand.
    /// </summary>
    public class AdjustEventSuccess
    {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public string EventToken { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        public AdjustEventSuccess()
        {

        }

        public AdjustEventSuccess(string jsonString)
        {
            // If parsing yields null, every property keeps its default and JsonResponse stays
            // null.
            var jsonNode = JSON.Parse(jsonString);
            if (jsonNode == null)
            {
                return;
            }

            this.Adid = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyTimestamp);
            this.EventToken = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyEventToken);

            // JsonResponse is filled only when the response key is present and holds a JSON
            // object; otherwise it stays null, and callers of GetJsonResponse see whatever
            // AdjustUtils returns for null.
            var jsonResponseNode = jsonNode[AdjustUtils.KeyJsonResponse];
            if (jsonResponseNode == null)
            {
                return;
            }
            var jsonObjectResponse = jsonResponseNode.AsObject;
            if (jsonObjectResponse == null)
            {
                return;
            }

            this.JsonResponse = new Dictionary<string, object>();

            AdjustUtils.WriteJsonResponseDictionary(jsonObjectResponse, this.JsonResponse);
        }

        /// <summary>
        /// Replaces any existing JsonResponse with a fresh dictionary built from a separate JSON
        /// string, leaving the other properties untouched.
        /// </summary>
        public void BuildJsonResponseFromString(string jsonResponseString)
        {
            var jsonNode = JSON.Parse(jsonResponseString);
            if (jsonNode == null)
            {
                return;
            }

            this.JsonResponse = new Dictionary<string, object>();

            AdjustUtils.WriteJsonResponseDictionary(jsonNode.AsObject, this.JsonResponse);
        }

        public string GetJsonResponse()
        {
            return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
        }
    }

    /// <summary>
    /// Same parsing steps as AdjustEventSuccess, with WillRetry in place of an event token.
    /// </summary>
    public class AdjustSessionFailure
    {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public bool WillRetry { get; set; }

        public Dictionary<string, object> JsonResponse { get; set; }

        public AdjustSessionFailure()
        {

        }

        public AdjustSessionFailure(string jsonString)
        {
            var jsonNode = JSON.Parse(jsonString);
            if (jsonNode == null)
            {
                return;
            }

            this.Adid = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyTimestamp);
            // Convert.ToBoolean treats a null string as false, accepts "true" or "false" in any
            // case, and throws FormatException for any other text.
            this.WillRetry = Convert.ToBoolean(AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyWillRetry));

            var jsonResponseNode = jsonNode[AdjustUtils.KeyJsonResponse];
            if (jsonResponseNode == null)
            {
                return;
            }
            var jsonObjectResponse = jsonResponseNode.AsObject;
            if (jsonObjectResponse == null)
            {
                return;
            }

            this.JsonResponse = new Dictionary<string, object>();

            AdjustUtils.WriteJsonResponseDictionary(jsonObjectResponse, this.JsonResponse);
        }

        public void BuildJsonResponseFromString(string jsonResponseString)
        {
            var jsonNode = JSON.Parse(jsonResponseString);
            if (jsonNode == null)
            {
                return;
            }

            this.JsonResponse = new Dictionary<string, object>();

            AdjustUtils.WriteJsonResponseDictionary(jsonNode.AsObject, this.JsonResponse);
        }

        public string GetJsonResponse()
        {
            return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
        }
    }

    /// <summary>
    /// Same parsing steps as AdjustEventSuccess, but without an event token.
    /// </summary>
    public class AdjustSessionSuccess
    {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        public AdjustSessionSuccess()
        {

        }

        public AdjustSessionSuccess(string jsonString)
        {
            var jsonNode = JSON.Parse(jsonString);
            if (jsonNode == null)
            {
                return;
            }

            this.Adid = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyAdid);
            this.Message = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyMessage);
            this.Timestamp = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyTimestamp);

            var jsonResponseNode = jsonNode[AdjustUtils.KeyJsonResponse];
            if (jsonResponseNode == null)
            {
                return;
            }
            var jsonObjectResponse = jsonResponseNode.AsObject;
            if (jsonObjectResponse == null)
            {
                return;
            }

            this.JsonResponse = new Dictionary<string, object>();

            AdjustUtils.WriteJsonResponseDictionary(jsonObjectResponse, this.JsonResponse);
        }

        public void BuildJsonResponseFromString(string jsonResponseString)
        {
            var jsonNode = JSON.Parse(jsonResponseString);
            if (jsonNode == null)
            {
                return;
            }

            this.JsonResponse = new Dictionary<string, object>();

            AdjustUtils.WriteJsonResponseDictionary(jsonNode.AsObject, this.JsonResponse);
        }

        public string GetJsonResponse()
        {
            return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
        }
    }

}
