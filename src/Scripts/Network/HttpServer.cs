/*
 * Posts forms over one shared HttpClient; a coroutine checks the task once a frame, so the
 * callback gets the body on the main thread, while a failed request is logged and the callback is
 * never called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

public class HttpServer : MonoBehaviour
{
	public delegate void Callback(string result);

	static readonly HttpClient httpClient = new HttpClient();

	// Posts the form to the url; the answer's body goes to the callback on the main thread.
	public void POST(string url, Dictionary<string, string> form, Callback callback)
	{
		StartCoroutine(DoPost(url, form, callback));
	}

	IEnumerator DoPost(string url, Dictionary<string, string> form, Callback callback)
	{
		Task<string> task = Post(url, form);
		while (!task.IsCompleted)
		{
			yield return null;
		}
		if (task.IsFaulted)
		{
			Debug.LogError(string.Format("POST {0} failed: {1}", url, task.Exception.GetBaseException().Message));
		}
		else if (callback != null)
		{
			callback(task.Result);
		}
	}

	async Task<string> Post(string url, Dictionary<string, string> form)
	{
		HttpResponseMessage response = await httpClient.PostAsync(url, new FormUrlEncodedContent(form));
		// A non-success status throws here, so it ends as a faulted task and is logged.
		response.EnsureSuccessStatusCode();
		return await response.Content.ReadAsStringAsync();
	}
}
