/*
 * Hosts a UniWebView for the more-apps page along with a blocking background image. The page is
 * loaded on the first ShowWebview after each hide. HideWebview destroys the web view and creates a
 * fresh one from a Resources prefab with the same handlers, so the next show starts from a clean
 * page.
 */
using UnityEngine;
using UnityEngine.UI;

public class WK_MoreAppsWebView : MonoBehaviour
{
	private UniWebView uniWebView		= null;
	private Image blockBackground		= null;
	private string url					= null;
	private bool wasLoaded				= false;

	void Start ()
	{
		this.blockBackground	= this.GetComponent<Image>();
		this.uniWebView			= this.GetComponent<UniWebView>();
		this.uniWebView.OnMessageReceived		+= OnReceivedMessage;
		this.uniWebView.OnShouldClose			+= OnWebViewShouldClose;
		this.uniWebView.OnPageFinished			+= OnLoadComplete;
		this.uniWebView.OnPageStarted			+= OnLoadStarted;
		this.uniWebView.SetBackButtonEnabled( false );
		this.uniWebView.OnKeyCodeReceived		+= this.OnKeyCodeRecieved;

		this.url					= string.Empty + WonderSingletonLazy<WK_Helper>.Instance.GetRemoteWebcallParameters() + "&topbanner=true&orientation=landscape";
    }

	private void OnKeyCodeRecieved( UniWebView _webView, int _keyCode )
	{
		if (_keyCode == 4) // back button pressed
		{
			this.HideWebview();
		}
	}

	void OnLoadStarted( UniWebView webView, string url )
	{
		// Play Store links are handed to the system instead of the web view, which steps back to
		// the page it was on.
		if( url.Contains("play.google") )
		{
			this.uniWebView.GoBack();
			Application.OpenURL( url );
		}
	}

    void OnReceivedMessage(UniWebView _webView, UniWebViewMessage _message)
    {
        if (string.Equals(_message.Path, "close"))
        {
			this.HideWebview ();
        }
    }

    bool OnWebViewShouldClose(UniWebView _webView)
    {
		this.HideWebview ();
        // Returning false keeps UniWebView from closing itself; HideWebview replaces the instance
        // instead.
        return false;
    }

    void OnLoadComplete(UniWebView _webView, int _statusCode, string _errorMessage)
	{
	    // Any status outside 200-299 is an error: 404/100 gives 4, while 204/100 gives 2.
	    bool isError = (_statusCode / 100) != 2;

		if (!isError) {
			Debug.Log ("More Apps Web View Loading Complete");
		} else {
			Debug.LogError ("Something wrong in webview loading: " + _errorMessage);
		}
	}

	public void ShowWebview()
	{
		if (this.wasLoaded == false)
		{
			this.wasLoaded = true;
			this.uniWebView.Load( url );
		}

		this.uniWebView.Show( true );
		this.uniWebView.SetShowToolbar( true, true, true, true );
		this.blockBackground.enabled = true;
	}

	public void HideWebview()
	{
		this.DestroyUniWebView();
		this.wasLoaded = false;
		this.InstantiateNewUniWebView();
		this.blockBackground.enabled = false;
	}

	private void DestroyUniWebView()
	{
		// When the web view sits on this object only the component is destroyed, so this script
		// survives; otherwise its whole child object is destroyed.
		if( this.uniWebView.gameObject == this.gameObject )
			Destroy( this.uniWebView );
		else
			Destroy( this.uniWebView.gameObject );
	}

	private void InstantiateNewUniWebView()
	{
		this.uniWebView = Instantiate(Resources.Load<UniWebView>("ralrenix/MoreApps/MoreAppsUniWebView"), this.transform );
		this.uniWebView.OnMessageReceived		+= OnReceivedMessage;
		this.uniWebView.OnShouldClose			+= OnWebViewShouldClose;
		this.uniWebView.OnPageFinished			+= OnLoadComplete;
		this.uniWebView.OnPageStarted			+= OnLoadStarted;
		this.uniWebView.SetBackButtonEnabled( false );
		this.uniWebView.OnKeyCodeReceived		+= this.OnKeyCodeRecieved;
	}
}
