using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Scene hub of the menu and of every chapter scene: holds the two puzzle cameras, the drag drawer
/// and the stage (template) parent, starts the scene's layout, crate and (in chapters) the theme
/// button and UI canvas, shows reward crates and leaves a chapter for the menu.
/// </summary>
public class PuzzleSceneManager : WonderSingleton<PuzzleSceneManager>
{
	[Header( "Cameras" )]
	[SerializeField] Camera perspectiveCam;
	[SerializeField] Camera orthoCam;

	[Header( "Puzzle Objects" )]
	[SerializeField] Transform dragElementDrawer;
	[SerializeField] Transform puzzleTemplateParent;

	[Header( "Scene Parts (optional)" )]
	[SerializeField] SceneArranger sceneArranger;
	[SerializeField] AchievementCanvas achievementCanvas;
	[SerializeField] AchievementCanvas_old achievementCanvasOld;

	/// <summary>
	/// Time the theme button and UI canvas get to slide out before the menu loads.
	/// </summary>
	[SerializeField] float exitDelay = 0.5f;

	public Camera PerspectiveCam { get { return perspectiveCam; } }
	public Camera OrthoCam { get { return orthoCam; } }
	public Transform DragElementDrawer { get { return dragElementDrawer; } }
	public Transform PuzzleTemplateParent { get { return puzzleTemplateParent; } }

	bool exiting;

	// The old crate reports its end through AchievementDone; these wait for it.
	Action pendingAchievementDone;
	GameObject pendingAchievementContent;



	protected override void AwakeSingleton() {
		// The layout runs before any Start, so objects that record their start transform in Start
		// (MenuManager adds InitialObjectVals to the drawer and stage) record the arranged one.
		if( sceneArranger != null ) {
			sceneArranger.Init();
		}
	}

	void Start() {

		// InitialRectVals record in Awake, so the crate is reset only once every Awake has run.
		if( achievementCanvas != null ) {
			achievementCanvas.Init();
		}
		if( achievementCanvasOld != null ) {
			achievementCanvasOld.Init();
		}

		// Only chapter scenes are without a MenuManager; the menu has its own theme button.
		if( MenuManager.Instance == null ) {
			LevelManager.Instance.CreateThemeSwitchButton();
			// The menu hid the snow when it launched the chapter; a Christmas chapter shows it
			// again (nothing happens for the standard theme).
			LevelManager.Instance.ShowStageThemeAssets( true, false, true );
		}
	}

	/// <summary>
	/// Leaves the chapter for the menu, which opens on its play screen. The theme button and UI
	/// canvas slide out first; later calls do nothing.
	/// </summary>
	public void ExitChapter() {

		if( exiting ) return;
		exiting = true;

		LevelManager.Instance.HideCurrentStageThemeButton();

		DOVirtual.DelayedCall( exitDelay, () => {
			if( this == null ) return;
			LevelManager.Instance.BackToLevelSelection();
		}, true );
	}

	/// <summary>
	/// Shows the reward crate with content in it (shapeAchievement: a new shape, else a game type).
	/// The theme button and UI canvas step aside while it shows and come back before onDone runs.
	/// The crate destroys content when it closes.
	/// </summary>
	public void InitiateAchievement( bool shapeAchievement, GameObject content, Action onDone ) {

		LevelManager.Instance.HideCurrentStageThemeButton();

		Action done = () => {
			LevelManager.Instance.ShowCurrentStageThemeButton();
			if( onDone != null ) onDone();
		};

		if( achievementCanvas != null ) {
			achievementCanvas.ShowCrate( shapeAchievement, content, done );

		} else if( achievementCanvasOld != null ) {
			// The old crate shows no content; it is kept hidden until the crate ends.
			if( pendingAchievementContent != null ) {
				Destroy( pendingAchievementContent );
			}
			pendingAchievementContent = content;
			pendingAchievementDone = done;
			if( content != null ) content.SetActive( false );
			achievementCanvasOld.ShowCrate();

		} else {
			// No crate in this scene: nothing to show, so the reward ends at once.
			Debug.LogWarning( "No achievement canvas in this scene" );
			if( content != null ) Destroy( content );
			done();
		}
	}

	/// <summary>
	/// The old crate's end: removes its content and runs the pending done action once.
	/// </summary>
	public void AchievementDone() {

		if( pendingAchievementContent != null ) {
			Destroy( pendingAchievementContent );
			pendingAchievementContent = null;
		}

		Action done = pendingAchievementDone;
		pendingAchievementDone = null;

		if( done != null ) done();
	}
}
