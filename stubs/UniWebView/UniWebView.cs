// Stand-in for the UniWebView plugin's web view component (global namespace): a device's native web view.
// No page is drawn; the view keeps its URL, history, shown state and settings in public members and raises
// its events as a device does: Load starts a page (OnPageStarted next frame, OnPageFinished with the HTTP
// status once a real GET answers), the back key (Escape) while shown is its own (scripts don't see it) and reports key code 4 and, with the back
// button enabled, goes back in history or asks OnShouldClose (true or no handler closes and destroys it).
// Tests drive the page side with SimulateMessage, SimulatePageStarted and SimulateCloseRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	// The Android key code the view reports for the back key.
	const int BackKeyCode = 4;

	public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void PageStartedDelegate(UniWebView webView, string url);
	public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string errorMessage);
	public delegate bool ShouldCloseDelegate(UniWebView webView);
	public delegate void KeyCodeReceivedDelegate(UniWebView webView, int keyCode);

	public event MessageReceivedDelegate OnMessageReceived;
	public event PageStartedDelegate OnPageStarted;
	/// <summary>Raised when a page answered: its HTTP status code and, for a status outside 2xx, the reason text.</summary>
	public event PageFinishedDelegate OnPageFinished;
	public event ShouldCloseDelegate OnShouldClose;
	public event KeyCodeReceivedDelegate OnKeyCodeReceived;

	static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

	// State, readable by the player and tests.
	public string Url { get; private set; }
	public bool IsShown { get; private set; }
	public bool ToolbarShown { get; private set; }
	public bool BackButtonEnabled { get; private set; } = true;
	public bool ZoomEnabled { get; private set; }
	public bool UseWideViewPort { get; private set; }
	/// <summary>Pages visited, the current one last.</summary>
	public readonly List<string> History = new List<string>();
	/// <summary>Every URL given to Load, in order.</summary>
	public readonly List<string> LoadedUrls = new List<string>();

	string pendingStart;
	Task<KeyValuePair<int, string>> pendingLoad;
	string pendingLoadUrl;

	public void Load(string url)
	{
		LoadedUrls.Add(url);
		Navigate(url);
	}

	public void Show(bool fade = false)
	{
		IsShown = true;
		Input.s_backKeyTakers.Add(this);
	}

	public void Hide(bool fade = false)
	{
		IsShown = false;
		Input.s_backKeyTakers.Remove(this);
	}

	public void SetShowToolbar(bool show, bool animated = false, bool onTop = true, bool adjustInset = false)
	{
		ToolbarShown = show;
	}

	public void SetBackButtonEnabled(bool enabled)
	{
		BackButtonEnabled = enabled;
	}

	public void SetZoomEnabled(bool enabled)
	{
		ZoomEnabled = enabled;
	}

	public void SetUseWideViewPort(bool use)
	{
		UseWideViewPort = use;
	}

	public bool CanGoBack
	{
		get { return History.Count > 1; }
	}

	/// <summary>Returns to the previous page of the history (which starts loading again), if there is one.</summary>
	public void GoBack()
	{
		if (!CanGoBack)
		{
			return;
		}
		History.RemoveAt(History.Count - 1);
		string previous = History[History.Count - 1];
		History.RemoveAt(History.Count - 1);
		Navigate(previous);
	}

	// ---- test-facing: what the page or the device would do ----

	/// <summary>The page sends "scheme://path?key=value&amp;..." (e.g. "uniwebview://close"): raises OnMessageReceived.</summary>
	public void SimulateMessage(string rawMessage)
	{
		if (this == null)
		{
			return;
		}
		UniWebViewMessage message = new UniWebViewMessage(rawMessage);
		if (OnMessageReceived != null)
		{
			OnMessageReceived(this, message);
		}
	}

	/// <summary>The page navigates to url (a link was followed): it enters the history and OnPageStarted is raised now.</summary>
	public void SimulatePageStarted(string url)
	{
		if (this == null)
		{
			return;
		}
		History.Add(url);
		Url = url;
		pendingStart = null;
		RaisePageStarted(url);
	}

	/// <summary>The device asks to close the view (e.g. its toolbar's close button): OnShouldClose decides.</summary>
	public void SimulateCloseRequest()
	{
		if (this == null)
		{
			return;
		}
		RequestClose();
	}

	// ---- device side ----

	void Navigate(string url)
	{
		History.Add(url);
		Url = url;
		pendingStart = url;
		pendingLoad = null;
	}

	void Update()
	{
		if (pendingStart != null)
		{
			string url = pendingStart;
			pendingStart = null;
			RaisePageStarted(url);
		}
		if (pendingLoad != null && pendingLoad.IsCompleted)
		{
			Task<KeyValuePair<int, string>> done = pendingLoad;
			pendingLoad = null;
			FinishLoad(done);
		}
		if (IsShown && Input.BackKeyDown)
		{
			BackKeyPressed();
		}
	}

	void RaisePageStarted(string url)
	{
		if (OnPageStarted != null)
		{
			OnPageStarted(this, url);
		}
		// A handler may have navigated elsewhere (GoBack, Load): then that page loads instead.
		if (this != null && Url == url && pendingStart == null)
		{
			pendingLoadUrl = url;
			pendingLoad = Fetch(url);
		}
	}

	void FinishLoad(Task<KeyValuePair<int, string>> done)
	{
		if (done.IsFaulted || done.IsCanceled)
		{
			// A page that cannot be reached reports an error, not a finished page.
			Exception e = done.Exception == null ? null : done.Exception.GetBaseException();
			string error = e == null ? "the load was cancelled" : e.Message;
			Debug.Log("UniWebView could not load " + pendingLoadUrl + ": " + error);
			return;
		}
		if (OnPageFinished != null)
		{
			OnPageFinished(this, done.Result.Key, done.Result.Value);
		}
	}

	void BackKeyPressed()
	{
		if (OnKeyCodeReceived != null)
		{
			OnKeyCodeReceived(this, BackKeyCode);
		}
		if (this == null || !BackButtonEnabled)
		{
			return;
		}
		if (CanGoBack)
		{
			GoBack();
		}
		else
		{
			RequestClose();
		}
	}

	void RequestClose()
	{
		bool close = true;
		if (OnShouldClose != null)
		{
			close = OnShouldClose(this);
		}
		if (close && this != null)
		{
			Hide();
			Destroy(this);
		}
	}

	static Task<KeyValuePair<int, string>> Fetch(string url)
	{
		Uri uri = Resolve(url);
		if (uri == null)
		{
			return Task.FromException<KeyValuePair<int, string>>(new InvalidOperationException("not a loadable URL: " + url));
		}
		if (uri.IsFile)
		{
			if (File.Exists(uri.LocalPath))
			{
				return Task.FromResult(new KeyValuePair<int, string>(200, string.Empty));
			}
			return Task.FromException<KeyValuePair<int, string>>(new FileNotFoundException("file not found: " + uri.LocalPath));
		}
		return Task.Run(async () =>
		{
			using (HttpResponseMessage response = await Http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead))
			{
				int status = (int)response.StatusCode;
				string reason = response.IsSuccessStatusCode ? string.Empty : (status + " " + response.ReasonPhrase);
				return new KeyValuePair<int, string>(status, reason);
			}
		});
	}

	// Resolved as WWW resolves it: only this machine is reached (UNITY_WWW_BASE_URL stands for every other host).
	static Uri Resolve(string url)
	{
		string resolved = UnityEngine.WWW.Resolve(url, out _);
		return resolved != null ? new Uri(resolved) : null;
	}

	protected internal override string EngineState()
	{
		return "webview " + (IsShown ? "shown" : "hidden") + " url=" + (Url ?? "-") + (ToolbarShown ? " toolbar" : string.Empty);
	}
}
