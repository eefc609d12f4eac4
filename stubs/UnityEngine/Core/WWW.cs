// Stand-in for the Unity engine's WWW (UnityEngine): a real GET over HTTP(S) (HttpClient) or file://. A relative URL ("/x" or no
// scheme), or one to a host other than this machine, goes to the environment variable UNITY_WWW_BASE_URL; without it the request
// fails like on a device offline.
// The request starts at construction; from the game's point of view it takes no simulated time: isDone (and a coroutine waiting
// on the WWW) waits for the real request to end, at most TimeoutSeconds.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		const string BaseUrlVariable = "UNITY_WWW_BASE_URL";
		const int TimeoutSeconds = 30;

		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };

		readonly Task m_task;
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		byte[] m_bytes = new byte[0];
		string m_error;

		public string url { get; }

		public WWW(string url)
		{
			this.url = url;
			string resolved = Resolve(url, out string problem);
			if (resolved == null)
			{
				m_error = problem;
				m_task = Task.CompletedTask;
				Debug.Log("WWW " + url + ": " + problem);
				return;
			}
			m_task = Task.Run(() => Fetch(resolved));
		}

		// This machine has no network beyond itself: a relative URL, or an absolute http(s) one to another host, goes to
		// UNITY_WWW_BASE_URL with its path and query; without the setting it fails like on a device offline.
		internal static string Resolve(string url, out string problem)
		{
			problem = null;
			Uri absolute = null;
			if (string.IsNullOrEmpty(url) || (url.Contains("://") && !Uri.TryCreate(url, UriKind.Absolute, out absolute)))
			{
				problem = "Malformed URL";
				return null;
			}
			if (absolute != null && (absolute.IsFile || absolute.IsLoopback))
				return url;
			if (absolute != null && absolute.Scheme != Uri.UriSchemeHttp && absolute.Scheme != Uri.UriSchemeHttps)
			{
				problem = "Unsupported protocol";
				return null;
			}
			string baseUrl = Environment.GetEnvironmentVariable(BaseUrlVariable);
			if (string.IsNullOrEmpty(baseUrl))
			{
				problem = "Cannot resolve destination host";
				return null;
			}
			return baseUrl.TrimEnd('/') + "/" + (absolute != null ? absolute.PathAndQuery : url).TrimStart('/');
		}

		async Task Fetch(string resolved)
		{
			try
			{
				if (resolved.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = new Uri(resolved).LocalPath;
					if (!File.Exists(path))
					{
						m_error = "Couldn't open file " + path;
						return;
					}
					m_bytes = await File.ReadAllBytesAsync(path, m_cancel.Token);
					return;
				}
				using (HttpResponseMessage r = await s_client.GetAsync(resolved, m_cancel.Token))
				{
					m_bytes = await r.Content.ReadAsByteArrayAsync(m_cancel.Token);
					if (!r.IsSuccessStatusCode)
						m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (OperationCanceledException)
			{
				m_error = m_cancel.IsCancellationRequested ? "Aborted" : "Request timeout";
			}
			catch (HttpRequestException e)
			{
				m_error = "Cannot connect to destination host (" + e.Message + ")";
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
		}

		void Wait()
		{
			if (m_task.IsCompleted)
				return;
			try
			{
				m_task.Wait(TimeSpan.FromSeconds(TimeoutSeconds + 5));
			}
			catch (AggregateException)
			{
			}
		}

		public bool isDone
		{
			get
			{
				Wait();
				return m_task.IsCompleted;
			}
		}

		public override bool keepWaiting => !isDone;

		public string error
		{
			get
			{
				Wait();
				return m_task.IsCompleted ? m_error : "Request timeout";
			}
		}

		public byte[] bytes
		{
			get
			{
				Wait();
				return m_bytes;
			}
		}

		public string text => TextAsset.Decode(bytes);

		/// <summary>A new texture from the downloaded image (a 2x2 texture when the bytes are no image).</summary>
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		public void Dispose()
		{
			if (!m_task.IsCompleted)
				m_cancel.Cancel();
		}
	}
}
