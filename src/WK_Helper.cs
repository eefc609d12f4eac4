/*
 * Gathers device, platform and locale queries into one singleton component (via
 * WonderSingletonLazy), mostly by calling an Android Java helper class through JNI or by reading
 * Unity's Screen, SystemInfo and PlayerPrefs. Update samples the frame rate every frame, and the
 * device-speed tiers read that same rolling measurement. Language and country codes from the Java
 * side are normalised by GetLanguageCode and feed both GetLanguage and the query string for remote
 * web calls. The pause, focus and quit callbacks work together to keep the first-launch flag in
 * PlayerPrefs true for the whole first session.
 */
#define trace

using UnityEngine;
using System;
using System.Globalization;
using System.Runtime.InteropServices;

public class WK_Helper : WonderSingletonLazy<WK_Helper>
{
    private const string FIRST_TIME_LAUNCHED_KEY = "FIRST_TIME_LAUNCHED";
    public const string APP_ID = "<your-appsflyer-id>";
	public const string APP_REMOTE_ID = "<your-appsflyer-id>";

    

    [DllImport("__Internal")]
    private static extern void _wk_disableMuteButton();



    /// <summary>
    /// Rolling frame-rate state owned by CurrentFPS: the sum of per-frame rates and the frame count
    /// since the last readout, plus the seconds left before the next one. _timeLeft starts at 0, so
    /// the first call produces a readout at once.
    /// </summary>
    protected float _framesAccumulated = 0f;
	protected float _framesDrawnInTheInterval = 0f;
	protected float _timeLeft; // Left time for current interval
	protected float UpdateInterval = 0.05f; // How often should the number be updated
	
	private int _currentFPS = -1;

    /// <summary>
    /// Sampling here every frame keeps the readout current even when no device check is asking for
    /// it.
    /// </summary>
    void Update()
	{
		CurrentFPS();
	}

    /// <summary>
    /// Starts as an empty delegate so OnApplicationFocus can invoke it without a null check;
    /// OnApplicationPause adds one-shot handlers to it.
    /// </summary>
    private System.Action handleResumeFromPause = () => { };

    /// <summary>
    /// Insets the rect by 88 units on the left and right. IsiPhoneX returns false here, so the
    /// method returns without changing the rect.
    /// </summary>
    public void ArrangeForiPhoneX(RectTransform _t)
    {
        if (!IsiPhoneX()) return;

        _t.offsetMin = new Vector2(88, 0);
        _t.offsetMax = new Vector2(-88, 0);
    }

	public bool IsiPhoneX()
	{
		return false;
	}

	public bool IsiOS()
	{
		return false;
	}

	public bool IsRetinaDisplayNormal()
	{
        UnityEngine.Debug.LogWarning("Not save on new iOS devices! Screen.dpi returns 0 on new ios devices with A11 SoC. Tested with Unity 5.6.4p2");

		return Screen.dpi > 250;
	}
	
	public bool IsRetinaDisplayHigh()
	{
        UnityEngine.Debug.LogWarning("Not save on new iOS devices! Screen.dpi returns 0 on new ios devices with A11 SoC. Tested with Unity 5.6.4p2");

        return Screen.dpi > 350;
	}
	
	public bool IsPhone()
	{
        UnityEngine.Debug.LogWarning("Not save on new iOS devices! Screen.dpi returns 0 on new ios devices with A11 SoC. Tested with Unity 5.6.4p2");
        Resolution _resolution = Screen.currentResolution;
		// A display counts as a phone only if its long side is at most 1920 pixels and it reports
		// more than 300 dpi, e.g. 1920x1080 at 420 dpi.
		bool isPhoneResolution = Mathf.Max(_resolution.width, _resolution.height) <= 1920;
		bool isHighDpi = Screen.dpi>300;
		return(isPhoneResolution && isHighDpi);
	}
	
	public static float getScreenAspectRatio()
	{
		// Divides the long side by the short side, so the result ignores orientation and is at
		// least 1; 1920x1080 gives 1.78. Uses the window size, unlike IsWidescreen.
		return (float)Mathf.Max(Screen.width, Screen.height) / (float)Mathf.Min(Screen.width, Screen.height);
	}
	
	public bool IsWidescreen()
	{
		Resolution _resolution = new Resolution(); //initialize here to get access to struct
		_resolution = Screen.currentResolution;

		float aspectRatio = (float)Mathf.Max(_resolution.width, _resolution.height) / (float)Mathf.Min(_resolution.width, _resolution.height);
		// With the 1.4 cut-off, 1024x768 (1.33) is not widescreen while 1136x640 (1.78) is.
		return aspectRatio > 1.4f;
	}

	public bool Is35InchPhone()
	{
        return false;
	}

	public bool IsAndroid()
	{
		return true;
	}

	public int GetAndroidAPILevel()
	{
		// Reads android.os.Build.VERSION.SDK_INT through JNI, so this only works when running on
		// Android.
		UnityEngine.AndroidJavaClass buildVersion = new UnityEngine.AndroidJavaClass("android.os.Build$VERSION");
 		return buildVersion.GetStatic<int>("SDK_INT");
	}
	
	public string DeviceName()
	{
        return "unknown";
	}
	
	public bool IsVerySlowDevice()
	{
		 // The tiers overlap: a device under 10 fps is also slow and mid. Each CurrentFPS call
		 // made from these checks also adds one frame sample.
		 return CurrentFPS() < 10 || SystemInfo.processorCount < 4;
	}
	
	public bool IsSlowDevice()
	{
        return CurrentFPS() < 16;
	}
	
	public bool IsMidDevice()
	{
        return CurrentFPS() < 22;
	}

	public bool IsHighDevice()
	{
		// True only when the readout is at least 22 fps and the device has at least 4 processor
		// cores.
		return !IsSlowDevice() && !IsVerySlowDevice() && !IsMidDevice();
	}

	private System.Random _random = new System.Random();
	public int RandomNumber(int min, int max)
	{
		// System.Random is not thread-safe, so calls are serialised on the instance. Next excludes
		// max, so RandomNumber(0, 3) yields 0, 1 or 2.
		lock(_random) { 
			return _random.Next(min, max);
		}
	}

	public int CurrentFPS()
	{
		_framesDrawnInTheInterval++;
		// Time.deltaTime is scaled by timeScale, so timeScale / deltaTime gives the unscaled rate
		// for this frame; at 1x with 0.02 s frames it adds 50.
		_framesAccumulated += Time.timeScale / Time.deltaTime;
		_timeLeft -= Time.deltaTime;
		
		if( _timeLeft <= 0.0 )
		{
			// The readout is the mean of the samples. With _timeLeft reset to 0.05 and 0.02 s
			// frames, three samples of 50 sum to 150 and give 50 fps.
			_currentFPS = (int)(_framesAccumulated/_framesDrawnInTheInterval);
			_framesDrawnInTheInterval = 0f;
			_framesAccumulated = 0f;
			_timeLeft = UpdateInterval;
		}
		
		return _currentFPS;
	}

	public bool ReceivedResponseError(WWW _response)
	{
		// A transport error or a lost connection counts as failure before the body is looked at.
		if(!string.IsNullOrEmpty(_response.error) || !IsInternetConnectionAvailable()) {
			return true;
		}
		
		// A body holding both <Error> and </Error>, or an empty body, also counts as failure.
		return (_response.text.Contains("<Error>") && _response.text.Contains("</Error>")) || _response.text.Equals(string.Empty);
	}

	public bool IsInternetConnectionAvailable()
	{
		return WK_Helper._isInternetConnectionAvailable();
	}
	
	public static bool _isInternetConnectionAvailable()
	{
		// Each call creates a new JNI class handle on the Android helper and calls its static
		// method.
		return new AndroidJavaClass("de.ralrenix.androidlibrary.CommonUtils_Android").CallStatic<bool>("_isInternetConnectionAvailable");
	}


	public void DisableIOSMuteButton()
	{
		
	}

	public static string _getCountryCode()
	{
		return (new AndroidJavaClass("de.ralrenix.androidlibrary.CommonUtils_Android").CallStatic<string>("_getCountryCode"));
	}
	
	public static string _getLanguageCode()
	{
		return (new AndroidJavaClass("de.ralrenix.androidlibrary.CommonUtils_Android").CallStatic<string>("_getLanguageCode"));						
	}
	
	public string GetCountryCode()
	{
		return WK_Helper._getCountryCode();
	}

	public string GetLanguageCode()
	{
		// Region-specific tags are tested before bare language prefixes. This way zh-HK maps to tw
		// instead of falling through to the zh rule and cn, and de-AT gives de. The native code is
		// queried again for each test.
		if(_getLanguageCode().StartsWith("pt-PT")) return "pt";
		if(_getLanguageCode().StartsWith("zh-Hant")) return "tw";
		if(_getLanguageCode().StartsWith("zh-HK")) return "tw";
		if(_getLanguageCode().StartsWith("zh-Hans")) return "cn";
		if(_getLanguageCode().StartsWith("zh-SG")) return "cn";
		if(_getLanguageCode().StartsWith("de-CH")) return "de";
		if(_getLanguageCode().StartsWith("de-AT")) return "de";
		if(_getLanguageCode().StartsWith("fr-CA")) return "fr";
		if(_getLanguageCode().StartsWith("fr-CH")) return "fr";
		if(_getLanguageCode().StartsWith("es-MX")) return "es";
		
		if(_getLanguageCode().StartsWith("ja")) return "ja";
		if(_getLanguageCode().StartsWith("sv")) return "sv";
		if(_getLanguageCode().StartsWith("de")) return "de";
		if(_getLanguageCode().StartsWith("es")) return "es";
		if(_getLanguageCode().StartsWith("it")) return "it";
		if(_getLanguageCode().StartsWith("fr")) return "fr";
		if(_getLanguageCode().StartsWith("zh")) return "cn";
		if(_getLanguageCode().StartsWith("ru")) return "ru";
		if(_getLanguageCode().StartsWith("tr")) return "tr";
		if(_getLanguageCode().StartsWith("pt")) return "pt";

		if(_getLanguageCode().StartsWith("nl")) return "nl";
		if(_getLanguageCode().StartsWith("nb")) return "nb";
		if(_getLanguageCode().StartsWith("ko")) return "ko";
		
		// Codes with no rule, such as en-US, are returned unchanged.
		return _getLanguageCode();
	}

	public string GetLanguage()
	{
		string language = null;

		// Only tw and cn get explicit names. Any other code falls back to the name of Unity's
		// SystemLanguage value, such as German.
		if(GetLanguageCode().StartsWith("tw")) {language = "Chinese-Traditional";}
		else if(GetLanguageCode().StartsWith("cn")) {language = "Chinese-Simplified";}
		else {language = Application.systemLanguage.ToString();}
		
		return language;
	}
	
	public static bool _filterInstalledApps(string appScheme)
	{
		return new AndroidJavaClass("de.ralrenix.androidlibrary.CommonUtils_Android").CallStatic<bool>("_filterInstalledApps", appScheme);
		                        
	}
	
	public bool FilterInstalledApps(string appScheme)
	{
		return WK_Helper._filterInstalledApps(appScheme);
	}
	
	/// <summary>
	/// The result starts with ? so it can be appended directly to a base URL. Spaces in the model
	/// name become hyphens, e.g. Pixel 3 XL becomes Pixel-3-XL.
	/// </summary>
	public string GetRemoteWebcallParameters()
	{
		// build data string on unity side so we can change it here
		string _parameters = "?"
			+ "bundle-id=" + Application.identifier + "&"
			+ "uuid=" + SystemInfo.deviceUniqueIdentifier  + "&"
			+ "app-id=" + WK_Helper.APP_REMOTE_ID + "&"
			+ "lang=" + GetLanguageCode() + "&"
			+ "country=" + GetCountryCode() + "&"  
			+ "model=" + SystemInfo.deviceModel.Replace(' ', '-');

        return _parameters;
	}
	
	public System.Globalization.CultureInfo GetCultureInfoByCurrency(string currencyCode)
	{
		CultureInfo _foundCulture = null;
		foreach(CultureInfo _culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
		{
			// Matches on either the ISO code (EUR) or the local symbol (€). The first match in
			// GetCultures order wins, so a currency shared by many regions yields whichever
			// culture is listed first.
			RegionInfo _region = new RegionInfo(_culture.Name);
			if(_region.ISOCurrencySymbol == currencyCode || _region.CurrencySymbol == currencyCode)
			{
				_foundCulture = _culture;
				break;
			}
		}
		
		// Returns null after logging when nothing matches, so callers must handle null.
		if(_foundCulture == null)
			Debug.LogError("couldn't find culture info");
		
		return _foundCulture;
	}

	public bool IsMouseSupportEnabled()
	{
        return false;
	}

    /// <summary>
    /// Is the app launched for the first time? On next  launches this will return false.
    /// </summary>
    public bool IsFirstTimeLaunched()
    {
        // A missing key defaults to 1, so the flag reads true until 0 is saved.
        return PlayerPrefs.GetInt(FIRST_TIME_LAUNCHED_KEY, 1) == 1;
    }

    private void OnApplicationPause(bool pause)
    {
        if (!pause)
            return;

        if (!IsFirstTimeLaunched())
            return;


        // On a pause during the first session, 0 is saved so that a process killed in the
        // background is not treated as a first launch next time. The resume handler then deletes
        // the key, so the running session goes on reporting first launch.
        System.Action resumeAction = null;
        resumeAction = () =>
        {
            PlayerPrefs.DeleteKey(FIRST_TIME_LAUNCHED_KEY);

            // The handler removes itself so it runs only once per registration.
            handleResumeFromPause -= resumeAction;
        };

        handleResumeFromPause += resumeAction;

        PlayerPrefs.SetInt(FIRST_TIME_LAUNCHED_KEY, 0);
        PlayerPrefs.Save();
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
            return;
        
        handleResumeFromPause();
    }
    
    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();

        // Quitting during a first session saves 0, so the next launch is not a first launch.
        if (!IsFirstTimeLaunched())
            return;
        
        PlayerPrefs.SetInt(FIRST_TIME_LAUNCHED_KEY, 0);
        PlayerPrefs.Save();
    }

}
