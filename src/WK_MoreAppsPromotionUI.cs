/*
 * Drives a promotion button: it loads promotion data through a loader component it adds, picks an
 * app, fills the text and image, slides the button in and out, and on click opens the promotion
 * behind a parental gate. InitPromotion must run before MoveButtonIn can show anything, because
 * isAvailable becomes true only in the sprite callback at the end of LoadPromotion. A show
 * requested earlier is stored in onMoreAppsIsAvailable and runs then; MoveButtonOut cancels it.
 * Passing the gate puts the app on cooldown, and onHide is raised after the gate either way.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using RalreNixMission.UI;
using DG.Tweening;
using UnityEngine.Events;
using ByteSheep.Events;

/// <summary>
/// The script that lives on the prefab which is meant to promote other apps.
/// </summary>
public class WK_MoreAppsPromotionUI : MonoBehaviour
{
	public const string MORE_APPS_BUTTON_ENBLED = "more_apps_button_enabled";

	[SerializeField]
	private Text promotionText				= null;
	[SerializeField]
	private Image promotionImage			= null;
	[SerializeField]
	private Vector3 moveInDirection			= default( Vector3 );
	[SerializeField]
	private bool autoShowAtStart			= false;
	[SerializeField]
	private bool hideAtFirstStart			= false;
	[SerializeField]
	private bool useAnimationInsteadTween	= false;
	public UnityEvent onShow				= null;
	public UnityEvent onHide				= null;

	public AdvancedEvent onPlaySound		= null;

	/// <summary>
	/// Holds at most one pending action, because it is replaced by assignment rather than added to;
	/// it starts as a no-op so it can be invoked without a null check.
	/// </summary>
	private event System.Action onMoreAppsIsAvailable = () => { };
	private bool isAvailable								= false;
	private Vector3 initialLocalPosition					= default (Vector3);
	private CanvasGroup canvasGroup							= null;
	private Animator movementAnimator						= null;
	private WK_MoreAppsPromotionConfiguration promotionConfiguration	= null;
	private WK_MoreAppPromotionLoader promotionLoader					= null;
	private WK_MoreAppsPromotionApp currentlyPromotedApp	= null;
	private bool isBlocked	= false;

	private void Awake()
	{
		this.canvasGroup		= this.GetComponent<CanvasGroup>();
		this.movementAnimator	= this.GetComponent<Animator>();

		// Without the flag the animator is removed, and Unity's overloaded null comparison then
		// makes movementAnimator equal null, so movement falls back to DOTween.
		if( !this.useAnimationInsteadTween && this.movementAnimator != null )
			DestroyImmediate( this.movementAnimator );
	}

	private void Start()
	{
		this.moveInDirection = this.moveInDirection.normalized;
		this.initialLocalPosition = transform.localPosition;
		// The button starts 1000 units against moveInDirection, and MoveButtonOut sends it back to
		// that same spot.
		transform.localPosition += this.moveInDirection * -1000;

		if( this.canvasGroup != null )
			this.canvasGroup.interactable = false;

		if( this.autoShowAtStart )
		{
			this.InitPromotion();
			this.MoveButtonIn( true );
		}
	}

	/// <summary>
	/// Starts the promotion. Picks a random app, sets the text and image and moves the button in
	/// </summary>
	public void InitPromotion()
	{
		// Each return before the loader callback leaves isAvailable false, so a later MoveButtonIn
		// only records a pending show.
		if( this.hideAtFirstStart && WonderSingletonLazy<WK_Helper>.I.IsFirstTimeLaunched() )
			return;

		if ( PlayerPrefs.GetString( MORE_APPS_BUTTON_ENBLED ).Equals( "off" ) )
			return;

		// A new loader component is added on each call.
		this.promotionLoader			= this.gameObject.AddComponent<WK_MoreAppPromotionLoader>();
        this.promotionLoader.LoadFromCacheOrDownload(false, (string _result) =>
        {
            if (_result.NullOrEmpty())
            {
                this.isAvailable = false;
                return;
            }

            if (!WonderSingletonLazy<WK_Helper>.I.IsInternetConnectionAvailable())
            {
                this.isAvailable = false;
                return;
            }

            this.promotionConfiguration     = this.promotionLoader.LoadConfiguration();
            this.LoadPromotion();
        });
	}

	private void LoadPromotion()
	{
		if ( this.promotionConfiguration.Enable == false )
		{
			this.isAvailable = false;
			return;
		}

		WK_MoreAppsPromotionPicker appPicker 	= new WK_MoreAppsPromotionPicker( this.promotionLoader.LoadApps(), this.promotionConfiguration );
		this.currentlyPromotedApp				= appPicker.PickApp( false );

		if ( this.currentlyPromotedApp == null )
		{
			this.isAvailable = false;
			return;
		}

		// Adjust app cooldown
		this.currentlyPromotedApp.CurrentAppImpressions++;
		// SetOnCooldown also resets the count to 0. Example: with app_impressions_before_cooldown
		// at 3, the third display starts a cooldown of app_cooldown_days; with 0, the first
		// display already does.
		if ( this.currentlyPromotedApp.CurrentAppImpressions >= this.promotionConfiguration.app_impressions_before_cooldown )
		{
			this.currentlyPromotedApp.SetOnCooldown( this.promotionConfiguration.app_cooldown_days );
		}

		string promotionTextContent = this.currentlyPromotedApp.content.GetValue( WonderSingletonLazy<WK_Helper>.I.GetLanguageCode() );
		// An empty string is treated like a missing translation.
		if( promotionTextContent == null || promotionTextContent.Equals(string.Empty) )
			promotionTextContent = this.currentlyPromotedApp.content.en;

		if( this.promotionText != null )
			this.promotionText.text = promotionTextContent;
		else
			Debug.LogError("MoreApps text was null !");

		string imageFileName = this.currentlyPromotedApp.image_filename;
		if( WonderSingletonLazy<WK_Helper>.I.IsAndroid() )
		{
			// For example, promo.jpg becomes promo_playstore.jpg.
			imageFileName = imageFileName.Replace(".jpg", "_playstore.jpg");
		}
		// The loader reads the name from the app, so the Android name is passed on there.
		this.currentlyPromotedApp.image_filename = imageFileName;
		this.promotionLoader.LoadPromoSpriteFromCacheOrDownload( this.currentlyPromotedApp, (Sprite resultSprite) =>
        {
            this.promotionImage.sprite 	= resultSprite;
            // Availability is set only once the sprite has arrived; any pending show then runs.
            this.isAvailable 			= true;
            this.onMoreAppsIsAvailable();
		});
	}

    public void MoveButtonIn(bool showWhenBecomingAvailable)
    {
        if (this.isAvailable == false)
        {
            if(showWhenBecomingAvailable)
                this.onMoreAppsIsAvailable = () => this.MoveButtonIn( false );
            return;
        }

        // Killing a running tween stops an unfinished move in or out from fighting the new one.
        if( DOTween.IsTweening( transform ) )
            transform.DOKill();
        
        if( this.movementAnimator != null )
        {
            this.movementAnimator.SetTrigger("moveButtonIn");
            // With the animator the button becomes clickable at once; on the tween path it becomes
            // clickable only after the 0.5 s move ends.
            if( this.canvasGroup != null )
                this.canvasGroup.interactable = true;
        }
        else
        {
            transform.DOLocalMove( this.initialLocalPosition, 0.5f ).SetEase( Ease.OutQuad ).OnComplete(() =>
            {
                if( this.canvasGroup != null )
                    this.canvasGroup.interactable = true;
            });
        }
    }

    public void MoveButtonOut()
	{
		// Cleared first so that a load finishing later cannot bring the button back in.
		this.onMoreAppsIsAvailable = () => { };

		if( this.isAvailable == false )
			return;

		if( this.canvasGroup != null )
			this.canvasGroup.interactable = false;

		if( DOTween.IsTweening( transform ) )
			transform.DOKill();
		
		if( this.movementAnimator != null )
		{
			this.movementAnimator.SetTrigger("moveButtonOut");
		}
		else
		{
			transform.DOLocalMove( this.initialLocalPosition + this.moveInDirection * -1000, 0.5f ).SetEase( Ease.InQuad );
		}
	}

	public void OnClick()
	{
		if( isBlocked )
			return;

		// Clicks are ignored until the punch-scale ends, and the app opens only then; onShow fires
		// right away.
		isBlocked	= true;
		transform.DOPunchScale( new Vector3(-0.1f, -0.1f, -0.1f), 0.2f, 2, 4f ).SetDelay( 0.05f ).SetUpdate(UpdateType.Fixed).OnComplete(() =>
		{
			this.isBlocked	= false;
			this.OnOpenApp();
		});
		
		this.PlayOnTouchSound();

		if( this.onShow != null )
			this.onShow.Invoke();
	}

	private void OnOpenApp()
	{
		Debug.Log( ("More Apps Promotion: Promo button clicked: " + this.currentlyPromotedApp.appscheme).Magenta() );

		// Link_directly wins; every other case, including Force_webapp, opens the web view.
		if( this.promotionConfiguration.Link_directly )
			this.OpenDirectLink();
		
		else if( this.promotionConfiguration.Force_webapp )
			this.OpenWebview();
		
		else
			this.OpenWebview();
	}

	private void OpenDirectLink()
	{
		WKParentalGate.Show( ChildProtectionSettings.CP_REMOTE_PROMO_BUTTON, "Canvas", () =>
		{
			this.currentlyPromotedApp.OnOpenApp();
			this.currentlyPromotedApp.SetOnCooldown( this.promotionConfiguration.app_cooldown_days );

			string link = this.promotionConfiguration.link;
			// link_alt is used when link is null or empty, and each appid token in the chosen link
			// is replaced with the app's appid.
			if( link.NullOrEmpty() )
				link = this.promotionConfiguration.link_alt;

			link = link.Replace( "appid", this.currentlyPromotedApp.appid );

			Application.OpenURL( link );
			this.InvokeOnHide();
		}, this.InvokeOnHide );
	}

	private void OpenWebview()
	{
		// Without a connection no gate is shown and onHide is raised at once.
		if( WonderSingletonLazy<WK_Helper>.I.IsInternetConnectionAvailable() )
		{
			WKParentalGate.Show( ChildProtectionSettings.CP_REMOTE_PROMO_BUTTON, "Canvas", () =>
			{
				this.currentlyPromotedApp.OnOpenApp();
				this.currentlyPromotedApp.SetOnCooldown( this.promotionConfiguration.app_cooldown_days );
				this.InvokeOnHide();
				
				string url				= string.Empty;
				if( WonderSingletonLazy<WK_Helper>.I.GetLanguageCode() == "de" )
					url = string.Empty;
				else
					url = string.Empty;
				url = url + WonderSingletonLazy<WK_Helper>.I.GetRemoteWebcallParameters() + "&topbanner=true&orientation=landscape&uniwebviewcallback=true";
				
			    WonderSingletonLazy<WK_WebView>.I.ShowWebview( url, null );
			}, this.InvokeOnHide );
		}
		else
			this.InvokeOnHide();
	}

	private void OpenAmazonAppstore()
	{
		WKParentalGate.Show( ChildProtectionSettings.CP_REMOTE_PROMO_BUTTON, "Canvas", () =>
		{
			this.currentlyPromotedApp.OnOpenApp();
			this.currentlyPromotedApp.SetOnCooldown( this.promotionConfiguration.app_cooldown_days );
			Application.OpenURL("amzn://apps/android?p=&showAll=1");
			this.InvokeOnHide();
		}, this.InvokeOnHide );
	}

	private void PlayOnTouchSound()
	{
		onPlaySound.Invoke();
	}

	private void InvokeOnHide()
	{
		if( this.onHide != null )
			this.onHide.Invoke();
	}
}
