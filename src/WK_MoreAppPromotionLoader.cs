using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Shares PlayerPrefs keys and the sprite folder with MoreAppsButtonController, so a download by
/// either one refreshes the cache both use.
/// </summary>
public class WK_MoreAppPromotionLoader :MonoBehaviour {

	private const string CACHED_CONFIG_EXPIRATION_DATE = "cached_config_expiration_date";
	private const string CACHED_CONFIG_JSON = "cached_config_json";

	private string baseURL = string.Empty;

	public bool IsJsonLoaded{get;private set;}

	private DateTime CachedConfigExpirationDate
	{
		get
		{
			DateTime parsedDate;
			return DateTime.TryParse (PlayerPrefs.GetString (CACHED_CONFIG_EXPIRATION_DATE, string.Empty), out parsedDate) ? parsedDate : DateTime.MinValue;
		}

		set
		{
			PlayerPrefs.SetString (CACHED_CONFIG_EXPIRATION_DATE,value.ToString());
		}
	}

	private string CachedConfigJson
	{
		get
		{
			return PlayerPrefs.GetString (CACHED_CONFIG_JSON, string.Empty);
		}

		set
		{
			PlayerPrefs.SetString(CACHED_CONFIG_JSON,value);
		}
	}
		
	/// <summary>
	/// Loads the configuration json from cache, or downloads it from the remote server oif the cache has expired
	/// </summary>
	/// <param name="_forceDownload">If set to <c>true</c> the cache will be ignored and the configuration will be freshly downloaded from the remote server.</param>
	/// <param name="_result">Receives the configuration json, or null if the download failed.</param>
	public void LoadFromCacheOrDownload(bool _forceDownload, Action<string> _result)
	{
		//If the loaded json is cached and has not expired yet, we will load and return the cached json and thereby avoid unnecessary new downloads and website hits.
		if (DateTime.UtcNow < CachedConfigExpirationDate && !_forceDownload)
		{
			Debug.Log (("More Apps Promotion: Cached config json still valid until " + CachedConfigExpirationDate.ToShortDateString ()).Magenta ());

			// IsJsonLoaded is set only on success. LoadConfiguration and LoadApps return null
			// until then.
			IsJsonLoaded = true;
			_result (CachedConfigJson);
			return;
		}

		//Otherwise we will download and return a fresh copy of the configuration json from the remote server 
		StartCoroutine( LoadFromRemote(_result));
	}

	private IEnumerator LoadFromRemote(Action<string> _result)
	{
		Caching.CleanCache();

		string _url = baseURL + WonderSingletonLazy<WK_Helper>.I.GetRemoteWebcallParameters();

		WWW response = new WWW(_url);

		yield return response;

		if(WonderSingletonLazy<WK_Helper>.I.ReceivedResponseError(response))
		{
			// On error the callback gets null, and the old cache and expiry stay as they were.
			_result (null);
			yield break;
		}

		CachedConfigJson = response.text;

		WK_MoreAppsPromotionConfiguration promotionConfiguration = WK_MoreAppsPromotionConfiguration.CreateConfigurationFromJson(CachedConfigJson);

		// valid_for_hours 24 sets the expiry one day from now. 0 makes the next call download
		// again.
		CachedConfigExpirationDate = DateTime.UtcNow.AddHours(promotionConfiguration.valid_for_hours);
		Debug.Log(("More Apps Promotion: Successfully updated and cached more apps config json. New expiration date is : " + CachedConfigExpirationDate).Magenta());

		IsJsonLoaded = true;
		_result (CachedConfigJson);

	}

	/// <summary>
	/// Loads the sprite from cache or downloads from remote.
	/// </summary>
	public void LoadPromoSpriteFromCacheOrDownload(WK_MoreAppsPromotionApp _app, Action<Sprite> _result)
	{
		string filePath = Path.Combine(Application.persistentDataPath, "moreAppsButtonSprites");

		if (!Directory.Exists(filePath))
		{
			Directory.CreateDirectory(filePath);
		}
		string folder = filePath;
		filePath = Path.Combine(filePath, _app.image_filename);

		//If the path does not exist with the playstore icon set, so we will fallback to backup-sprite without "_playstore.jpg".
		if (!(File.Exists(filePath)) && WonderSingletonLazy<WK_Helper>.I.IsAndroid()) {
			filePath = filePath.Replace("_playstore.jpg",".jpg");
		}

		// The check covers the rewritten path too, so names resolving outside the folder are never
		// read.
		if (IsInsideFolder(folder, filePath) && File.Exists(filePath))
		{
			byte[] bytes = File.ReadAllBytes(filePath);
			Texture2D tex2d = new Texture2D(1,1);
			tex2d.LoadImage(bytes);

			Debug.Log(("More Apps Promotion: Promo image loaded successfully from persistent data path: " + _app.image_filename).Magenta());

			_result(Sprite.Create(tex2d, new Rect(0.0f, 0.0f, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f)));

			return;
		}

		Debug.Log (("More Apps Promotion: Promo image doesn't exist locally: " + _app.image_filename).Magenta());



		// The callback may run right away when the image is cached, or later after a download;
		// it does not run when the download fails. Callers must handle both.
		StartCoroutine (LoadPromoSpriteFromRemote (_app.image_filename, _result));
	}

	private IEnumerator LoadPromoSpriteFromRemote(string _fileName, Action<Sprite> _result)
	{
		string appIconURL = string.Empty + _fileName;

		WWW wwwImage = new WWW (appIconURL);

		yield return wwwImage;

		//If an error occurs with download of playstore icon (which contains the text "_playstore"), we will try to download the backup-icon without the addition of "_playstore" to the filename.
		if (WonderSingletonLazy<WK_Helper>.I.ReceivedResponseError(wwwImage) && WonderSingletonLazy<WK_Helper>.I.IsAndroid()) {
			// On Android a failed download is retried once with the plain ".jpg" name.
			wwwImage= new WWW(appIconURL.Replace("_playstore.jpg",".jpg"));
			yield return wwwImage;
		}

		// Without an image nothing is saved or shown, so a later load tries the download again.
		if (WonderSingletonLazy<WK_Helper>.I.ReceivedResponseError(wwwImage))
		{
			yield break;
		}

		Sprite thumbImage = Sprite.Create(wwwImage.texture, new Rect(0.0f, 0.0f, wwwImage.texture.width, wwwImage.texture.height), new Vector2(0.5f, 0.5f));

		// The image is saved under the requested name, so the next lookup finds it locally.
		SavePromoSprite(_fileName, thumbImage);

		_result(thumbImage);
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

		if (!IsInsideFolder(folder, filepath))
		{
			Debug.LogWarning("More Apps Promotion: Promo image path is outside the sprite folder: " + _fileName);
			return;
		}

		File.WriteAllBytes(filepath, _sprite.texture.EncodeToPNG());

		Debug.Log(("More Apps Promotion: Successfully saved promo image to : " + filepath).Magenta());

	}

	private static bool IsInsideFolder(string _folder, string _path)
	{
		// The trailing separator stops a sibling folder like "moreAppsButtonSpritesX" from passing
		// the prefix check.
		string root = Path.GetFullPath(_folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		return Path.GetFullPath(_path).StartsWith(root, StringComparison.Ordinal);
	}

	public WK_MoreAppsPromotionConfiguration LoadConfiguration()
	{
		if (!IsJsonLoaded)
		{
			return null;
		}
		return WK_MoreAppsPromotionConfiguration.CreateConfigurationFromJson (CachedConfigJson);
	}

	public List<WK_MoreAppsPromotionApp> LoadApps()
	{
		if (!IsJsonLoaded)
		{
			return null;
		}

		List<WK_MoreAppsPromotionApp> loadedApps = new List<WK_MoreAppsPromotionApp>();


		SimpleJSON.JSONNode config = JSON.Parse(CachedConfigJson);

		// Index 0 is taken as "configuration". Index 1 maps to "app", then "alternative1",
		// "alternative2", in config order.
		for (int i = 1; i < config.Count; i++)
		{
			if (i == 1)
			{
				loadedApps.Add(WK_MoreAppsPromotionApp.CreateAppFromJson(config["app"].ToString()));
			}
			else
			{
				loadedApps.Add(WK_MoreAppsPromotionApp.CreateAppFromJson(config["alternative" + (i - 1)].ToString()));
			}
		}

		return loadedApps;
	}
}
