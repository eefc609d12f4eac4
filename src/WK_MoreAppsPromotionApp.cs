/*
 * Describes one promoted app as deserialized from JSON and keeps its per-app promotion state in
 * PlayerPrefs. The impression count and cooldown end date are keyed by appscheme, so apps sharing
 * a scheme share that state. SetOnCooldown resets the count and stores the end date, IsOnCooldown
 * compares that date with the current UTC time, and ClearCooldown deletes it.
 */
using UnityEngine;
using System;

[Serializable]
public class WK_MoreAppsPromotionApp
{
	// Constants
	private const string CURRENT_APP_IMPRESSION_COUNT	= "current_app_impression_count_";
	private const string APP_COOLDOWN_END_DATE			= "app_cooldown_end_date_";

	// Fields
	public string appid = null;
	public string appbundle = null;
	public string playstore = null;
	public string appscheme = null;
	public string shuffle = null;
	public string image_filename = null;
	public WK_MoreAppsPromotionAppContent_VO content = null;

	[Serializable]
	public class WK_MoreAppsPromotionAppContent_VO
	{
		// Fields
		public string de = null;
		public string en = null;
		public string it = null;
		public string es = null;
		public string fr = null;
		public string ru = null;
		public string ja = null;
		public string cn = null;
		public string tw = null;
		public string nl = null;
		public string ko = null;
		public string tr = null;
		public string sv = null;
		public string nb = null;
		public string pt = null;

		// Methods
		public string GetValue( string _fieldName )
		{
			// Reflection on the field named by the language code; an unknown code (e.g. "en-US") or
			// a missing text gives null, so the caller falls back to English.
			return this.GetType().GetField( _fieldName )?.GetValue( this ) as string;
		}
	}

	// Methods
	public bool Shuffle
	{
		get {
			// Only the exact string yes counts; a missing or differently cased value means the app
			// keeps its list position in the picker.
			return this.shuffle == "yes";
		}
	}

	public int CurrentAppImpressions
	{
		get
		{
			return PlayerPrefs.GetInt( CURRENT_APP_IMPRESSION_COUNT + this.appscheme, 0);
		}

		set
		{
			Debug.Log( ("More Apps Promotion: Set app impression count to " + value + ": " + this.appscheme).Magenta() );
			PlayerPrefs.SetInt( CURRENT_APP_IMPRESSION_COUNT + this.appscheme, value);
		}
	}

	public DateTime CooldownEndDate
	{
		get {
			DateTime result;
			// A missing or unparsable entry becomes DateTime.MinValue, which IsOnCooldown treats
			// as not on cooldown.
			if (DateTime.TryParse(PlayerPrefs.GetString(APP_COOLDOWN_END_DATE + this.appscheme), out result) == false)
				result = DateTime.MinValue;
			return result;
		}

		set {
			// Only the short date is stored, so the time of day is lost: a cooldown of 3 days
			// reads back as midnight of the third day ahead.
			PlayerPrefs.SetString (APP_COOLDOWN_END_DATE + this.appscheme, value.ToShortDateString());
		}
	}

	public bool IsOnCooldown
	{
		get
		{
			return CooldownEndDate > DateTime.UtcNow;
		}
	}

	public void OnOpenApp()
	{
		
	}

	public void SetOnCooldown( int _cooldownDurationInDays )
	{
		CurrentAppImpressions 	= 0;
		CooldownEndDate 		= DateTime.UtcNow.AddDays( _cooldownDurationInDays );
		Debug.Log( ("More Apps Promotion: Set app on cooldown: " + this.appscheme).Magenta() );
	}

	public void ClearCooldown()
	{
		PlayerPrefs.DeleteKey (APP_COOLDOWN_END_DATE + this.appscheme);
	}

	// PUBLIC MEMBERS
	public static WK_MoreAppsPromotionApp CreateAppFromJson( string _appJsonNode )
	{
		// JsonUtility fills the public fields whose names match the JSON keys, including the
		// nested content object.
		WK_MoreAppsPromotionApp appObject		= JsonUtility.FromJson<WK_MoreAppsPromotionApp>(_appJsonNode);
		return appObject;
	}
}
