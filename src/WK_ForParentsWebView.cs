/*
 * Sets up the UniWebView on this object and routes the back key, a "close" message and close
 * requests to one hide routine. That routine hides the view and loads the LevelSelection scene
 * once.
 */
using UnityEngine;
using System;

public class WK_ForParentsWebView : MonoBehaviour {

	private const int BackKeyCode = 4;

	private UniWebView uniWebView;
	private bool isHiding=false;
	private void Start(){
		uniWebView = GetComponent<UniWebView>();
		uniWebView.SetZoomEnabled(true);
		uniWebView.SetUseWideViewPort(true);
		uniWebView.OnMessageReceived += OnReceivedMessage;
		uniWebView.OnShouldClose += OnWebViewShouldClose;
		uniWebView.OnKeyCodeReceived+= OnKeyCodeRecieved;
	}

	private void OnKeyCodeRecieved(UniWebView webView, int keyCode)
	{
		if(keyCode==BackKeyCode)
		{
			HideWebview();
		}
	}
	void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {

		if (string.Equals(message.Path, "close")) {
			HideWebview();
		}

	}

	bool OnWebViewShouldClose(UniWebView webView) {

		HideWebview();
		// Returning false stops the view from closing itself; HideWebview handles hiding and the
		// scene change.
		return false;
	}

	public void HideWebview(){
		// isHiding is never reset, so several triggers, such as the back key plus a close message,
		// load the scene only once.
		if(isHiding)
			return;
		isHiding=true;
		uniWebView.Hide(true);
		UnityEngine.SceneManagement.SceneManager.LoadScene("LevelSelection");
	}
}
