/*
 * Fetches a remote child-protection JSON, copies a fixed set of its keys into PlayerPrefs, and
 * lets other code read them back by key. Init is a coroutine: it tries the primary link, then the
 * default link, and if both report an error it writes built-in defaults, so each path ends by
 * writing the same eleven keys. setChildProtectionSettings and getChildProtectionSettings share
 * one prefixed PlayerPrefs key scheme, and the CP_REMOTE_* names serve both as JSON field names
 * and as key suffixes.
 */
using UnityEngine;
using System.Collections;
using RalreNixMission.UI;
using SimpleJSON;

public static class ChildProtectionSettings
{
	/// <summary>
	/// Static initializers run in textual order, so this base must stay declared above the two
	/// links that concatenate it.
	/// </summary>
	private static string APP_CONFIG_BASE_LINK = string.Empty;
	/// <summary>
	/// Both links are built once at type initialization, which also reaches the helper singleton at
	/// that moment; later changes to the webcall parameters are not reflected in these strings.
	/// </summary>
	public static string CHILD_PROTECTION_REMOTE_CONTROLLER_LINK = APP_CONFIG_BASE_LINK + "/childprotection/childprotection-config_.json" + WonderSingletonLazy<WK_Helper>.Instance.GetRemoteWebcallParameters();
	public static string CHILD_PROTECTION_REMOTE_CONTROLLER_LINK_DEFAULT = APP_CONFIG_BASE_LINK + "/childprotection/childprotection-config.json" + WonderSingletonLazy<WK_Helper>.Instance.GetRemoteWebcallParameters();

	private static string CP_REMOTE = "CP_REMOTE";
   	public static string CP_REMOTE_OTHERS = "others";
	public static string CP_REMOTE_MORE_APPS_LAYERS_ITEMS = "ma";
	public static string CP_REMOTE_TWITTER = "tw";
	public static string CP_REMOTE_FACEBOOK = "fb";
	public static string CP_REMOTE_EMAIL = "em";
	public static string CP_REMOTE_PROMO_BUTTON = "promo";
	public static string CP_REMOTE_REVIEW = "rev";
	public static string CP_REMOTE_IAP = "ia";
	public static string CP_REMOTE_FOR_PARENTS = "pc";
	public static string CP_REMOTE_VERSION = "parental_gate_version";
	public static string RATE_APP_REMOTE_ENABLED = "rate_app_enabled";


	public static IEnumerator Init()
	{
		WWW response = new WWW(CHILD_PROTECTION_REMOTE_CONTROLLER_LINK);
        // Yielding the WWW suspends the coroutine until the download finishes, so the response is
        // complete before it is checked.
        yield return response;
        if (!WonderSingletonLazy<WK_Helper>.Instance.ReceivedResponseError(response))
        {
			JSONNode node = JSON.Parse(response.text);
			setChildProtectionSettings( CP_REMOTE_OTHERS, node[CP_REMOTE_OTHERS].Value );
			setChildProtectionSettings( CP_REMOTE_MORE_APPS_LAYERS_ITEMS, node[CP_REMOTE_MORE_APPS_LAYERS_ITEMS].Value );
			setChildProtectionSettings( CP_REMOTE_TWITTER, node[CP_REMOTE_TWITTER].Value );
			setChildProtectionSettings( CP_REMOTE_FACEBOOK, node[CP_REMOTE_FACEBOOK].Value );
			setChildProtectionSettings( CP_REMOTE_EMAIL, node[CP_REMOTE_EMAIL].Value );
			setChildProtectionSettings( CP_REMOTE_PROMO_BUTTON, node[CP_REMOTE_PROMO_BUTTON].Value );
			setChildProtectionSettings( CP_REMOTE_REVIEW, node[CP_REMOTE_REVIEW].Value );
			setChildProtectionSettings( CP_REMOTE_IAP, node[CP_REMOTE_IAP].Value );
			setChildProtectionSettings( CP_REMOTE_FOR_PARENTS, node[CP_REMOTE_FOR_PARENTS].Value );
			setChildProtectionSettings( CP_REMOTE_VERSION, node[CP_REMOTE_VERSION].Value );
			setChildProtectionSettings( RATE_APP_REMOTE_ENABLED, node[RATE_APP_REMOTE_ENABLED].Value );
        }
        else
        {
			// Second try: the default file, whose keys are read the same way.
			response = new WWW(CHILD_PROTECTION_REMOTE_CONTROLLER_LINK_DEFAULT);
			yield return response;
			if (!WonderSingletonLazy<WK_Helper>.Instance.ReceivedResponseError(response))
			{
				JSONNode node = JSON.Parse(response.text);
				foreach (string key in new[] { CP_REMOTE_OTHERS, CP_REMOTE_MORE_APPS_LAYERS_ITEMS, CP_REMOTE_TWITTER, CP_REMOTE_FACEBOOK, CP_REMOTE_EMAIL,
					CP_REMOTE_PROMO_BUTTON, CP_REMOTE_REVIEW, CP_REMOTE_IAP, CP_REMOTE_FOR_PARENTS, CP_REMOTE_VERSION, RATE_APP_REMOTE_ENABLED })
					setChildProtectionSettings(key, node[key].Value);
			}
			else
			{
				// Reached only when both downloads report an error; with no remote data the
				// defaults are written instead.
				SetDefaultValues();
			}
        }
	}

	/// <summary>
	/// Writes cpValue to each feature key, and fixed values to the version and rate-app keys.
	/// </summary>
	private static void SetDefaultValues(string cpValue = "yes")
	{
		setChildProtectionSettings(CP_REMOTE_OTHERS, cpValue);
		setChildProtectionSettings(CP_REMOTE_MORE_APPS_LAYERS_ITEMS, cpValue);
		setChildProtectionSettings(CP_REMOTE_TWITTER, cpValue);
		setChildProtectionSettings(CP_REMOTE_FACEBOOK, cpValue);
		setChildProtectionSettings(CP_REMOTE_EMAIL, cpValue);
		setChildProtectionSettings(CP_REMOTE_PROMO_BUTTON, cpValue);
		setChildProtectionSettings(CP_REMOTE_REVIEW, cpValue);
		setChildProtectionSettings(CP_REMOTE_IAP, cpValue);
		setChildProtectionSettings(CP_REMOTE_FOR_PARENTS, cpValue);
		setChildProtectionSettings(CP_REMOTE_VERSION, "birth");
		setChildProtectionSettings(RATE_APP_REMOTE_ENABLED, "no");
	}

	public static void setChildProtectionSettings(string _key, string _value)
	{
		// Keys are the prefix plus the suffix with no separator, e.g. the Twitter suffix is stored
		// under CP_REMOTEtw.
		PlayerPrefs.SetString(CP_REMOTE + _key, _value);
	}

	public static string getChildProtectionSettings(string _key)
	{
		return PlayerPrefs.GetString(CP_REMOTE + _key);
	}
}
