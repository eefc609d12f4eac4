using System;
using UnityEngine;

/// <summary>
/// Shows a web page full screen on a UniWebView. The page closes it with a "close" message
/// (uniwebviewcallback), the back key or the view's close request; then the view is destroyed and
/// the caller's onClosed runs.
/// </summary>
public class WK_WebView : WonderSingletonLazy<WK_WebView>
{
	private const int BackKeyCode = 4;

	private UniWebView webView = null;
	private Action onClosed = null;

	/// <summary>
	/// A page already shown is closed first (its onClosed runs); each page gets a fresh view.
	/// </summary>
	public void ShowWebview(string url, Action _onClosed)
	{
		HideWebview();

		GameObject viewObject = new GameObject("WK_WebView_UniWebView");
		viewObject.transform.SetParent(transform, false);

		webView = viewObject.AddComponent<UniWebView>();
		webView.OnMessageReceived += OnReceivedMessage;
		webView.OnShouldClose += OnWebViewShouldClose;
		webView.OnKeyCodeReceived += OnKeyCodeReceived;
		webView.OnPageStarted += OnLoadStarted;
		// The back key is handled here, so the view never goes back through its history by itself.
		webView.SetBackButtonEnabled(false);

		onClosed = _onClosed;

		webView.Load(url);
		webView.Show(true);
	}

	private void OnReceivedMessage(UniWebView _webView, UniWebViewMessage _message)
	{
		if (string.Equals(_message.Path, "close"))
		{
			HideWebview();
		}
	}

	private bool OnWebViewShouldClose(UniWebView _webView)
	{
		HideWebview();
		// The view is destroyed here, so it must not close itself as well.
		return false;
	}

	private void OnKeyCodeReceived(UniWebView _webView, int _keyCode)
	{
		if (_keyCode == BackKeyCode)
		{
			HideWebview();
		}
	}

	private void OnLoadStarted(UniWebView _webView, string _url)
	{
		// Store pages open in the store app; the view stays on the page that linked there.
		if (_url.Contains("play.google"))
		{
			_webView.GoBack();
			Application.OpenURL(_url);
		}
	}

	private void HideWebview()
	{
		if (webView == null)
		{
			return;
		}

		UniWebView closing = webView;
		webView = null;
		closing.Hide(true);
		Destroy(closing.gameObject);

		Action closed = onClosed;
		onClosed = null;
		if (closed != null)
		{
			closed();
		}
	}
}
