/*
 * Drives the menu scene frame by frame through a GamePlayer and checks the title screen, the play
 * screen with its drag objects and hints, back navigation, quitting and input blocking. Every test
 * first calls Start("LevelSelection"), directly or through ToPlay, because Game is only set there.
 * The waits are in seconds and follow the animation times the assertions expect. Objects are
 * looked up by name, and private menu state such as the hint slots is read by reflection through
 * Field. Movement is detected by stepping the engine until a transform's scale or rotation
 * changes.
 */
using System.Linq;
using System.Reflection;
using PaperPlaneTools;
using Player;
using UnityEngine;
using Xunit;

public class MenuTests : PlayerTest
{
	/// <summary>
	/// Reads a private instance field by reflection on the runtime type. Private fields declared on
	/// a base class are not found that way, and a wrong name makes GetField return null, so the
	/// call throws NullReferenceException.
	/// </summary>
	static T Field<T>(object o, string name) =>
		(T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

	/// <summary>
	/// GameObject.Find returns only active objects, so an object that exists but is inactive also
	/// counts as not shown.
	/// </summary>
	static bool Shown(string name) => GameObject.Find(name) != null;

	/// <summary>
	/// Throws if the object is not active, so call it only for objects the test expects on screen.
	/// </summary>
	static Vector3 Pos(string name) => GameObject.Find(name).transform.position;

	/// <summary>
	/// The title counts as shown only while both of these letters are active.
	/// </summary>
	static bool TitleShown() => Shown("TitleLetter_1_P") && Shown("TitleLetter_6_E");

	static void AssertAt(float x, float y, string name)
	{
		// Compares the RectTransform's anchoredPosition, not its world position. For example,
		// AssertAt(-860, 440, "BackToTitle") passes within 0.01 on each axis.
		Vector2 a = GameObject.Find(name).GetComponent<RectTransform>().anchoredPosition;
		Assert.True(Mathf.Abs(a.x - x) < 0.01f && Mathf.Abs(a.y - y) < 0.01f, name + " at " + a);
	}

	/// <summary>Steps frame by frame until one of the transforms leaves its first scale or rotation; fails if none does in time.</summary>
	void AssertMoves(float seconds, params Transform[] ts)
	{
		// Snapshots taken before any stepping, so movement is measured from the state at the call.
		var scales = ts.Select(t => t.localScale).ToArray();
		var rotations = ts.Select(t => t.localRotation).ToArray();
		// The budget is 60 frames per second asked for, so 3 s gives 180 steps. The method returns
		// at the first frame where any one transform moved.
		for (int f = 0; f < seconds * 60; f++)
		{
			EngineHost.Step(GamePlayer.FrameTime);
			for (int i = 0; i < ts.Length; i++)
				if (ts[i].localScale != scales[i] || Quaternion.Angle(ts[i].localRotation, rotations[i]) > 1f)
					return;
		}
		// Reached only when no transform changed scale or turned more than 1 degree within the
		// budget.
		Assert.Fail("no idle movement");
	}

	MenuManager Menu => MenuManager.Instance;

	/// <summary>
	/// Waits 4 s so the title's entry animations are done before the play button is clicked.
	/// Asserting the click fails the test if the button did not take it.
	/// </summary>
	void ToPlay()
	{
		Start("LevelSelection");
		Game.Wait(4);
		Assert.True(Game.Click("PlayButtonInvisible"));
	}

	[Theory]
	[InlineData("yes")]
	[InlineData("no")]
	public void TitleScreenAppearsIdlesAndPromptsForARatingOnlyWhenEnabled(string rateApp)
	{
		// as ChildProtectionSettings.setChildProtectionSettings stores rate_app_enabled
		PlayerPrefs.SetString("CP_REMOTE" + "rate_app_enabled", rateApp);
		Start("LevelSelection");
		// Start positions are taken before any frame runs, so the later comparisons see how far
		// each object moved in.
		Vector3 stage = Pos("PuzzleTemplateParent"), shadow = Pos("ShadowPlane"), theme = Pos("ThemeButton"), sdk = Pos("AlvitroEntrance");
		// At 1.9 s no rating prompt may be up yet; by 6 s it must have appeared once, and only in
		// the "yes" row.
		Game.Wait(1.9f);
		Assert.Empty(RateBox.Instance.Shown);
		Game.Wait(4.1f);
		if (rateApp == "yes")
		{
			// Assert.Single both checks that exactly one dialog was shown and returns it.
			RateBox.Dialog d = Assert.Single(RateBox.Instance.Shown);
			string app = TextLocalization.GetText("app.title");
			// A lookup that echoes its key means the text is missing, so the key itself must not
			// come back.
			Assert.NotEqual("app.title", app);
			Assert.Equal(app, d.Title);
			// The message's %@ placeholder is filled with the app title.
			Assert.Equal(TextLocalization.GetText("screen.rateapp.message").Replace("%@", app), d.Message);
			Assert.Contains(app, d.Message);
			Assert.Equal(TextLocalization.GetText("screen.rateapp.rate_button"), d.RateButton);
			// The reject label is only checked not to be the raw key.
			Assert.NotEqual("screen.rateapp.cancel_button", d.RejectButton);
		}
		else
			Assert.Empty(RateBox.Instance.Shown);

		Assert.True(TitleShown());
		Transform title = GameObject.Find("Title").transform;
		// The title as a whole is back at full scale, even though its letters still punch.
		Assert.Equal(1f, title.localScale.x, 3);
		Transform[] letters = Enumerable.Range(0, title.childCount).Select(i => title.GetChild(i)).ToArray();
		Assert.All(letters, l => Assert.True(l.gameObject.activeSelf && l.localScale.x > 0.8f)); // idles punch them a little
		// the stage and its shadow rose, the theme and SDK buttons slid in from the sides
		Assert.True(Pos("PuzzleTemplateParent").y > stage.y && Pos("ShadowPlane").y > shadow.y);
		Assert.True(Pos("ThemeButton").x < theme.x && Pos("AlvitroEntrance").x > sdk.x);
		// The drag objects belong to the play screen and must not exist on the title.
		Assert.Null(GameObject.Find("Drag_Forms"));
		// Each call gets its own 3 s budget: first the play button must move, then any one of the
		// letters.
		AssertMoves(3, GameObject.Find("PlayButton").transform);
		AssertMoves(3, letters);
	}

	[Fact]
	public void PlayScreenBringsDragObjectsButtonsAndHintsFromADragObjectToThePlayButton()
	{
		ToPlay();
		Game.Wait(2);
		// The title letters are hidden once the play screen is up.
		Assert.False(TitleShown());
		var helpers = UnityEngine.Object.FindObjectsOfType<PuzzleElementAttachmentHelper>();
		// The play screen holds exactly four drag-object helpers.
		Assert.Equal(4, helpers.Length);
		// The drag objects end their rise at world y 1.5, checked to 3 decimals.
		Assert.Equal(1.5f, GameObject.Find("Drag_Forms").transform.position.y, 3);
		string unlock = TextLocalization.GetText("iap.button.unlock");
		Assert.NotEqual("iap.button.unlock", unlock);
		// The buy button's label shows the translated unlock text, not the key.
		Assert.Equal(unlock, Find<UnityEngine.UI.Text>("BuyFullVersion_Label").text);
		// The two corner buttons mirror each other about the centre.
		AssertAt(-860, 440, "BackToTitle");
		AssertAt(860, 440, "ToParentGate");

		// after timeBeforeShowHints (3 s) and an interval of 2..4 s a hand starts on a drag object
		Assert.Null(UnityEngine.Object.FindObjectOfType<TouchHint>());
		TouchHint hint = null;
		// Polls every frame for up to 6 s on top of the 2 s already waited and stops at the first
		// hint found.
		for (int f = 0; f < 6 * 60 && hint == null; f++)
		{
			Game.Wait(GamePlayer.FrameTime);
			hint = UnityEngine.Object.FindObjectOfType<TouchHint>();
		}
		Assert.NotNull(hint);
	}

	[Fact]
	public void EachEndingHintFreesItsOwnSlotAndNoHintsShareADragObject()
	{
		// A fixed seed makes the shuffled slot order and the hint intervals repeat from run to
		// run.
		UnityEngine.Random.InitState(5);
		Start("LevelSelection");
		// quick hints, so that all four slots fill, the slots get shuffled and hints end in other orders
		Scenes.Set(Menu, "timeBeforeShowHints", 0f);
		Scenes.Set(Menu, "minHintIntervalTime", 0.3f);
		Scenes.Set(Menu, "maxHintIntervalTime", 0.6f);
		// Hints use the shortened timings set just above once the play screen opens.
		Game.Wait(4);
		Game.Click("PlayButtonInvisible");
		int ended = 0;
		// Holds the hints seen so far. A destroyed TouchHint compares equal to null through
		// Unity's overloaded ==, which is how the loop notices a hint ending.
		var seen = new System.Collections.Generic.HashSet<TouchHint>();
		for (int f = 0; f < 8 * 60; f++)
		{
			Game.Wait(GamePlayer.FrameTime);
			var live = UnityEngine.Object.FindObjectsOfType<TouchHint>().ToArray();
			// Counts the hints destroyed since the previous frame. Removing them right after
			// ensures each ending is counted once.
			ended += seen.Count(h => h == null);
			seen.RemoveWhere(h => h == null);
			seen.UnionWith(live);
			// The slot index each live hint holds, read from its private pos field.
			int[] held = live.Select(h => Field<int>(h, "pos")).ToArray();
			// Equal counts before and after Distinct mean no two live hints hold the same slot.
			Assert.Equal(held.Length, held.Distinct().Count());
			// Each slot must read free exactly when no live hint holds its position, whichever
			// order the hints end in.
			foreach (MenuManager.PosCheck p in Field<MenuManager.PosCheck[]>(Menu, "posChecks"))
				Assert.Equal(!held.Contains(p.pos), p.free);
		}
		// Over 8 s with intervals of 0.3 to 0.6 s, at least six hints must have ended.
		Assert.True(ended >= 6, "hints ended: " + ended);

		// leaving the play screen removes the hints at once and frees every slot; none start on the title
		Game.Click("BackToTitle");
		// Four seconds covers the way back to the title.
		Game.Wait(4);
		Assert.Null(UnityEngine.Object.FindObjectOfType<TouchHint>());
		Assert.All(Field<MenuManager.PosCheck[]>(Menu, "posChecks"), p => Assert.True(p.free));
	}

	[Fact]
	public void BackButtonAndEscapeWalkBackScreenByScreenAndQuitOnTheTitle()
	{
		ToPlay();
		Game.Wait(2);
		Assert.True(Game.Click("BackToTitle"));
		Game.Wait(2);
		Assert.True(TitleShown());
		// All three play-screen objects are gone again on the title.
		Assert.False(Shown("BackToTitle") || Shown("Drag_Forms") || Shown("ToParentGate"));

		Game.Click("PlayButtonInvisible");
		Game.Wait(2);
		// The parents button opens the screen with the chapter buttons.
		Assert.True(Game.Click("ToParentGate"));
		Game.Wait(2);
		Assert.True(Shown("ChapterButtons"));
		// Escape on the parents screen goes back one step, to the play screen, not to the title.
		Game.Run("key Escape");
		Game.Wait(2);
		Assert.False(Shown("ChapterButtons"));
		Assert.True(Shown("BackToTitle") && Shown("Drag_Forms"));
		Game.Run("key Escape");
		// the title's letters pop in until 2.3 s; the play button's first idle turn comes after 3.5 s
		Game.Wait(2.5f);
		Assert.True(TitleShown());
		Assert.False(Shown("BackToTitle"));
		// Escape has so far only walked back; no quit has been asked for yet.
		Assert.False(EngineHost.QuitRequested);
		// A further Escape on the title asks the engine to quit and sets the menu's
		// applicationQuitting flag.
		Game.Run("key Escape");
		Assert.True(EngineHost.QuitRequested);
		Assert.True(Field<bool>(Menu, "applicationQuitting"));
	}

	[Fact]
	public void SecondDelayButtonWithinASecondAndEscapeDuringTweensOrAGateChangeNothing()
	{
		ToPlay();
		Game.Run("key Escape"); // the play button is still turning
		Game.Wait(2);
		// The Escape sent while the play button turned was ignored, so the play screen is still
		// up.
		Assert.True(Shown("BackToTitle") && !TitleShown());

		Assert.True(Game.Click("BackToTitle"));
		// One accepted click blocks the menu's triggers right away.
		Assert.False(Menu.AllowedToTrigger());
		Assert.False(Game.Click("BackToTitle")); // DisableInputForASec
		Assert.True(Game.Click("ToParentGate")); // taken by the button, refused by the window
		// The block still holds at 0.8 s and is over by 1.0 s.
		Game.Wait(0.8f);
		Assert.False(Menu.AllowedToTrigger());
		Game.Wait(0.2f);
		Assert.True(Menu.AllowedToTrigger());
		Game.Wait(1.5f);
		// The blocked parents button did not open the chapter buttons; the first click's way back
		// to the title went through.
		Assert.True(TitleShown());
		Assert.False(Shown("ChapterButtons"));
	}
}
