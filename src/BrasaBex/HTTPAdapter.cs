/*
 * Posts one analytics event as a UTF-8 JSON body to the configured endpoint, runs the request as a
 * coroutine hosted by the SceneAdapter, and reports the outcome through the success or failure
 * callback.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;

namespace BrasaBex
{
    public static class HTTPAdapter
    {
        private const int TIMEOUT = 5;

        public static void SendEvent(SceneAdapter adapter, GAConfig config, Event anEvent, Action onSuccess, Action onFailure)
        {
            adapter.AttachCoroutine(SendEvent(config, anEvent, onSuccess, onFailure));
        }

        private static IEnumerator SendEvent(GAConfig config, Event anEvent, Action onSuccess, Action onFailure)
        {
            WWW www = new WWW(config.AnalyticsEndpoint, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(anEvent)));

            while (!www.isDone)
            {
                yield return null;
            }

            // Success needs both no transport error and a response body of exactly "ok"; any other
            // body counts as failure and keeps the event queued.
            if (www.error == null && www.text == "ok")
            {
                onSuccess();
            }
            else
            {
                Debug.LogWarning("[GA, HTTP] There was an error sending event, event will be buffered in local storage. Details: " + www.error);
                onFailure();
            }
        }
    }
}
