/*
 * Chooses one app to promote from the list it is given, and mutates that list in place. PickApp
 * reorders the apps, then takes the first one that is off cooldown and passes filterResponse. If
 * no such app exists but some are on cooldown, their cooldowns are cleared and the first of them
 * that passes the filter is used.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class WK_MoreAppsPromotionPicker
{
	private List<WK_MoreAppsPromotionApp> possibleApps		= null;
	private WK_MoreAppsPromotionConfiguration configuration	= null;

	public WK_MoreAppsPromotionPicker(List<WK_MoreAppsPromotionApp> _possibleApps, WK_MoreAppsPromotionConfiguration _configuration)
	{
		this.possibleApps	= _possibleApps;
		this.configuration	= _configuration;
	}

	/// <summary>
	/// Pick an app to present to the user in the moreapps view
	/// </summary>
	public WK_MoreAppsPromotionApp PickApp( bool _ignoreCooldown )
	{
		WK_MoreAppsPromotionApp pickedApp = null;
		// The loop below walks backwards so removals keep lower indices valid. Example: [A no, B
		// yes, C yes, D no] stores D at 3 and A at 0 and leaves [B, C] for Shuffle; the ascending
		// inserts then rebuild A first and D last, with B and C in shuffled order between them.
		Dictionary<int, WK_MoreAppsPromotionApp> unshuffledApps = new Dictionary<int, WK_MoreAppsPromotionApp>();

		// take all unshuffled apps out and store them in a dictionary
		for (int i=this.possibleApps.Count - 1; i>=0; i--)
		{
			if (this.possibleApps[i].Shuffle == false)
			{	
				unshuffledApps.Add(i, this.possibleApps[i]);
				this.possibleApps.Remove(this.possibleApps[i]);
			}
		}
		// shuffle apps again
		this.possibleApps.Shuffle();
		// sort keys and store indexes and objects back to list
		List<int> index = new List<int>(unshuffledApps.Keys);
		index.Sort();
		foreach (int i in index)
		{
			this.possibleApps.Insert(i, unshuffledApps[i]);
		}


		List<WK_MoreAppsPromotionApp> appsOnCooldown = new List<WK_MoreAppsPromotionApp>();
		foreach ( WK_MoreAppsPromotionApp app in this.possibleApps )
		{
			if( app.IsOnCooldown && !_ignoreCooldown )
			{
				Debug.Log( ("More Apps Promotion: " + app.appscheme + " is currently on cooldown until " + app.CooldownEndDate.ToShortDateString() ).Magenta() );
				appsOnCooldown.Add( app );
				continue;
			}

			if ( this.filterResponse( app ) )
			{
				Debug.Log( ("More Apps Promotion: App is already installed : " + app.appscheme).Magenta() );
				continue;
			}

			pickedApp = app;
			break;
		}

		// if no other app was found, clear all cooldowns and pick the first suitable app on cooldown
		if( pickedApp == null && appsOnCooldown.Count > 0 )
		{
			Debug.Log("More Apps Promotion: All promo apps are on cooldown. Clearing cooldown of all apps".Magenta() );
			foreach ( WK_MoreAppsPromotionApp app in appsOnCooldown )
			{
				app.ClearCooldown();
				// Once a pick exists, the loop continues only to clear the remaining cooldowns.
				if( pickedApp != null )
					continue;

				if ( this.filterResponse( app ) )
					continue;
				
				pickedApp = app;
			}
		}

		return pickedApp;
	}

	private bool filterResponse( WK_MoreAppsPromotionApp _app )
	{
		// Returns true to exclude the app. On Android the playstore id is used for all three
		// checks; elsewhere they use the bundle, the scheme and the appid in turn.
		if ( this.findProperPlatform( WonderSingletonLazy<WK_Helper>.I.IsAndroid() ? _app.playstore : _app.appbundle ) == false )
			return true;

		if ( WonderSingletonLazy<WK_Helper>.I.FilterInstalledApps( WonderSingletonLazy<WK_Helper>.I.IsAndroid() ? _app.playstore : _app.appscheme ) )
			return true;

		if ( (WonderSingletonLazy<WK_Helper>.I.IsAndroid() ? _app.playstore : _app.appid).Equals( string.Empty ) )
			return true;

		return false;
	}
		
	private bool findProperPlatform( string _platform )
	{
		return string.IsNullOrEmpty( _platform ) == false;
	}
}
