/*
 * Shows a button that promotes another app, driven by a remote JSON configuration cached in
 * PlayerPrefs. Start parks the button off screen and calls Load, which refreshes the cache if it
 * has expired and picks a candidate app that is neither on cooldown nor filtered out. Load then
 * counts an impression, sets localized text and loads the image from disk or the network. Only the
 * sprite callback sets promoButtonAvailable, which lets onMoreAppsIsAvailable slide the button in.
 * A click plays a punch animation, then opens a store link or a web view behind a parental gate.
 */
using DG.Tweening;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MoreAppsButtonController : MonoBehaviour {

	public UnityEvent onShow;
	public UnityEvent onHide;

	/// <summary>
	/// Gates MoveButtonIn, MoveButtonOut and getPromoButtonAvailable. Only the sprite callback in
	/// LoadCo sets it to true.
	/// </summary>
	bool promoButtonAvailable = false;
	[HideInInspector]
	public bool linkDirectly;
	/// <summary>
	/// Directlink where the most distinct details, for example the app id are added last.
	/// </summary>
	string directLink; // ex. link=http://itunes.apple.com/lookup?bundleId=appscheme

	/// <summary>
	/// A stored value of "off" under this PlayerPrefs key makes Load return before any download.
	/// </summary>
	public const string MORE_APPS_BUTTON_ENBLED = "more_apps_button_enabled";
	/// <summary>
	/// Set in LoadCo to the chosen app's JSON node. ButtonClicked_CO reads its appscheme and appid
	/// from it.
	/// </summary>
	SimpleJSON.JSONNode _currentlyPromotedApp;

	#region INSPECTOR SLOTS

	[SerializeField] Text app_name_text;
	[SerializeField] Image ai;
	/// <summary>
	/// Normalized in Start. The hidden position lies 1000 units opposite this direction from the
	/// start position.
	/// </summary>
	[SerializeField] Vector3 moveInDirection;
	Vector3 initialLocalPosition;
	CanvasGroup canvasGroup;

	#endregion

	#region WEBCALL OPTIONS

	private string baseURL = string.Empty;
	[HideInInspector]
	public bool openWebview = true;

	#endregion

	#region PLAYER PREFS KEYS
	DateTime cachedConfigExpirationDate
	{
		get
		{
			DateTime parsedDate;
			// An absent or unparsable stored date yields DateTime.MinValue, so UpdateConfigJson
			// treats the cache as expired.
			return DateTime.TryParse(PlayerPrefs.GetString(CACHED_CONFIG_EXPIRATION_DATE, string.Empty), out parsedDate) ? parsedDate : DateTime.MinValue;
		}

		set
		{
			// Written in the current culture's default format, which the getter's TryParse reads
			// back.
			PlayerPrefs.SetString(CACHED_CONFIG_EXPIRATION_DATE, value.ToString());
		}
	}

	string cachedConfigJson
	{
		get
		{
			return PlayerPrefs.GetString(CACHED_CONFIG_JSON, string.Empty);
		}

		set
		{
			PlayerPrefs.SetString(CACHED_CONFIG_JSON, value);
		}
	}

	private const string CACHED_CONFIG_EXPIRATION_DATE = "cached_config_expiration_date";
	private const string CACHED_CONFIG_JSON = "cached_config_json";
	/// <summary>
	/// These are per-app prefixes with the appscheme appended, so each promoted app has its own
	/// cooldown end date and impression counter.
	/// </summary>
	private const string APP_COOLDOWN_END_DATE = "app_cooldown_end_date_";
	private const string CURRENT_APP_IMPRESSION_COUNT = "current_app_impression_count_";

	#endregion

	/// <summary>
	/// Starting with an empty delegate means invoking it needs no null check. Start subscribes
	/// MoveButtonIn to it.
	/// </summary>
	public event Action onMoreAppsIsAvailable = delegate { };

	private void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
	}

	private void Start()
	{
		moveInDirection = moveInDirection.normalized;
		initialLocalPosition = transform.localPosition;
		// Example: with direction (1,0,0) and a start x of 0, the button waits at x -1000 until
		// MoveButtonIn tweens it back.
		transform.localPosition += moveInDirection * (-1000);

		if (canvasGroup != null)
		{
			canvasGroup.interactable = false;
		}

		onMoreAppsIsAvailable += MoveButtonIn;
		Load();
	}

	public void Load()
	{		
		if (PlayerPrefs.GetString(MORE_APPS_BUTTON_ENBLED).Equals("off")) {
			return;
		}

		// Skips the promo on 3.5-inch phones unless the device is Android.
		if(WonderSingletonLazy<WK_Helper>.Instance.Is35InchPhone() && !WonderSingletonLazy<WK_Helper>.Instance.IsAndroid())
		{
			return;
		}

		StartCoroutine(LoadCo());
	}

	private IEnumerator LoadCo()
	{
		// Waits for the refresh to finish. If the download failed, any older cached JSON is still
		// used below.
		yield return StartCoroutine(UpdateConfigJson());

		if (string.IsNullOrEmpty(cachedConfigJson))
		{
			promoButtonAvailable = false;
			yield break;
		}

		// Even with a cached config, no connection leaves the button unavailable.
		if(!WonderSingletonLazy<WK_Helper>.Instance.IsInternetConnectionAvailable())
		{
			promoButtonAvailable = false;
			yield break;
		}
		JSONNode config = JSON.Parse(cachedConfigJson);

		string enabled = config["configuration"]["enable"].Value;
		if (!enabled.Equals("yes"))
		{
			promoButtonAvailable = false;
			yield break;
		}

		// ToString keeps a JSON string's quotes, so they are stripped before comparing.
		// Lowercasing makes "YES" count as well.
		linkDirectly = config["configuration"]["link_directly"].ToString().ToLower().Replace("\"", string.Empty) == "yes"; //set to PromoButton Link directly
		// link_alt is used only when link is empty after stripping quotes.
		directLink = config["configuration"]["link"].ToString().ToLower().Replace("\"", string.Empty); 
		if(directLink == string.Empty){
			directLink = config["configuration"]["link_alt"].ToString().ToLower().Replace("\"", string.Empty);
		}
		// Any value other than "no" enables the web view.
		openWebview = config["configuration"]["force_webapp"].ToString().ToLower().Replace("\"", string.Empty) != "no";//set to PromoButton Webapp

		//if link_Directly and force_Webapp are set "no --> force_Webapp overwritten to "yes"
		if(openWebview==false && linkDirectly==false){
			openWebview=true; 
		}

		string appToShow;
		bool success = FindAppToShow(config, out appToShow);

		if (!success)
		{
			promoButtonAvailable = false;
			yield break;
		}
		_currentlyPromotedApp = config[appToShow];
		string appName = _currentlyPromotedApp["appscheme"];

		// Impressions count each time Load picks the app, not on clicks. Example: with
		// app_impressions_before_cooldown 3, the third pick resets the count to 0 and sets the
		// cooldown end app_cooldown_days ahead.
		int currentAppImpressions = PlayerPrefs.GetInt(CURRENT_APP_IMPRESSION_COUNT + appName, 0);

		currentAppImpressions++;

		if (currentAppImpressions >= config["configuration"]["app_impressions_before_cooldown"].AsInt)
		{
			PlayerPrefs.SetInt(CURRENT_APP_IMPRESSION_COUNT + appName, 0);
			// A short date string keeps no time, so FindAppToShow parses it back as midnight of
			// that day.
			PlayerPrefs.SetString(APP_COOLDOWN_END_DATE + appName, DateTime.UtcNow.AddDays(config["configuration"]["app_cooldown_days"].AsInt).ToShortDateString());
		}
		else
		{
			PlayerPrefs.SetInt(CURRENT_APP_IMPRESSION_COUNT + appName, currentAppImpressions);
		}

		// If the device language has no text or an empty one, the English content is used.
		string promoText = config[appToShow]["content"][WonderSingletonLazy<WK_Helper>.Instance.GetLanguageCode()].Value;

		if (promoText==null || promoText.Equals(string.Empty))
		{
			promoText = config[appToShow]["content"]["en"].Value;
		}

		if (app_name_text != null)
		{
			app_name_text.text = promoText;
		}
		else
		{
			Debug.LogError("MoreApps text was null !");
		}

		string fileName = config[appToShow]["image_filename"].Value;

		if (WonderSingletonLazy<WK_Helper>.Instance.IsAndroid()) { 
			// Example: on Android "icon.jpg" becomes "icon_playstore.jpg". LoadPromoSprite falls
			// back to the plain name when that file is missing.
			fileName = fileName.Replace(".jpg","_playstore.jpg");
		}

		// The callback runs only when a sprite is obtained. Without one the button stays off
		// screen and unavailable.
		StartCoroutine(LoadPromoSprite(fileName,
			(Sprite resultSprite) =>
			{
				ai.sprite = resultSprite;
				promoButtonAvailable = true;
				onMoreAppsIsAvailable();
			}));
	}

	/// <summary>
	/// Builds one candidate key per top-level node after the first: "app", then "alternative1",
	/// "alternative2" and so on. It shuffles the candidates whose shuffle flag is not "no", keeping
	/// the others at their indexes. It returns the first candidate that is neither on cooldown nor
	/// filtered, or false with an empty appToShow.
	/// </summary>
	private bool FindAppToShow(JSONNode config, out string appToShow)
	{
		bool success = false;
		appToShow = string.Empty;

		List<string> candidatesList = new List<string>();

		for (int i = 1; i < config.Count; i++)
		{
			if (i == 1)
			{
				candidatesList.Add("app");
			}
			else
			{
				candidatesList.Add("alternative" + (i - 1));
			}
		}

		Dictionary<int, string> protectedAppsDict = new Dictionary<int, string>();

		//Do not shuffle if the shuffle parameter is activated
		for(int i = candidatesList.Count-1; i >= 0; i--)
		{
			if(config[candidatesList[i]]["shuffle"] == "no")
			{
				// Records each fixed candidate's index. Walking from the back keeps the lower
				// indexes valid while entries are removed.
				protectedAppsDict.Add(i,candidatesList[i]);
				candidatesList.Remove(candidatesList[i]);
			}				
		}

		ListTExtensions.Shuffle(candidatesList);

		List<int> positions = new List<int>(protectedAppsDict.Keys);
		// Example: with app, alternative1 and alternative2 where alternative1 is fixed, the other
		// two are shuffled, then alternative1 is inserted back at index 1. Ascending order keeps
		// each reinsertion at its original position.
		positions.Sort();
		foreach (int key in positions)
		{
			candidatesList.Insert(key, protectedAppsDict[key]);
		}

		List<string> appsThatAreOnCooldown = new List<string>();

		foreach (string c in candidatesList)
		{
			DateTime parsedDate;
			// A missing or unparsable date leaves parsedDate at DateTime.MinValue, which never
			// counts as a cooldown.
			DateTime.TryParse(PlayerPrefs.GetString(APP_COOLDOWN_END_DATE + (string)config[c]["appscheme"], string.Empty), out parsedDate);

			if (parsedDate > DateTime.UtcNow)
			{
				Debug.Log("More apps promo app is currently on cooldown : " + (string)config[c]["appscheme"]);
				appsThatAreOnCooldown.Add(c);
				continue;
			}

			// A true result skips the app: wrong platform, already installed or no usable id.
			if (filterResponse(config,c))
			{
				Debug.Log("More apps promo app is already installed : " + (string)config[c]["appscheme"]);
				continue;
			}

			success = true;
			appToShow = c;
			break;
		}

		// When nothing qualified but some apps were on cooldown, every one of those cooldowns is
		// cleared. The first cleared app that passes the filter is chosen, and apps skipped for
		// other reasons are not reconsidered.
		if (!success && appsThatAreOnCooldown.Count > 0)
		{
			Debug.Log("All more apps promo apps are on cooldown. Clearing cooldown of all apps");

			foreach (string c in appsThatAreOnCooldown)
			{
				// Deletion continues for every listed app even after one is chosen; only the
				// choice stops at the first match.
				PlayerPrefs.DeleteKey(APP_COOLDOWN_END_DATE + (string)config[c]["appscheme"]);

				if (!success)
				{
					if (filterResponse(config, c))
					{
						continue;
					}

					success = true;
					appToShow = c;
				}
			}
		}

		return success;
	}

	private void SavePromoSprite(string _fileName, Sprite _sprite)
	{
		string filepath = Path.Combine(Application.persistentDataPath, "moreAppsButtonSprites");

		if (!Directory.Exists(filepath))
		{
			Directory.CreateDirectory(filepath);
		}

		string folder = filepath;
		filepath = Path.Combine(filepath, _fileName);

		// Rejects a configured file name, such as one containing "..", that resolves outside the
		// sprite folder.
		if (!IsInsideFolder(folder, filepath))
		{
			Debug.LogWarning("more apps promo sprite path is outside the sprite folder : " + _fileName);
			return;
		}

		File.WriteAllBytes(filepath, _sprite.texture.EncodeToPNG());

		Debug.Log("successfully saved more apps promo sprite to : " + filepath);

	}

	private static bool IsInsideFolder(string _folder, string _path)
	{
		// The appended separator makes a sibling folder such as "moreAppsButtonSprites2" fail the
		// prefix check, while files inside the folder pass.
		string root = Path.GetFullPath(_folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		return Path.GetFullPath(_path).StartsWith(root, StringComparison.Ordinal);
	}

	private IEnumerator LoadPromoSprite(string _fileName, Action<Sprite> _callback)
	{
		string filepath = Path.Combine(Application.persistentDataPath, "moreAppsButtonSprites");

		if (!Directory.Exists(filepath))
		{
			Directory.CreateDirectory(filepath);
		}
		string folder = filepath;
		filepath = Path.Combine(filepath, _fileName);

		Debug.Log("trying to load more apps promo sprite from : " + filepath);

		//If the path does not exist with the playstore icon set, so we will fallback to backup-sprite without "_playstore.jpg".
		if (!(File.Exists(filepath)) && WonderSingletonLazy<WK_Helper>.Instance.IsAndroid()) {
			// On Android a missing "_playstore.jpg" file falls back to the plain ".jpg" name in
			// the same folder.
			filepath = filepath.Replace("_playstore.jpg",".jpg");
		}

		if (IsInsideFolder(folder, filepath) && File.Exists(filepath))
		{
			byte[] bytes = File.ReadAllBytes(filepath);
			// LoadImage resizes this 1x1 placeholder to the decoded image's size.
			Texture2D tex2d = new Texture2D(1,1);
			tex2d.LoadImage(bytes);

			Debug.Log(_fileName + " loaded successfully from persistent data path");

			_callback(Sprite.Create(tex2d, new Rect(0.0f, 0.0f, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f)));

			yield break;
		}

		Debug.Log(_fileName + " doesn't exist locally");

		Debug.Log("trying to load more apps promo sprite from remote");

		string appIconURL = string.Empty + _fileName;
		WWW wwwImage = new WWW(appIconURL);

		yield return wwwImage;

		//If an error occurs with download of playstore icon (which contains the text "_playstore"), we will try to download the backup-icon without the addition of "_playstore" to the filename.
		if (WonderSingletonLazy<WK_Helper>.Instance.ReceivedResponseError(wwwImage) && WonderSingletonLazy<WK_Helper>.Instance.IsAndroid()) {
				wwwImage= new WWW(appIconURL.Replace("_playstore.jpg",".jpg"));
				yield return wwwImage;
		}

		// Without an image nothing is saved and the button stays unavailable; the next load tries again.
		if (WonderSingletonLazy<WK_Helper>.Instance.ReceivedResponseError(wwwImage)) {
			yield break;
		}

		Sprite thumbImage = Sprite.Create(wwwImage.texture, new Rect(0.0f, 0.0f, wwwImage.texture.width, wwwImage.texture.height), new Vector2(0.5f, 0.5f));

		// Saved under the requested name, so an Android fallback download is stored as the
		// "_playstore.jpg" file and found on disk next time. The PNG bytes load back through
		// LoadImage despite the .jpg name.
		SavePromoSprite(_fileName, thumbImage);

		_callback(thumbImage);

	}

	/// <summary>
	/// Downloads only after the stored expiration has passed. On a network error the old JSON and
	/// date stay untouched, so the next Load retries.
	/// </summary>
	IEnumerator UpdateConfigJson()
	{
		//return if cache has not yet expired
		if (DateTime.UtcNow < cachedConfigExpirationDate)
		{
			Debug.Log("Using cached config json until " + cachedConfigExpirationDate);
			yield break;
		}

		Caching.CleanCache();

		string _url = baseURL + WonderSingletonLazy<WK_Helper>.Instance.GetRemoteWebcallParameters();

		WWW response = new WWW(_url);

		yield return response;

		if (WonderSingletonLazy<WK_Helper>.Instance.ReceivedResponseError(response))
		{
			yield break;
		}

		cachedConfigJson = response.text;
		JSONNode config = JSON.Parse(cachedConfigJson);
		int validForHours = config["configuration"]["valid_for_hours"].AsInt;
		// Example: valid_for_hours 24 keeps the cache for a day. A value of 0 makes it expire at
		// once, so every Load downloads again.
		cachedConfigExpirationDate = DateTime.UtcNow.AddHours(validForHours);

		Debug.Log("Successfully updated and cached more apps config json. New expiration date is : " + cachedConfigExpirationDate);

	}

	private void SetAppOnCooldown(string _appName)
	{
		PlayerPrefs.SetInt(CURRENT_APP_IMPRESSION_COUNT + _appName, 0);
		// Re-parses the cached JSON each call to read app_cooldown_days.
		PlayerPrefs.SetString(APP_COOLDOWN_END_DATE + _appName, DateTime.UtcNow.AddDays(JSON.Parse(cachedConfigJson)["configuration"]["app_cooldown_days"].AsInt).ToShortDateString());
		Debug.Log("Set more apps promo app on cooldown : " + _appName);
	}


	#region WEBVIEW
	public void MoveButtonIn()
	{

		if (!promoButtonAvailable)
		{
			return;
		}

		// Killing a running tween first keeps an unfinished move-out from competing with this
		// move.
		if (DOTween.IsTweening(transform))
		{
			transform.DOKill();
		}

		// Interaction is enabled only once the button has arrived.
		transform.DOLocalMove(initialLocalPosition, 0.5f).SetEase(Ease.OutQuart, 0.5f).OnComplete(() => {
			if (canvasGroup != null)
			{
				canvasGroup.interactable = true;
			}
		});

	}

	public void MoveButtonOut()
	{
		if (!promoButtonAvailable)
		{
			return;
		}

		if (canvasGroup != null)
		{
			// Disabled immediately so the button cannot be clicked while it slides away.
			canvasGroup.interactable = false;
		}

		if (DOTween.IsTweening(transform))
		{
			transform.DOKill();
		}
		transform.DOLocalMove(initialLocalPosition + moveInDirection * (-1000), 0.5f).SetEase(Ease.InQuint, 0.5f);

	}
	//determines wether the app is to be displayed or not.
	private bool filterResponse(JSONNode config, string appToShow) {

		// On Android every check reads the playstore field. Elsewhere the checks read platform,
		// appscheme and appid in turn.
		if (!findProperPlatform(config[appToShow][WonderSingletonLazy<WK_Helper>.Instance.IsAndroid() ? "playstore" : "platform"].Value)) {
			//Activate the filter for applications which are not available for the operating system (Android or iOS).
			return true;
		}

		if (WonderSingletonLazy<WK_Helper>.Instance.FilterInstalledApps(config[appToShow][WonderSingletonLazy<WK_Helper>.Instance.IsAndroid() ? "playstore" : "appscheme"].Value))
		{
			//Activate the filter for applications which are already downloaded
			return true;
		}

		if(config[appToShow][WonderSingletonLazy<WK_Helper>.Instance.IsAndroid() ? "playstore" : "appid"].Value.Equals(string.Empty))
		{
			//Activate the filter for application which do not have the proper app-id set and will therefore not be downloadable.
			return true;
		}

		//Don't filter the app
		return false;
	}

	//determines wether the platform the game is running on is defines for this app or not
	private bool findProperPlatform(string _platform)  {

		//check for the platform, to determine if the app is available für the running device (Android or iOS)
		if(!string.IsNullOrEmpty(_platform)) {
			// Any non-empty value counts as available.
			return true;
		}
		return false;
	}

	//provides the promobutton´s availability to the rest of the game
	public bool getPromoButtonAvailable() {
		return promoButtonAvailable; 
	}
	#endregion

	IEnumerator ButtonClicked_CO()
	{
		string appName = _currentlyPromotedApp["appscheme"];
		string appID = _currentlyPromotedApp["appid"]; // ex. appid=123456789
		Debug.Log("MPROMO BUTTON TOUCHED NATivE: " + appName);

		//link_directly
		if (linkDirectly == true)
		{
				// directLink was lowercased in LoadCo, so the lowercase "appid" placeholder
				// matches. The link is changed in place.
				directLink = directLink.Replace("appid", appID); // ex. link=http://itunes.apple.com/lookup?bundleId=appscheme&appid=123456789
				// The cooldown and link opening run only when the gate is passed. Both outcomes
				// raise onHide.
				WKParentalGate.Show(ChildProtectionSettings.CP_REMOTE_PROMO_BUTTON,"Canvas",
					 delegate {
						SetAppOnCooldown (appName);
						Application.OpenURL(directLink);
						InvokeOnHide();
					},
					delegate
					{
						InvokeOnHide();
					}
				);

				yield return null;
		}
		else
		{
			//force_webapp
			if(openWebview == true)
			{
			// Offline, the gate is not shown and onHide is raised at once.
			if(WonderSingletonLazy<WK_Helper>.Instance.IsInternetConnectionAvailable())
			{

				WKParentalGate.Show(ChildProtectionSettings.CP_REMOTE_PROMO_BUTTON,"Canvas",
					delegate
					{
						SetAppOnCooldown (appName);
						InvokeOnHide();

						string _url_countryspecific = "";
						// The German language code selects a separate promo address. Any other
						// code uses the default one.
						if(WonderSingletonLazy<WK_Helper>.Instance.GetLanguageCode() == "de") {
							_url_countryspecific = "http://promo-de.example/?";
						}
						else {
							_url_countryspecific = "http://promo.example/?";
						}

						_url_countryspecific = _url_countryspecific + WonderSingletonLazy<WK_Helper>.Instance.GetRemoteWebcallParameters() + "&topbanner=true&orientation=landscape&uniwebviewcallback=true";

						// The query carries the shared webcall parameters plus fixed banner,
						// landscape and callback flags.
						WonderSingletonLazy<WK_WebView>.Instance.ShowWebview(_url_countryspecific, null);
					},
					InvokeOnHide
				);
			}
			else
			{
				InvokeOnHide();
			}
				yield return null;
			}
		}
	}

	private void PlayOnTouchSound()
	{
		// Without the menu sound singleton the click stays silent.
		if (WonderSingleton<WK_Sounds_Menu>.Instance != null)
		{
			WonderSingleton<WK_Sounds_Menu>.Instance.Play(WK_Sounds_Menu.Menu.GroundTock);
		}
	}

	bool isBlocked;
	/// <summary>
	/// isBlocked drops further clicks until the punch finishes and the click coroutine has started.
	/// </summary>
	public void OnClick()
	{
		if (isBlocked)
		{
			return;
		}

		isBlocked = true;
		// The punch runs on fixed update after a 0.05 s delay, and the click action waits for it
		// to finish. onShow fires right away, while onHide comes later from ButtonClicked_CO.
		transform.DOPunchScale(new Vector3(-0.1f, -0.1f, -0.1f), 0.2f, 2, 4).SetDelay(0.05f).SetUpdate(UpdateType.Fixed).OnComplete(() =>
		{
			StartCoroutine(ButtonClicked_CO());

			isBlocked = false;
		});

		PlayOnTouchSound();

		//call invokeOnShow()
		if (onShow != null)
		{
			onShow.Invoke();
		}
	}

	private void InvokeOnHide()
	{
		if (onHide != null)
		{
			onHide.Invoke();
		}
	}
}
