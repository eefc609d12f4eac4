/*
 * Holds the promotion settings read from the configuration object of the promotion JSON, and
 * exposes its yes/no strings as bool properties that are true only for the exact value yes.
 */
using UnityEngine;
using System;
using SimpleJSON;

[Serializable]
public class WK_MoreAppsPromotionConfiguration
{
	// Fields
	public string README				= null;
	public string link_developer		= null;
	public string link_mcpanda_promo	= null;
	public string link_easypeasy_promo	= null;
	public string link_alt				= null;
	public string link_direct			= null;
	public string link					= null;
	public string link_googleplay		= null;
	public string link_googleplay_alt	= null;
	public int max_views				= 0;
	public int valid_for_hours			= 0;
	public int app_cooldown_days		= 0;
	public int app_impressions_before_cooldown = 0;
	public string force_webapp			= null;
	public string force_visibility		= null;
	public string enable				= null;
	public string link_directly			= null;

	// Getters and setters
	public bool Enable
	{
		get { return this.enable == "yes"; }
	}

	public bool Force_visibility
	{
		get { return this.force_visibility == "yes"; }
	}

	public bool Force_webapp
	{
		get { return this.force_webapp == "yes"; }
	}

	public bool Link_directly
	{
		get { return this.link_directly == "yes"; }
	}
		
	// Methods
	// PUBLIC MEMBERS
	public static WK_MoreAppsPromotionConfiguration CreateConfigurationFromJson( string _json )
	{
		JSONNode root						= JSON.Parse( _json );
		// The configuration subtree is parsed with SimpleJSON and turned back into text so that
		// JsonUtility, which maps a whole JSON object onto this class's fields, reads just that
		// part.
		string jsonAppConfiguration			= root["configuration"].ToString();
		WK_MoreAppsPromotionConfiguration configurationObject		= JsonUtility.FromJson<WK_MoreAppsPromotionConfiguration>(jsonAppConfiguration);
		return configurationObject;
	}
}
