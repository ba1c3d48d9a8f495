/*
 * Sends tracked events to the data warehouse. Each event is serialized and queued when tracked; a
 * coroutine on the host logs in with name and password for a token when it has none, then posts
 * the queued events as one JSON array. A 401 drops the token, so the next try logs in again; a
 * network error keeps the events for another try a few seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DalleMex.Libraries.EventTracking.DWHEvents;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
using UnityEngine.Networking;

namespace DalleMex.Libraries.EventTracking
{
    public class ColibriClient
    {
        private const float RetryDelay = 5f;

        public bool Verbose;

        private readonly MonoBehaviour host;
        private readonly string url;
        private readonly string name;
        private readonly string password;
        private readonly List<Dictionary<string, object>> queue = new List<Dictionary<string, object>>();
        private string token;
        private bool sending;

        public ColibriClient(MonoBehaviour host, string url, string name, string password)
        {
            this.host = host;
            this.url = url;
            this.name = name;
            this.password = password;
        }

        public void TrackEvent(DWHEvent dwhEvent)
        {
            queue.Add(dwhEvent.Serialize());
            if (!sending)
            {
                sending = true;
                host.StartCoroutine(Send());
            }
        }

        private IEnumerator Send()
        {
            while (queue.Count > 0)
            {
                var freshToken = token == null;
                if (freshToken)
                {
                    var authForm = new WWWForm();
                    authForm.AddField("name", name);
                    authForm.AddField("password", password);
                    var auth = UnityWebRequest.Post(url + "/auth", authForm);
                    yield return auth.SendWebRequest();
                    Log("auth", auth);
                    token = auth.isNetworkError || auth.isHttpError ? null : ReadToken(auth.downloadHandler.text);
                    if (token == null)
                    {
                        yield return new WaitForSeconds(RetryDelay);
                        continue;
                    }
                }

                var count = queue.Count;
                var events = JsonConvert.SerializeObject(queue.GetRange(0, count), new StringEnumConverter());
                var form = new WWWForm();
                form.AddField("token", token);
                form.AddField("events", events);
                var request = UnityWebRequest.Post(url + "/events", form);
                yield return request.SendWebRequest();
                Log("events " + events, request);

                if (request.responseCode == 401)
                {
                    // Dropped so that the next try logs in again; a token refused right after the
                    // login waits like a network error.
                    token = null;
                    if (freshToken)
                        yield return new WaitForSeconds(RetryDelay);
                }
                else if (request.isNetworkError || request.responseCode >= 500)
                {
                    yield return new WaitForSeconds(RetryDelay);
                }
                else
                {
                    if (request.isHttpError)
                        Debug.LogWarning("ColibriClient: " + count + " events refused: " + request.error);
                    queue.RemoveRange(0, count);
                }
            }

            sending = false;
        }

        private static string ReadToken(string text)
        {
            try
            {
                var response = JsonUtility.FromJson<AuthResponse>(text);
                return string.IsNullOrEmpty(response.token) ? null : response.token;
            }
            catch (Exception e)
            {
                Debug.LogWarning("ColibriClient: bad auth response: " + e.Message);
                return null;
            }
        }

        private void Log(string what, UnityWebRequest request)
        {
            if (Verbose)
                Debug.Log("ColibriClient " + what + " -> " + request.responseCode + " " + (request.isNetworkError ? request.error : request.downloadHandler.text));
        }
    }
}
