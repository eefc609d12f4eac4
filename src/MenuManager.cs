/*
 * Runs the main menu's three screens (title, play and parent window) and animates every change
 * between them with DOTween tweens and coroutines. Start caches the stage, the drag parent and the
 * play button from PuzzleSceneManager, then enters the title or play screen depending on
 * LevelManager.ComingFromGame. Transitions are gated by InteractionGate, and currentActiveScreen
 * records which screen the Escape key should leave. While the play screen is up, a countdown
 * coroutine spawns touch hints over free drag-object slots tracked in posChecks, and idle
 * coroutines animate the play button and the title letters. AutoLoadLastChapter fills the
 * StartGame delegate, which ToGame invokes once its exit animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : WonderSingleton<MenuManager>
{
    /// <summary>
    /// Hint timing in seconds: InitializeCountdown_Routine waits timeBeforeShowHints once, then
    /// waits a random value between the min and max interval before each hint.
    /// </summary>
    [SerializeField] float timeBeforeShowHints;
    [SerializeField] float minHintIntervalTime;
    [SerializeField] float maxHintIntervalTime;

    /// <summary>
    /// One of the four hint slots; pos indexes the drag objects (0 is dragObject_01 through 3 is
    /// dragObject_04), and free is false while a hint occupies that slot.
    /// </summary>
    public struct PosCheck
    {
        public int pos;
        public bool free;

        public PosCheck( int _pos, bool _free )
        {
            pos  = _pos;
            free = _free;
        }
    }


    
    [Header( "Hot Items" )]
    

    [Header( "Title Items" )]
    public GameObject               title;
    /// <summary>
    /// Moved and activated together with the title screen; its slide-in tween starts the idle
    /// animations when it completes.
    /// </summary>
    public GameObject               playButton_InvisibleUI;
    public ThemeButtonAppearance    themeButton;
    public GameObject               shadowPlane;
    public AlvitroButtonAppearance     alvitroEntrance;

    
    [Header( "Playbutton Items" )]
    public GameObject playScreenParent;
    /// <summary>
    /// Not serialized; CachePuzzleObjects sets it to the first PuzzleElement found under
    /// stageParent.
    /// </summary>
    private GameObject playButton;
    public GameObject backToStartScreen, buyFullVersion, toParentGate;


    private GameObject stageParent;
    private GameObject dragParent;
    /// <summary>
    /// Assigned by RegisterMe. CreateAndStartNewHintObject dereferences all four, so all must be
    /// registered before a hint spawns.
    /// </summary>
    private GameObject dragObject_01, dragObject_02, dragObject_03, dragObject_04;
    /// <summary>
    /// Put on the play button by AutoLoadLastChapter, one sprite per chapter type in the same 01–04
    /// order as the drag objects.
    /// </summary>
    public Sprite doSprite_01, doSprite_02, doSprite_03, doSprite_04;


    [SerializeField] GameObject hintTemplate;
    private List<GameObject> currentHintObjects = new List<GameObject>();
    private bool hintsActive = false;
    private Coroutine hintsCountdown;
    /// <summary>
    /// Starts with all four slots free and in order; CreateAndStartNewHintObject shuffles the array
    /// in place, so an array index no longer matches the slot's pos.
    /// </summary>
    private PosCheck[] posChecks = new []{new PosCheck(0, true), new PosCheck(1, true), new PosCheck(2, true), new PosCheck(3, true)};




    // Parent Window
    
    
    public GameObject chapterButtons;
    public GameObject backToPlayButton;
    public GameObject gametypeButtons, windowTopBar, windowTopBarWhite, scrollBar, maskBG;





    
    [Header( "Theme Settings" )]
    [SerializeField] Theme defaultTheme;
    [SerializeField] ThemeControl themeControl;
    bool applicationQuitting = false;
    /// <summary>
    /// InteractionGate lets screen transitions run only while this is null.
    /// </summary>
    GameObject currentPrivilegeElement;
    /// <summary>
    /// Holds the ClearlastDelayButton coroutine so a new SetLastDelayButton call can restart the
    /// one-second window.
    /// </summary>
    Coroutine clearLast;

    Coroutine spacingRoutine;
    /// <summary>
    /// Spacing of gametypeButtons' HorizontalLayoutGroup: spacingMin is the folded-in state and
    /// spacingMax the folded-out state. The speeds multiply Time.deltaTime to give the Lerp
    /// fraction in ToFloatValue.
    /// </summary>
    float spacingMin = -170, spacingMax = 46;
    float foldInSpeed = 8, foldOutSpeed = 4;













    /// <summary>
    /// Read only by HandleAndroidBackButton to choose where Escape leads.
    /// </summary>
    ScreenType currentActiveScreen;

    public delegate void StartGameDelegate();
    /// <summary>
    /// Invoked without a null check at the end of ToGame(), so it must have a subscriber by then;
    /// AutoLoadLastChapter adds them.
    /// </summary>
    public StartGameDelegate StartGame;
    /// <summary>
    /// isPremium caches the last seen premium state so UpdateLock reacts only to changes;
    /// isInPlayScreen is set by ToPlayScreen and cleared by FromPlayScreen.
    /// </summary>
    private bool isPremium;
    private bool isInPlayScreen;

    /// <summary>
    /// Idle timings: _PB for the play button, _T for the title letters. Each routine waits the
    /// start value once, then a random value between min and max before every animation.
    /// </summary>
    private float waitUntilStart_PB = 1f, waitInBetweenMin_PB = 1.5f, waitInBetweenMax_PB = 2.5f;
    private float waitUntilStart_T = 0.5f, waitInBetweenMin_T = 0.4f, waitInBetweenMax_T = 1f;

    private Coroutine playButtonIdle;
    private Coroutine titleIdle;

    /// <summary>
    /// allLetters is a shuffled copy of the title letters; letterIndex is the cursor GetLetter
    /// advances. d_index counts calls to the one-argument RegisterMe.
    /// </summary>
    private GameObject[] allLetters;
    private int letterIndex = 0;
    private int d_index;

    /// <summary>
    /// Both are passed to SetChapterSprites for each registered drag object.
    /// </summary>
    private float spriteParentNewYPos = -0.01f;
    private float spriteScale = 0.3f;
    /// <summary>
    /// Non-null for one second after SetLastDelayButton; AllowedToTrigger reports false during that
    /// window.
    /// </summary>
    private GameObject lastDelayButton;





    /// <summary>
    /// Loads the UI language before Start reads localized text. With no saved CURRENT_THEME
    /// preference, the default theme becomes LevelManager's current theme.
    /// </summary>
    protected override void AwakeSingleton() {
        
        TextLocalization.LoadLanguage( WK_Helper.Instance.GetLanguage() );

        if( !PlayerPrefs.HasKey( "CURRENT_THEME" ) ) {
            LevelManager.Instance.CurrentTheme = defaultTheme;
        }

    }



    // Use this for initialization
    void Start()
    {
        // Must come first: later steps use playButton and stageParent, which are found here.
        CachePuzzleObjects();

        // The blur follows the parental gate being shown and hidden; OnDestroy removes both
        // handlers.
        WKParentalGate.onShow += EnabledBlur;
        WKParentalGate.onHide += DisableBlur;
        
        buyFullVersion.GetComponentInChildren<Text>().text = TextLocalization.GetText( "iap.button.unlock" );
        shadowPlane.SetActive( false );
        LevelManager.Instance.LoadThemeAssetsStage();
        
        // Returning from a game skips the title and opens the play screen directly, with the theme
        // button showing the current theme. The flag is cleared so the next scene start shows the
        // title again.
        if( LevelManager.Instance.ComingFromGame ) {

            LevelManager.Instance.ComingFromGame = false;
            themeButton.OverrideAppearance( LevelManager.Instance.CurrentTheme );
            StartWithPlayScreen();
        } else {
            StartWithTitleScreen();
        }


        AlvitroSDK.AlvitroHelper.Login();
        LevelManager.Instance.LoadThemeAssetsStage();
        isPremium = AlvitroSDK.AlvitroHelper.IsPremiumAccount;
            
        // The buy button is set only while the play screen is up; UpdateLock repeats this check
        // every second.
        if( isInPlayScreen ) {
            if( isPremium )
                buyFullVersion.SetActive( false );
            else
                buyFullVersion.SetActive( true );
        }

        // Calls UpdateLock by name once per second, starting after one second.
        InvokeRepeating( "UpdateLock", 1.0f, 1.0f );

    }
    
    
    /// <summary>
    /// Polls the premium state and toggles the buy button only when that state has changed and the
    /// play screen is showing.
    /// </summary>
    private void UpdateLock()
    {
        if( isInPlayScreen ) {
            bool isPremiumNow = AlvitroSDK.AlvitroHelper.IsPremiumAccount;
            
            if( isPremiumNow != isPremium ) {
            
                isPremium = isPremiumNow;

                if( isPremium )
                    buyFullVersion.SetActive( false );
                else
                    buyFullVersion.SetActive( true );
            }
        }
    }
    
    
    

    
    
    void StartWithTitleScreen() { StartCoroutine( StartWithTitleScreenRoutine() ); }
    /// <summary>
    /// Sets the title look on the play button, shows the theme objects at once and hides them again
    /// after one frame. It then enters the title screen and fades the theme objects in over 2 s.
    /// The third argument of DelayedCall ignores Time.timeScale, so the sound plays after one real
    /// second.
    /// </summary>
    IEnumerator StartWithTitleScreenRoutine() {
        
        playButton.GetComponent<RebuildElementStartPlaying>().SetTitleButton();
        themeControl.ShowThemeObjectsInstantly( LevelManager.Instance.CurrentTheme );
        yield return new WaitForEndOfFrame();
        themeControl.HideThemeObjectsInstantly( LevelManager.Instance.CurrentTheme );
        ToTitleScreen();
        
        DOVirtual.DelayedCall( 1.0f, () => {

            if( WK_Sounds_Scene.Instance != null ) {
                WK_Sounds_Scene.Instance.Play( WK_Sounds_Scene.PuzzleElement.ChapterFinish );
            }

        }, true );
        themeControl.ShowThemeObjects( LevelManager.Instance.CurrentTheme, 2.0f );
    }

    /// <summary>
    /// With showPaywallAtSceneStart set, the auth/paywall flow opens before the play screen
    /// animates in.
    /// </summary>
    void StartWithPlayScreen() {
        if( LevelManager.Instance.showPaywallAtSceneStart )
            AlvitroSDK.AlvitroHelper.Auth();
        StartCoroutine( StartWithPlayScreenRoutine() );
    }
    
    /// <summary>
    /// Same show, wait one frame, hide sequence as the title routine, but with the play-button
    /// look, the ToPlayButton sound and a 1 s theme fade-in.
    /// </summary>
    IEnumerator StartWithPlayScreenRoutine() {
        
        playButton.GetComponent<RebuildElementStartPlaying>().SetPlayButton();
        themeControl.ShowThemeObjectsInstantly( LevelManager.Instance.CurrentTheme );
        yield return new WaitForEndOfFrame();

        if( WK_Sounds_Menu.Instance != null ) {
            WK_Sounds_Menu.Instance.Play( WK_Sounds_Menu.Menu.ToPlayButton );
        }

        themeControl.HideThemeObjectsInstantly( LevelManager.Instance.CurrentTheme );
        ToPlayScreen();
        themeControl.ShowThemeObjects( LevelManager.Instance.CurrentTheme, 1.0f );
    }



    /// <summary>
    /// Passes Theme.Christmas whatever the current theme is, caching and deactivating those objects
    /// under the given stage.
    /// </summary>
    public void PrepareCurrentThemeElements( GameObject _currentStage ) {
        themeControl.CacheAndDeactivateThemeObjects( Theme.Christmas, _currentStage );
    }






    /// <summary>
    /// These three forward to themeControl with LevelManager's current theme; the animated show
    /// takes 1.5 s.
    /// </summary>
    public void ShowThemeObjects() {
        themeControl.ShowThemeObjects( LevelManager.Instance.CurrentTheme, 1.5f );
    }
    
    public void HideThemeObjects() {
        themeControl.HideThemeObjects( LevelManager.Instance.CurrentTheme );
    }
    
    public void HideThemeObjectsFull() {
        themeControl.HideThemeObjectsFull( LevelManager.Instance.CurrentTheme );
    }







    
    /// <summary>
    /// Stops any running countdown first so only one hint loop exists, then marks hints active so
    /// CreateAndStartNewHintObject will spawn.
    /// </summary>
    void StartHintsRoutine() {
        
        if( hintsCountdown != null ) {
            StopCoroutine( hintsCountdown );
        }
        hintsActive = true;
        hintsCountdown = StartCoroutine( InitializeCountdown_Routine() );
    }

    /// <summary>
    /// Clearing hintsActive also makes any later direct call to CreateAndStartNewHintObject do
    /// nothing.
    /// </summary>
    void StopHintsRoutine() {
        
        if( hintsCountdown != null ) {
            StopCoroutine( hintsCountdown );
        }
        hintsActive = false;
    }

    /// <summary>
    /// Loops until StopHintsRoutine or StartHintsRoutine stops it; each pass spawns at most one
    /// hint.
    /// </summary>
    IEnumerator InitializeCountdown_Routine() {
        
        yield return new WaitForSeconds( timeBeforeShowHints );

        while( true ) {

            yield return new WaitForSeconds( Random.Range( minHintIntervalTime, maxHintIntervalTime ) );
            CreateAndStartNewHintObject();
        }
    }

    /// <summary>
    /// Spawns one hint only when hints are active and InteractionGate allows it. Shuffling
    /// posChecks makes the first free slot random; with all four occupied, nothing spawns. The slot
    /// stays occupied until ClearHintAtPosition frees it.
    /// </summary>
    public void CreateAndStartNewHintObject() {

        if( hintsActive && InteractionGate() ) {

            // Indexed by a slot's pos, not by the shuffled array index.
            Transform[] dragObs = new []{dragObject_01.transform, dragObject_02.transform, dragObject_03.transform, dragObject_04.transform};
            posChecks.Shuffle();

            for( int i = 0; i < posChecks.Length; i++ ) {

                if( posChecks[ i ].free ) {

                    posChecks[ i ].free = false;

                    // The hint's start point is the play button's position, passed through
                    // OrthoCam's world-to-screen and screen-to-world conversions.
                    Vector3 startPos = playButton.transform.position;
                    startPos         = WonderSingleton<PuzzleSceneManager>.Instance.OrthoCam.ScreenToWorldPoint(
                        WonderSingleton<PuzzleSceneManager>.Instance.OrthoCam.WorldToScreenPoint( startPos ) );
                    startPos.z -= 1.0f; // to put it to the right layer

                    Vector3 endPos = dragObs[ posChecks[ i ].pos ].position;
                    endPos.z = startPos.z;
                    
                    GameObject touchHint = Instantiate( hintTemplate, endPos, Quaternion.identity );
                    touchHint.transform.SetParent( playScreenParent.transform, true );
                    touchHint.transform.SetAsLastSibling();

                    var hintRect = touchHint.transform.GetComponent<RectTransform>().rect;
                    // Offsets scale with the hint's rect size. A 200 x 200 rect moves the hint by
                    // +0.25 x and -0.25 y, and the start point by -0.5 y.
                    Vector3 offset = new Vector3( hintRect.width / 800.0f, -hintRect.height / 800.0f, 0.0f );
                    touchHint.transform.position += offset;
                    offset =  new Vector3( 0.0f, -hintRect.height / 400.0f, 0.0f );
                    
                    startPos += offset;

                    // The TouchHint gets the slot's pos so it can free that slot later through
                    // ClearHintAtPosition.
                    touchHint.GetComponent<TouchHint>().InitSequence( posChecks[ i ].pos, startPos );
                    
                    currentHintObjects.Add( touchHint );

                    // Stops after the first free slot, so one call creates one hint.
                    break;
                }
            }           

        }

    }
    
    /// <summary>
    /// pos is an original slot index from 0 to 3, not an index into the shuffled array, so the
    /// slot is looked up by its pos.
    /// </summary>
    public void ClearHintAtPosition( GameObject hintObject, int pos ) {
        
        posChecks[ System.Array.FindIndex( posChecks, p => p.pos == pos ) ].free = true;
        currentHintObjects.Remove( hintObject );
        
    }

    /// <summary>
    /// Destroys every live hint through its TouchHint, skipping entries already destroyed. It then
    /// empties the list, stops the countdown and frees all four slots.
    /// </summary>
    void ResetHintSystem() {

        for( int i = 0; i < currentHintObjects.Count; i++ ) {
            if( currentHintObjects[ i ] != null )
                currentHintObjects[ i ].GetComponent<TouchHint>().DestroyMe();
        }

        currentHintObjects.Clear();
        StopHintsRoutine();

        ResetPosChecks();
    }

    /// <summary>
    /// Replaces the array with four free slots in their original 0–3 order, undoing earlier
    /// shuffles.
    /// </summary>
    public void ResetPosChecks() {
        posChecks = new []{new PosCheck(0, true), new PosCheck(1, true), new PosCheck(2, true), new PosCheck(3, true)};
    }
    
    
    

    
    
    
    /// <summary>
    /// During application quit the handlers are not removed from WKParentalGate;
    /// applicationQuitting is set in OnApplicationQuit.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        if( applicationQuitting ) return;
        WKParentalGate.onShow -= EnabledBlur;
        WKParentalGate.onHide -= DisableBlur;
    }
    
    /// <summary>
    /// Returns true only while no privilege element is set; every screen transition except ToGame
    /// checks it.
    /// </summary>
    bool InteractionGate() {
        if(currentPrivilegeElement == null) { return true;}
        return false;
    }








    /// <summary>
    /// Kills running title tweens so new From tweens start from a clean state. On first entry
    /// stageParent is still inactive (CachePuzzleObjects hid it), so the stage and shadow are
    /// activated and slide up. Otherwise the play button animates its own change to the title look.
    /// With delayBase 0.75 and mult 0.8, the title starts at 0.76 s, the stage slides from 1.25 s
    /// for 0.6 s and the shadow from 1.75 s.
    /// </summary>
    public void ToTitleScreen() {

        if( InteractionGate() ) {

            KillTitleTweens();
        
            currentActiveScreen = ScreenType.Title;
            float mult = 0.8f;
            float delayBase = 0.75f;

            title.GetComponent<TitleAppearance>().StartAppear( 0.01f + delayBase );

            if( !stageParent.activeSelf ) {
            
                ActivateElement( stageParent );
                playButton.GetComponent<RebuildElementStartPlaying>().SetTitleButton();
                
                ActivateElement( shadowPlane );
                // From() makes y = -2 the start value, so the shadow rises from world y -2 to its
                // current position.
                shadowPlane.transform.DOMoveY( -2.0f, 0.75f * mult ).From().SetEase( Ease.OutQuint ).SetDelay( 1.0f + delayBase );
            
                stageParent.transform.DOMoveY( -2.0f, 0.75f * mult ).From().SetEase( Ease.OutBack ).SetDelay( 0.5f + delayBase ).OnComplete(
                    () => {
                        playButton.transform.DOPunchScale( new Vector3( 1, 1, 0 ) * 0.1f, 0.5f, 3, 0.001f ).SetDelay( 0.75f );
                    });
            
            } else {
                
                playButton.GetComponent<RebuildElementStartPlaying>().TransToTitleScreen();
                DOVirtual.DelayedCall( 0.26f, () => { if( WK_Sounds_Menu.Instance != null ) { WK_Sounds_Menu.Instance.Play( WK_Sounds_Menu.Menu.ToTitleButton );} }, true );
            }

            // The rating dialog appears 2 s later, only when the remote child-protection setting
            // is "yes". The app title is put in place of "%@" in the message.
            if( ChildProtectionSettings.getChildProtectionSettings( ChildProtectionSettings.RATE_APP_REMOTE_ENABLED ) == "yes" ) {
                
                DOVirtual.DelayedCall( 2.0f, () => {
                    PaperPlaneTools.RateBox.Instance.Show(
                        TextLocalization.GetText( "app.title" ),
                        TextLocalization.GetText( "screen.rateapp.message" ).Replace( "%@", TextLocalization.GetText( "app.title" ) ),
                        TextLocalization.GetText( "screen.rateapp.rate_button" ),
                        TextLocalization.GetText( "screen.rateapp.delay_button" ),
                        TextLocalization.GetText( "screen.rateapp.cancel_button" ) );
                }, true );
            }

            ActivateElement( playButton_InvisibleUI );
            // The idle animations start only after this slide-in completes, so they never fight
            // the entrance tween.
            playButton_InvisibleUI.transform.DOMoveY( -6.0f, 1.0f * mult ).From().SetEase( Ease.OutQuint ).SetDelay( 0.25f ).OnComplete( () => {
                StartPlayButtonIdle();
                StartTitleIdle();
            });

            themeButton.MoveIn( delayBase );
            alvitroEntrance.MoveIn( delayBase );
        }

    }

    /// <summary>
    /// Leaving the title: stage and shadow snap back to their stored initial values. The invisible
    /// play-button UI drops to y -6 in 0.4 s and is then deactivated, and both idle loops stop.
    /// </summary>
    public void FromTitleScreen() {
        
        if( InteractionGate() ) {

            KillTitleTweens();
            DOVirtual.DelayedCall( 0.28f, () => { if( WK_Sounds_Menu.Instance != null ) { WK_Sounds_Menu.Instance.Play( WK_Sounds_Menu.Menu.ToPlayButton );} }, true );

            Ease ourEase = Ease.InQuint;
        
            float mult = 0.8f;

            title.GetComponent<TitleAppearance>().StartDisAppear( 0.05f );

            ResetTransforms( stageParent );
            ResetTransforms( shadowPlane );

            playButton_InvisibleUI.transform.DOMoveY( -6.0f, 0.5f * mult  ).SetEase( ourEase ).SetDelay( 0.0f ).OnComplete( () => { DeActivateElement( playButton_InvisibleUI ); });

            themeButton.MoveOut();
            alvitroEntrance.MoveOut();

            StopPlayButtonIdle();
            StopTitleIdle();
        }
    }













    /// <summary>
    /// Entering the play screen starts the hint countdown. Each drag element is unfrozen after its
    /// own random 0.05–1 s delay, so they wake up staggered. With mult 0.5, the drag parent falls
    /// from y 10 over 1.5 s. The stage takes the first-entry branch only if it is still inactive.
    /// </summary>
    public void ToPlayScreen() {

        if( InteractionGate() ) {
            
            isInPlayScreen = true;

            
            KillPlayTweens();
            StartHintsRoutine();
        
            currentActiveScreen = ScreenType.Play;
            float mult = 0.5f;
            float delayBase = 0.0f;



            ActivateElement( dragParent );

            var dragElements = dragParent.GetComponentsInChildren<PuzzleElementAttachmentHelper>( true );
            foreach( PuzzleElementAttachmentHelper attachmentHelper in dragElements ) {
                DOVirtual.DelayedCall( Random.Range( 0.05f, 1.0f ), () => {
                    attachmentHelper.FreezeElement( false ); }, true );
            }

            dragParent.transform.DOMoveY( 10f, 3f * mult ).From().SetEase( Ease.OutQuint ).SetDelay( delayBase ).OnComplete( () => { } );





            if( !stageParent.activeSelf ) {

                ActivateElement( stageParent );
                playButton.GetComponent<RebuildElementStartPlaying>().SetPlayButton();

                ActivateElement( shadowPlane );
                shadowPlane.transform.DOMoveY( -2.0f, 0.75f * mult ).From().SetEase( Ease.OutQuint ).SetDelay( 1.0f + delayBase );
        
                stageParent.transform.DOMoveY( -2.0f, 0.75f * mult  ).From().SetEase( Ease.OutBack ).SetDelay( 0.5f + delayBase ).OnComplete( () => { });
            } else {
                playButton.GetComponent<RebuildElementStartPlaying>().TransToPlayScreen();
            }

            // The buy button slides up only for non-premium accounts; premium accounts have it
            // hidden.
            if( !AlvitroSDK.AlvitroHelper.IsPremiumAccount ) {

                ActivateElement( buyFullVersion );
                buyFullVersion.transform.DOMoveY( -6, 1.0f * mult ).From().SetEase( Ease.OutQuint ).SetDelay( 0.5f + delayBase ).OnComplete( () => { });
            } else {
                buyFullVersion.SetActive( false );
            }

            ActivateElement( backToStartScreen );
            // The back button comes in from x -6 and the parent-gate button from x 6, both after
            // 0.5 s.
            backToStartScreen.transform.DOMoveX( -6, 1.0f * mult ).From().SetEase( Ease.OutQuint ).SetDelay( 0.5f + delayBase ).OnComplete( () => { } );

            ActivateElement( toParentGate );
            toParentGate.transform.DOMoveX( 6, 1.0f * mult ).From().SetEase( Ease.OutQuint ).SetDelay( 0.5f + delayBase ).OnComplete( () => { } );
        }
        
    }

    /// <summary>
    /// Leaving the play screen clears all hints and frees their slots. With mult 0.1, the drag
    /// parent leaves in 0.3 s and the buttons in 0.1 s.
    /// </summary>
    public void FromPlayScreen() {
        
        if( InteractionGate() ) {

            isInPlayScreen = false;
            
            KillPlayTweens();
            ResetHintSystem();

            if( InteractionGate() ) {

                KillPlayTweens();

                float mult = 0.1f;
                Ease ourEase = Ease.InQuint;

                // After the drag parent is deactivated, its elements are still found because
                // GetComponentsInChildren includes inactive children. Each one is put back and
                // frozen for the next visit.
                dragParent.transform.DOMoveY( 10f, 3f * mult ).SetEase( ourEase ).SetDelay( 0.0f ).OnComplete( () => {
                    DeActivateElement( dragParent );

                    var dragElements = dragParent.GetComponentsInChildren<PuzzleElementAttachmentHelper>( true );
                    foreach( PuzzleElementAttachmentHelper attachmentHelper in dragElements ) {
                        attachmentHelper.ResetElementPosition();
                        attachmentHelper.FreezeElement( true );
                    }
                });

                if( !AlvitroSDK.AlvitroHelper.IsPremiumAccount ) {
                    buyFullVersion.transform.DOMoveY( -6, 1.0f * mult ).SetEase( ourEase ).SetDelay( 0.0f ).OnComplete( () => { DeActivateElement( buyFullVersion ); });
                } else {
                    buyFullVersion.SetActive( false );
                }
                backToStartScreen.transform.DOMoveX( -6, 1.0f * mult ).SetEase( ourEase ).SetDelay( 0.0f ).OnComplete( () => { DeActivateElement( backToStartScreen ); });
                toParentGate.transform.DOMoveX( 6, 1.0f * mult ).SetEase( ourEase ).SetDelay( 0.0f ).OnComplete( () => { DeActivateElement( toParentGate ); });
            }

        }
    }
    
    
    
    
    
    
    
    
    
    
    
    
    
    /// <summary>
    /// Opens the parent window. The stage and shadow drop to y -3 in 0.25 s and are deactivated.
    /// The window bars and mask fade in after 0.25 s, and the fold-open sound plays 0.25 s after
    /// that fade starts.
    /// </summary>
    public void ToParentGate() {

        if( InteractionGate() ) {
            
            KillParentTweens();

            currentActiveScreen = ScreenType.Parent;
            
            
            
            
            chapterButtons.SetActive( true );
            
            
            float mult = 1.0f;
            float delayBase = 0.0f;
            
            if( WK_Sounds_Scene.Instance != null ) {
                WK_Sounds_Scene.Instance.Play( WK_Sounds_Scene.PuzzleElement.Bing05 );
            }

            
            shadowPlane.transform.DOMoveY( -3.0f, 0.25f * mult ).SetEase( Ease.InQuint );

            stageParent.transform.DOMoveY( -3.0f, 0.25f * mult ).SetEase( Ease.InQuint ).OnComplete( () => {
                DeActivateElement( stageParent );
                DeActivateElement( shadowPlane );
            });



            float iTime     = 0.25f;
            float parentHack = 0.25f;




            // Snaps the flag spacing to the folded-in value so FoldOutParentGateFlags always
            // unfolds from the same start.
            gametypeButtons.GetComponent<HorizontalLayoutGroup>().spacing = spacingMin;

            
            
            
            ActivateElement( windowTopBar );
            ActivateElement( chapterButtons );

            windowTopBar.GetComponent<Image>().DOFade( 1.0f, iTime ).SetDelay( parentHack + delayBase ).OnStart(
                ()=> {
                    DOVirtual.DelayedCall( 0.25f, () => {
                        if( WK_Sounds_Menu.Instance != null ) {
                            WK_Sounds_Menu.Instance.Play( WK_Sounds_Menu.Menu.FoldOpen );
                        }
                    }, true );
                } ).OnComplete( () => {

                    // Runs once the top bar has faded in: the game-type buttons appear, unfold and
                    // slide in from x 5. When that slide ends, the first game type loads its
                    // chapter buttons if none is active yet, and the scroll bar is shown last.
                    ActivateElement( gametypeButtons );
                    FoldOutParentGateFlags();
            
                    gametypeButtons.transform.DOMoveX( 5, 0.5f * mult ).SetEase( Ease.OutQuint ).From().OnComplete( () => {
                        if( !gametypeButtons.GetComponent <GameTypeButtonsParent>().OneAlreadyActive() ) {
                            gametypeButtons.transform.GetChild( 0 ).GetComponent<GameTypeButton>().LoadMyChapterButtons();
                        }
                        if( ChapterLoadManager.Instance != null )
                            ChapterLoadManager.Instance.ShowCurrentChapterButtons();
                        scrollBar.SetActive( true );
                    });
                });

            
            ActivateElement( windowTopBarWhite );
            windowTopBarWhite.GetComponent<Image>().DOFade( 1.0f, iTime ).SetDelay( parentHack + delayBase ).OnComplete( () => {});
            ActivateElement( maskBG );
            maskBG.GetComponent<Image>().DOFade( 1.0f, iTime ).SetDelay( parentHack + delayBase ).OnComplete( () => {});
            ActivateElement( backToPlayButton );
            backToPlayButton.transform.DOMoveY( 5, 1.0f * mult ).From().SetEase( Ease.OutQuint ).SetDelay( 0.5f + delayBase ).OnComplete( () => { });

        }

    }


    /// <summary>
    /// Closes the parent window. The flags fold in at speed 8, twice the fold-out speed. The
    /// game-type buttons slide to x 8 in 0.4 s and are then deactivated, which also resets their
    /// transforms. Bars and mask fade out over 0.56 s.
    /// </summary>
    public void FromParentScreen() {

        if( InteractionGate() ) {
            
            if( WK_Sounds_Scene.Instance != null ) {
                WK_Sounds_Scene.Instance.Play( WK_Sounds_Scene.PuzzleElement.SoftRise );
            }

            KillParentTweens();

            float mult = 0.8f;
            Ease ourEase = Ease.InQuint;






            FoldInParentGateFlags();
            gametypeButtons.transform.DOMoveX( 8, 0.5f * mult ).OnComplete( () => {
                DeActivateElement( gametypeButtons );
                DeActivateElement( chapterButtons );
                

            });




            windowTopBar.GetComponent<Image>().DOFade( 0.0f, 0.7f * mult ).OnComplete( () => { DeActivateElement( windowTopBar ); });
            windowTopBarWhite.GetComponent<Image>().DOFade( 0.0f, 0.7f * mult ).OnComplete( () => { DeActivateElement( windowTopBarWhite ); });
            maskBG.GetComponent<Image>().DOFade( 0.0f, 0.7f * mult ).OnComplete( () => { DeActivateElement( maskBG ); });

            if( ChapterLoadManager.Instance != null )
                ChapterLoadManager.Instance.DisappearAllSmoothly();
            
            backToPlayButton.transform.DOMoveY( 5, 0.5f * mult ).SetEase( ourEase ).OnComplete( () => { DeActivateElement( backToPlayButton ); });
            
            scrollBar.SetActive( false );
        }
    }

    /// <summary>
    /// Closes the parent window like the parameterless overload, but plays CasualStageDone instead
    /// of SoftRise and does not fade or deactivate maskBG.
    /// </summary>
    public void FromParentScreen( bool otherSound ) {

        if( InteractionGate() ) {

            
            if( WK_Sounds_Scene.Instance != null ) {
                WK_Sounds_Scene.Instance.Play( WK_Sounds_Scene.PuzzleElement.CasualStageDone );
            }
            
            KillParentTweens();

            float mult = 0.8f;
            Ease ourEase = Ease.InQuint;
            
            FoldInParentGateFlags();
            gametypeButtons.transform.DOMoveX( 8, 0.5f * mult ).OnComplete( () => {
                DeActivateElement( gametypeButtons );
                DeActivateElement( chapterButtons );
            });




            windowTopBar.GetComponent<Image>().DOFade( 0.0f, 0.7f * mult ).OnComplete( () => { DeActivateElement( windowTopBar ); });
            windowTopBarWhite.GetComponent<Image>().DOFade( 0.0f, 0.7f * mult ).OnComplete( () => { DeActivateElement( windowTopBarWhite ); });
            
            if( ChapterLoadManager.Instance != null )
                ChapterLoadManager.Instance.DisappearAllSmoothly();
            
            backToPlayButton.transform.DOMoveY( 5, 0.5f * mult ).SetEase( ourEase ).OnComplete( () => { DeActivateElement( backToPlayButton ); });
           
            scrollBar.SetActive( false );
        }
    }

    /// <summary>
    /// Starts the game from the play button and does not check InteractionGate. The button lifts,
    /// grows to 1.3x and spins 360° about world Y over 1 s. Then stage and shadow drop to y -5 in
    /// 0.5 s with an InBack overshoot of 1.6. StartGame runs only after the stage is deactivated.
    /// </summary>
    public void ToGame() {

        float mult = 1.0f;
        
        themeControl.HideThemeObjectsFull( LevelManager.Instance.CurrentTheme );

        LevelManager.Instance.HideStageThemeAssets( true, false );

        dragParent.GetComponent<PuzzleElementDrawer>().StopSpawnRoutine();

        if( WK_Sounds_Scene.Instance != null ) {
            WK_Sounds_Scene.Instance.Play( WK_Sounds_Scene.PuzzleElement.SoftDoneTwo );
        }

        playButton.transform.DOLocalMoveY( 0.8f, 0.25f );
        playButton.transform.DOScale( playButton.transform.localScale * 1.3f, 0.25f ).SetEase( Ease.OutBack );
        playButton.transform.DOBlendableRotateBy( new Vector3( 0, 360, 0 ), 1.0f, RotateMode.WorldAxisAdd ).SetEase( Ease.InOutBack ).OnComplete( () => {

            shadowPlane.transform.DOMoveY( -5.0f, 0.5f * mult ).SetEase( Ease.InBack, 1.6f );

            stageParent.transform.DOMoveY( -5.0f, 0.5f * mult ).SetEase( Ease.InBack, 1.6f ).OnComplete( () => {
                DeActivateElement( stageParent );
                DeActivateElement( shadowPlane );
                StartGame();

            }).OnStart( () => {
                if( WK_Sounds_Scene.Instance != null ) {
                    WK_Sounds_Scene.Instance.Play( WK_Sounds_Scene.PuzzleElement.SoftDone );
                }
            });
        });
    }

    /// <summary>
    /// Starts a chosen chapter from the parent window. The stage drops to y -3 over 1 s, and only
    /// then does LevelManager load the given chapter and stage.
    /// </summary>
    public void ToGame( string _chapterName, int _currentStage ) {
        
        float mult = 1.0f;
        
        themeControl.HideThemeObjectsFull( LevelManager.Instance.CurrentTheme );

        LevelManager.Instance.HideStageThemeAssets( true, false );

        dragParent.GetComponent<PuzzleElementDrawer>().StopSpawnRoutine();


        shadowPlane.transform.DOMoveY( -3.0f, 0.25f * mult ).SetEase( Ease.InQuint );
        
        stageParent.transform.DOMoveY( -3.0f, 1.00f * mult ).SetEase( Ease.InBack ).OnComplete( () => {
            DeActivateElement( stageParent );
            DeActivateElement( shadowPlane );
            LevelManager.Instance.LoadChapterPerParentButton( _chapterName, _currentStage );
        });

    }
    
    
    
    public void DisableChapterButtonsParent() {
        chapterButtons.SetActive( false );
    }





    /// <summary>
    /// Stops any earlier loop first so only one play-button idle routine runs.
    /// </summary>
    void StartPlayButtonIdle() {
        StopPlayButtonIdle();
        playButtonIdle = StartCoroutine( PlayButtonIdleRoutine() );
    }

    void StopPlayButtonIdle() {
        if( playButtonIdle != null ) {
            StopCoroutine( playButtonIdle );
        }
    }

    /// <summary>
    /// Picks one animation per pass with r in [0, 1]. Below 0.3 plays Idle01 (about 30 %), 0.3 to
    /// 0.6 plays Idle02 (about 30 %), and above 0.6 plays Idle03. The three conditions cover every
    /// r exactly once.
    /// </summary>
    IEnumerator PlayButtonIdleRoutine() {

        yield return new WaitForSeconds( waitUntilStart_PB );
        
        while( true ) {

            yield return new WaitForSeconds( Random.Range( waitInBetweenMin_PB, waitInBetweenMax_PB ) );
            
            float r = Random.Range( 0.0f, 1.0f );
            if( r < 0.3f ) PB_Idle01();
            if( r >= 0.3f && r <= 0.6f ) PB_Idle02();
            if( r > 0.6f ) PB_Idle03();
        }
        
    }

    /// <summary>
    /// DOComplete finishes any running tween on the button at once, so rotations never stack.
    /// Idle01 spins about local Y, Idle02 about local Z, and Idle03 punches the scale.
    /// </summary>
    void PB_Idle01() {
        playButton.transform.DOComplete();
        playButton.transform.DOBlendableLocalRotateBy( new Vector3( 0, -360, 0 ), 1.0f, RotateMode.LocalAxisAdd ).SetEase( Ease.InOutBack );
    }

    void PB_Idle02() {
        playButton.transform.DOComplete();
        playButton.transform.DOBlendableLocalRotateBy( new Vector3( 0, 0, -360 ), 1.0f, RotateMode.LocalAxisAdd ).SetEase( Ease.InOutBack );
    }

    void PB_Idle03() {
        playButton.transform.DOComplete();
        playButton.transform.DOPunchScale( new Vector3( 1, 1, 0 ) * 0.1f, 0.5f, 3, 0.001f );
    }



    /// <summary>
    /// Re-reads and reshuffles the letters on each start, then restarts the loop.
    /// </summary>
    void StartTitleIdle() {
        StopTitleIdle();
        CacheAllLetters();
        titleIdle = StartCoroutine( TitleIdleRoutine() );
    }

    void StopTitleIdle() {
        if( titleIdle != null ) {
            StopCoroutine( titleIdle );
        }
    }

    /// <summary>
    /// Each pass animates one letter, with equal odds of a scale punch or a rotation punch.
    /// </summary>
    IEnumerator TitleIdleRoutine() {

        yield return new WaitForSeconds( waitUntilStart_T );
        
        while( true ) {

            yield return new WaitForSeconds( Random.Range( waitInBetweenMin_T, waitInBetweenMax_T ) );
            
            GameObject letter = GetLetter();
            
            float r = Random.Range( 0.0f, 1.0f );
            if( r < 0.5f ) T_Idle01( letter );
            if( r >= 0.5f ) T_Idle02( letter );
        }
        
    }

    /// <summary>
    /// Advances before reading, so right after CacheAllLetters the first letter returned is index
    /// 1. With 5 letters it returns indices 1 to 4; the next call wraps to 0 and reshuffles, giving
    /// a new order each round.
    /// </summary>
    GameObject GetLetter() {

        letterIndex++;
        if( letterIndex == allLetters.Length ) {
            letterIndex = 0;
            allLetters.Shuffle();
        }

        return allLetters[ letterIndex ];
    }

    void T_Idle01( GameObject _letter ) {
        _letter.transform.DOComplete();
        _letter.transform.DOPunchScale( new Vector3( 1, 1, 0 ) * 0.1f, 1.0f, 3, 0.001f );
    }

    /// <summary>
    /// Mathf.Sign turns the random value into -1 or +1 (it returns 1 for 0), so the letter tilts
    /// 22.5° one way or the other about Z.
    /// </summary>
    void T_Idle02( GameObject _letter ) {
        _letter.transform.DOComplete();
        _letter.transform.DOPunchRotation( new Vector3(0, 0, Mathf.Sign( Random.Range(-1.0f,1.0f) ) * 22.5f), 1.0f, 3, 0.001f );
    }

    void CacheAllLetters() {
        allLetters = title.GetComponent<TitleAppearance>().Letters();
        allLetters.Shuffle();
        letterIndex = 0;
    }





    /// <summary>
    /// Opens the auth/paywall flow only when InteractionGate allows it.
    /// </summary>
    public void OpenPaywall() {
        if( InteractionGate() ) {
            AlvitroSDK.AlvitroHelper.Auth();
        }
    }

    void Update()
    {
        HandleAndroidBackButton();
    }


    /// <summary>
    /// Escape is ignored while the title, play button or either back button is tweening, so a
    /// transition is never stacked on a running one. It is also ignored while a parental gate
    /// exists. Otherwise it goes parent to play, play to title, or quits from the title.
    /// </summary>
    void HandleAndroidBackButton()
    {
        if( DOTween.IsTweening( title.transform ) || DOTween.IsTweening( playButton.transform ) ) {
            return;
        }
        
        if( DOTween.IsTweening( backToStartScreen.transform ) || DOTween.IsTweening( backToPlayButton.transform ) ) {
            return;
        }

        if( !Input.GetKeyDown( KeyCode.Escape ) ) {
            return;
        }

        if( WKParentalGate.Instance != null ) {
            return;
        }
        
        switch( currentActiveScreen ) {
            case ScreenType.Parent:
                FromParentScreen();
                ToPlayScreen();
                break;

            case ScreenType.Play:
                FromPlayScreen();
                ToTitleScreen();
                break;

            case ScreenType.Title:
                Application.Quit();
                break;
        }
    }







    
    void MoveUIIn() {
    }
    
    void MoveUIOut( System.Action onCompleteAction ) {
    }

    /// <summary>
    /// Looks up the blur controller in the scene on every call. Called through
    /// WKParentalGate.onShow, with DisableBlur called through onHide.
    /// </summary>
    void EnabledBlur() {
        WK_BlurController blur = FindObjectOfType<WK_BlurController>();
        blur.EnabledBlur();
    }

    void DisableBlur() {
        WK_BlurController blur = FindObjectOfType<WK_BlurController>();
        blur.DisableBlur();
    }

    void OnApplicationQuit() {
        applicationQuitting = true;
    }



    /// <summary>
    /// The Kill methods stop running tweens on each listed object; the Reset methods put those
    /// objects back to their stored initial values.
    /// </summary>
    void KillTitleTweens() {
        CustomKillTween( title );
        CustomKillTween( playButton_InvisibleUI );
    }

    public void ResetTitleRects() {
        ResetTransforms( playButton );
        ResetTransforms( backToStartScreen );
        ResetTransforms( buyFullVersion );
        ResetTransforms( toParentGate );
        ResetTransforms( stageParent );
    }

    void KillPlayTweens() {
        CustomKillTween( backToStartScreen );
        CustomKillTween( buyFullVersion );
        CustomKillTween( toParentGate );
        CustomKillTween( stageParent );
    }

    public void ResetPlayRects() {
        ResetTransforms( playButton );
        ResetTransforms( backToStartScreen );
        ResetTransforms( buyFullVersion );
        ResetTransforms( toParentGate );
        ResetTransforms( stageParent );
    }

    void KillParentTweens() {
        CustomKillTween( backToPlayButton );
        CustomKillTween( gametypeButtons );
        CustomKillTween( windowTopBar );
        CustomKillTween( windowTopBarWhite );
        CustomKillTween( scrollBar );
    }

    public void ResetParentRects() {
        ResetTransforms( backToPlayButton );
        ResetTransforms( gametypeButtons );
        ResetTransforms( windowTopBar );
        ResetTransforms( windowTopBarWhite );
        ResetTransforms( scrollBar );
    }



    /// <summary>
    /// Re-enables input on elements that carry DisableInputForASec.
    /// </summary>
    void ActivateElement( GameObject g ) {
        g.SetActive( true );
        if( g != null && g.GetComponent<DisableInputForASec>() ) {
            g.GetComponent<DisableInputForASec>().EnableAgain();
        }
    }

    /// <summary>
    /// Restores the initial transform after hiding, so the next From tween measures from the
    /// element's home position.
    /// </summary>
    void DeActivateElement( GameObject g ) {
        g.SetActive( false );
        ResetTransforms( g );
    }

    /// <summary>
    /// Handles objects with either or both stored-value components. A null object or one with
    /// neither component is left as it is.
    /// </summary>
    public void ResetTransforms(GameObject g) {
        if( g != null && g.GetComponent<InitialRectVals>() ) {
            g.GetComponent<InitialRectVals>().ResetElement();
        }

        if( g != null && g.GetComponent<InitialObjectVals>() ) {
            g.GetComponent<InitialObjectVals>().ResetTransforms();
        }
    }

    /// <summary>
    /// Calls DOKill only when the transform has a running tween; a null object is skipped.
    /// </summary>
    public void CustomKillTween( GameObject _g ) {
        if( _g != null ) {
            if( DOTween.IsTweening( _g.transform ) ) {
                _g.transform.DOKill();
            }
        }
    }

    /// <summary>
    /// Assigns by call order. The first call becomes forms and blue, the second colors and orange,
    /// the third numbers and green, the fourth rebuild and red. d_index is never reset, so a fifth
    /// call matches no case but still adds a MenuDraggerInfo.
    /// </summary>
    public void RegisterMe( GameObject _dragObject ) {
        _dragObject.AddComponent<MenuDraggerInfo>();

        d_index++;
        switch( d_index ) {

            case 1:
                dragObject_01 = _dragObject;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetChapterSprites( _dragObject, ChapterButtonsType.forms, spriteScale, spriteParentNewYPos );
                dragObject_01.GetComponent<MenuDraggerInfo>().Type = ChapterButtonsType.forms;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetSolidMaterial( dragObject_01, PuzzleElementSetup.ElementColor.blue );
                break;

            case 2:
                dragObject_02 = _dragObject;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetChapterSprites( _dragObject, ChapterButtonsType.colors, spriteScale, spriteParentNewYPos );
                dragObject_02.GetComponent<MenuDraggerInfo>().Type = ChapterButtonsType.colors;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetSolidMaterial( dragObject_02, PuzzleElementSetup.ElementColor.orange );
                break;

            case 3:
                dragObject_03 = _dragObject;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetChapterSprites( _dragObject, ChapterButtonsType.numbers, spriteScale, spriteParentNewYPos );
                dragObject_03.GetComponent<MenuDraggerInfo>().Type = ChapterButtonsType.numbers;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetSolidMaterial( dragObject_03, PuzzleElementSetup.ElementColor.green );
                break;

            case 4:
                dragObject_04 = _dragObject;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetChapterSprites( _dragObject, ChapterButtonsType.rebuild, spriteScale, spriteParentNewYPos );
                dragObject_04.GetComponent<MenuDraggerInfo>().Type = ChapterButtonsType.rebuild;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetSolidMaterial( dragObject_04, PuzzleElementSetup.ElementColor.red );
                break;
        }



    }

    /// <summary>
    /// Same setup as the other overload, but the slot comes from the given type rather than from
    /// call order, and d_index is left unchanged.
    /// </summary>
    public void RegisterMe( GameObject _dragObject, ChapterButtonsType type ) {
        _dragObject.AddComponent<MenuDraggerInfo>();

        switch( type ) {

            case ChapterButtonsType.forms:
                dragObject_01 = _dragObject;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetChapterSprites( _dragObject, ChapterButtonsType.forms, spriteScale, spriteParentNewYPos );
                dragObject_01.GetComponent<MenuDraggerInfo>().Type = ChapterButtonsType.forms;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetSolidMaterial( dragObject_01, PuzzleElementSetup.ElementColor.blue );
                break;

            case ChapterButtonsType.colors:
                dragObject_02 = _dragObject;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetChapterSprites( _dragObject, ChapterButtonsType.colors, spriteScale, spriteParentNewYPos );
                dragObject_02.GetComponent<MenuDraggerInfo>().Type = ChapterButtonsType.colors;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetSolidMaterial( dragObject_02, PuzzleElementSetup.ElementColor.orange );
                break;

            case ChapterButtonsType.numbers:
                dragObject_03 = _dragObject;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetChapterSprites( _dragObject, ChapterButtonsType.numbers, spriteScale, spriteParentNewYPos );
                dragObject_03.GetComponent<MenuDraggerInfo>().Type = ChapterButtonsType.numbers;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetSolidMaterial( dragObject_03, PuzzleElementSetup.ElementColor.green );
                break;

            case ChapterButtonsType.rebuild:
                dragObject_04 = _dragObject;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetChapterSprites( _dragObject, ChapterButtonsType.rebuild, spriteScale, spriteParentNewYPos );
                dragObject_04.GetComponent<MenuDraggerInfo>().Type = ChapterButtonsType.rebuild;
                WonderSingletonLazy<PuzzleElementFactory>.Instance.SetSolidMaterial( dragObject_04, PuzzleElementSetup.ElementColor.red );
                break;
        }

    }
    
    
    /// <summary>
    /// Adds the matching loader to StartGame and gives the play button that type's sprite and
    /// color. It then leaves the play screen and runs ToGame, which invokes StartGame once its exit
    /// animation ends.
    /// </summary>
    public void AutoLoadLastChapter( ChapterButtonsType cType ) {
        
        switch( cType ) {
            
            case ChapterButtonsType.forms:
                StartGame += LevelManager.Instance.AutoLoadLastFormsChapter;
                playButton.GetComponent<RebuildElementStartPlaying>().SetSprites( doSprite_01, PuzzleElementSetup.ElementColor.blue );
                break;
            
            case ChapterButtonsType.colors:
                StartGame += LevelManager.Instance.AutoLoadLastColorsChapter;
                playButton.GetComponent<RebuildElementStartPlaying>().SetSprites( doSprite_02, PuzzleElementSetup.ElementColor.orange );
                break;
            
            case ChapterButtonsType.numbers:
                StartGame += LevelManager.Instance.AutoLoadLastNumbersChapter;
                playButton.GetComponent<RebuildElementStartPlaying>().SetSprites( doSprite_03, PuzzleElementSetup.ElementColor.green );
                break;
            
            case ChapterButtonsType.rebuild:
                StartGame += LevelManager.Instance.AutoLoadLastRebuildChapter;
                playButton.GetComponent<RebuildElementStartPlaying>().SetSprites( doSprite_04, PuzzleElementSetup.ElementColor.red );
                break;
        }

        FromPlayScreen();
        ToGame();
    }



    void CachePuzzleObjects() {

        // cache stage parent, drag parent and play button for later play mode
        if( stageParent == null ) {
            // InitialObjectVals stores the starting transform for later resets. Hiding the stage
            // makes ToTitleScreen and ToPlayScreen take their first-entry branch.
            stageParent = WonderSingleton<PuzzleSceneManager>.Instance.PuzzleTemplateParent.gameObject;
            stageParent.AddComponent<InitialObjectVals>();
            PrepareCurrentThemeElements( stageParent );
            
            stageParent.SetActive( false );
        }

        if( dragParent == null ) {
            dragParent = WonderSingleton<PuzzleSceneManager>.Instance.DragElementDrawer.gameObject;
            dragParent.AddComponent<InitialObjectVals>();
            // Drag elements start inactive, in place and frozen; ToPlayScreen unfreezes them.
            dragParent.SetActive( false );
            
            var dragElements = dragParent.GetComponentsInChildren<PuzzleElementAttachmentHelper>( true );
            foreach( PuzzleElementAttachmentHelper attachmentHelper in dragElements ) {
                attachmentHelper.ResetElementPosition();
                attachmentHelper.FreezeElement( true );
            }
        }

        if( playButton == null && stageParent != null ) {
            // Searches inactive children too, because stageParent has just been deactivated.
            playButton = stageParent.GetComponentInChildren<PuzzleElement>( true ).gameObject;
        }
    }


    public bool AllowedToTrigger() {
        return lastDelayButton == null;
    }
    
    /// <summary>
    /// Replaces any earlier button and restarts the one-second window, so back-to-back calls extend
    /// the block.
    /// </summary>
    public void SetLastDelayButton( GameObject button ) {

        if( clearLast != null ) {
            StopCoroutine( clearLast );
        }

        lastDelayButton = button;

        clearLast = StartCoroutine( ClearlastDelayButton() );
    }

    IEnumerator ClearlastDelayButton() {

        yield return new WaitForSeconds( 1.0f );

        lastDelayButton = null;
    }




    /// <summary>
    /// Both fold methods stop the running spacing routine before starting a new one, so only one
    /// ever drives the spacing.
    /// </summary>
    void FoldOutParentGateFlags() {

        if( spacingRoutine != null ) {
            StopCoroutine( spacingRoutine );
        }
        
        spacingRoutine = StartCoroutine( ToFloatValue( spacingMax, foldOutSpeed ) );
        
    }
    
    void FoldInParentGateFlags() {

        if( spacingRoutine != null ) {
            StopCoroutine( spacingRoutine );
        }
        
        spacingRoutine = StartCoroutine( ToFloatValue( spacingMin, foldInSpeed ) );
        
    }

    void StopFolding() {

        if( spacingRoutine != null ) {
            StopCoroutine( spacingRoutine );
        }
    }

    /// <summary>
    /// Each frame moves the spacing a fraction Time.deltaTime * speed of the way to goal. At 60 fps
    /// with speed 4, the first step from -170 toward 46 covers about 216 * 0.067 ≈ 14.4. Once
    /// within 0.05 of goal, the loop ends and the spacing snaps exactly to goal.
    /// </summary>
    IEnumerator ToFloatValue( float goal, float speed ) {
        
        while( Mathf.Abs( goal - gametypeButtons.GetComponent<HorizontalLayoutGroup>().spacing ) > 0.05f ) {

            gametypeButtons.GetComponent<HorizontalLayoutGroup>().spacing = Mathf.Lerp(
                gametypeButtons.GetComponent<HorizontalLayoutGroup>().spacing,
                goal,
                Time.deltaTime * speed );
            yield return null;
        }

        gametypeButtons.GetComponent<HorizontalLayoutGroup>().spacing = goal;
        // The loop has already ended here. This call stops the coroutine stored in
        // spacingRoutine, which by now is this same routine.
        StopFolding();
    }


    /// <summary>
    /// The three menu screens HandleAndroidBackButton chooses between.
    /// </summary>
    private enum ScreenType
    {
        Title,
        Play,
        Parent
    }
}
