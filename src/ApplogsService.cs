/*
 * Uploads warnings and errors from Unity's log stream to a remote log endpoint. When settings
 * enable it, Start builds the endpoint URL and subscribes HandleLog to
 * Application.logMessageReceived. Each qualifying message becomes a JSON record, posted by its own
 * coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;


public class ApplogsService : MonoBehaviour
{
	private string Url;
	private bool LogResult = false;
	
	void Start ()
	{
		var settings = MainApp.GameSettingsData.ExternalServicesData.ApplogsSettings;
	    if (settings.Enabled)
	    {
	        // Project and Type travel as query parameters, while the record itself goes in the
	        // POST body under the LOG form field.
	        Url = $"{settings.UrlEndpoint}/?PROJECT={settings.Project}&TYPE={settings.Type}";
	        Application.logMessageReceived += HandleLog;
	    }

	}
	public void Log(string logString, string stackTrace,  LogType type)
	{
		HandleLog(logString, stackTrace, type);
	}

	void HandleLog(string logString, string stackTrace, LogType type)
	{
		var shouldUpload = false;
		var code = "info";
		// Errors, exceptions and asserts map to code error, and warnings map to warning; plain Log
		// messages are never uploaded.
		if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
		{
			code = "error";
			shouldUpload = true;
		}
		else if (type == LogType.Warning)
		{
			code = "warning";
			shouldUpload = true;
		}

		if (shouldUpload)
		{
			var data = new System.Collections.Generic.Dictionary<string, object>
			{
				{"platform", SystemInfo.operatingSystemFamily},
				{"playerId", MainApp.Model.GameData.PlayerId},
				{"clientVersion", Application.version},
				{"info", logString},
				{"description", stackTrace},
				{"name", string.Empty},
				{"code", code},
				{"created", ServerTime.GetTimestamp()},
			};
			StartCoroutine(SendData(JsonConvert.SerializeObject(data)));
		}
	}
	IEnumerator SendData(string data)
	{
		WWWForm form = new WWWForm();
		form.AddField("LOG", data);

		var webRequest = UnityWebRequest.Post(Url, form);
		yield return webRequest.SendWebRequest();

		if (LogResult)
		{
			if (webRequest.isNetworkError || webRequest.isHttpError)
			{
				// print writes at LogType.Log, which HandleLog ignores, so reporting the result
				// cannot trigger another upload.
				print(webRequest.error);
			}
			else
			{
				print(webRequest.downloadHandler.text);
			}
		}
		webRequest.Dispose();
	}
}
