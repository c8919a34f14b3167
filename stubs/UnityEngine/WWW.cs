// Stand-in for the Unity engine: WWW, a real HTTP POST run in the background.
// HttpClient's default handler honours the http_proxy / HTTP_PROXY setting (read once, at the first request).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient();

		string _text;
		string _error;
		volatile bool _isDone;

		public WWW(string url, WWWForm form)
		{
			HttpContent content = form.CreateContent();
			Task.Run(() => Post(url, content));
		}

		async Task Post(string url, HttpContent content)
		{
			try
			{
				using (HttpResponseMessage reply = await client.PostAsync(url, content).ConfigureAwait(false))
				{
					_text = await reply.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!reply.IsSuccessStatusCode)
						_error = (int)reply.StatusCode + " " + (reply.ReasonPhrase ?? reply.StatusCode.ToString());
				}
			}
			catch (Exception e)
			{
				_error = e.Message;
			}
			finally
			{
				content.Dispose();
				_isDone = true;
			}
		}

		// The reply body ("" until done or when the request failed).
		public string text { get { return _isDone ? _text ?? string.Empty : string.Empty; } }

		// Null on success; the exception's message, or the HTTP status as "404 Not Found", on failure.
		public string error { get { return _isDone ? _error : null; } }

		// The coroutine scheduler waits on this while a coroutine yields the WWW.
		public bool isDone { get { return _isDone; } }
	}
}
