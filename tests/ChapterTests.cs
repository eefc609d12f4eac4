// Chapter selection, opening a chapter from a tile, starting a game type, the chapter scene and its exits.
using System.Linq;
using com.netease.alvitro.sdk.open;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu's screens as the player reaches them (shared by ChapterTests, ProgressTests and RemoteTests).</summary>
public abstract class MenuScreens : PlayerTest
{
	/// <summary>
	/// Name of the active scene, which the tests check after each navigation.
	/// </summary>
	protected static string Scene => SceneManager.GetActiveScene().name;
	/// <summary>
	/// Counts "auth" entries in the adapter's call log. The tests read each entry as one purchase
	/// request.
	/// </summary>
	protected static int AuthCalls => AlvitroUnityAdapter.Calls.Count(c => c == "auth");

	/// <summary>
	/// Loads LevelSelection and waits 3 s before tapping play. When paid is set, the account is
	/// marked paid before the tap, then the test waits 2 s for the play screen.
	/// </summary>
	protected void PlayScreen(bool paid = false)
	{
		Start("LevelSelection");
		Game.Wait(3);
		if (paid)
			AlvitroUnityAdapter.SetPaidForTest(true);
		Assert.True(Game.Click("PlayButtonInvisible"));
		Game.Wait(2);
	}

	/// <summary>
	/// Reaches the parent screen through the play screen and waits 3 s for it to open.
	/// </summary>
	protected void ParentScreen()
	{
		PlayScreen();
		Assert.True(Game.Click("ToParentGate"));
		Game.Wait(3);
	}
}

public class ChapterTests : MenuScreens
{
	[Fact]
	public void ParentGateShowsTheFirstTypesTabAndTilesAndAnotherTabReplacesThem()
	{
		// Saved stage 5 of a 10-stage chapter: the tile's bar below shows 5 / 10 = 0.5.
		PlayerPrefs.SetInt("Forms_1_currentStage", 5);
		ParentScreen();
		Assert.Null(GameObject.Find("PuzzleTemplateParent"));
		Assert.Equal(1f, Find<Image>("MaskBG").color.a);
		Assert.Equal(46f, Find<HorizontalLayoutGroup>("GameTypeButtons").spacing);
		GameTypeButton forms = Find<GameTypeButton>("Tab_Forms"), colors = Find<GameTypeButton>("Tab_Colors");
		Assert.True(forms.Selected);
		Assert.False(colors.Selected);
		Assert.Equal(forms.FlagColor, Find<Image>("WindowTopBar").color);
		Assert.Equal("SHAPES", Find<Text>("Tab_Forms_Title").text);
		Assert.Equal("COLORS", Find<Text>("Tab_Colors_Title").text);

		Transform tile = GameObject.Find("ChapterButton_Forms_1").transform;
		Assert.Equal(0.5f, tile.Find("ProgressBarBack/ProgressBar").GetComponent<Image>().fillAmount, 3);
		Assert.Equal("EASY", tile.Find("DifficultyText").GetComponent<Text>().text);
		Assert.Equal(new[] { "dot_fill", "dot_empty", "dot_empty", "dot_empty" },
			tile.Find("DifficultyDots").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
		Assert.Equal(new Color(0.55f, 0.75f, 1f), tile.GetComponent<Image>().color);
		Assert.False(tile.Find("PayLogo").gameObject.activeSelf);
		// GameObject.Find returns only active objects, so this shows the Forms_3 tile's PayLogo is
		// visible.
		Assert.NotNull(GameObject.Find("ChapterButton_Forms_3/PayLogo"));

		// A tab switch removes the Forms tiles, builds the Colors tiles and recolours the top bar
		// with the tab's flag colour.
		Assert.True(Game.Click("Tab_Colors"));
		Game.Wait(1.5f);
		Assert.True(colors.Selected);
		Assert.False(forms.Selected);
		Assert.Equal(colors.FlagColor, Find<Image>("WindowTopBar").color);
		Assert.Null(GameObject.Find("ChapterButton_Forms_1"));
		Assert.Equal(new Color(1f, 0.8f, 0.5f), Find<Image>("ChapterButton_Colors_1").color);

		Assert.True(Game.Click("BackToPlay"));
		Game.Wait(2);
		Assert.Null(GameObject.Find("GameTypeButtons"));
		Assert.NotNull(GameObject.Find("ToParentGate"));
		Assert.NotNull(GameObject.Find("PuzzleTemplateParent"));
	}

	[Fact]
	public void LockedTileAsksForThePurchaseAndStaysInTheMenu()
	{
		ParentScreen();
		// A locked tile makes one purchase request and does not load a scene.
		Assert.True(Game.Click("ChapterButton_Forms_2"));
		Game.Wait(1.5f);
		Assert.Equal(1, AuthCalls);
		Assert.Equal("LevelSelection", Scene);
	}

	/// <summary>
	/// Saved 4 loads stage 4 and keeps the save. Saved 10 is a finished chapter, which restarts at
	/// stage 0 and saves 0.
	/// </summary>
	[Theory]
	[InlineData(4, 4)]
	[InlineData(10, 0)]
	public void FreeTileLoadsItsSavedStageAndAFinishedOneRestarts(int saved, int loaded)
	{
		PlayerPrefs.SetInt("Forms_1_currentStage", saved);
		ParentScreen();
		Image bar = GameObject.Find("ChapterButton_Forms_1/ProgressBarBack/ProgressBar").GetComponent<Image>();
		Assert.True(Game.Click("ChapterButton_Forms_1"));
		Game.Wait(0.5f);
		// a finished chapter's bar drains first
		Assert.Equal("LevelSelection", Scene);
		// At 0.5 s a bar at stage 4 still reads 4 / 10 = 0.4, while a finished bar is partway
		// through draining.
		Assert.InRange(bar.fillAmount, saved == 10 ? 0.1f : 0.39f, saved == 10 ? 0.9f : 0.41f);
		Game.Wait(2);
		Assert.Equal("Forms_1", Scene);
		Assert.Equal(loaded, LevelManager.Instance.CurrentStage);
		Assert.Equal(loaded == 0 ? 0 : saved, PlayerPrefs.GetInt("Forms_1_currentStage"));
	}

	/// <summary>
	/// Converts both world points to screen points with the puzzle scene's perspective camera, then
	/// drags between them.
	/// </summary>
	void Drag(string name, Vector3 target)
	{
		Camera cam = PuzzleSceneManager.Instance.PerspectiveCam;
		Vector3 from = cam.WorldToScreenPoint(GameObject.Find(name).transform.position), to = cam.WorldToScreenPoint(target);
		EngineHost.Drag(from.x, from.y, to.x, to.y);
	}

	/// <summary>
	/// A paid player goes to the saved chapter, or Colors_1 if none is saved. A free player goes to
	/// Colors_1 even with Colors_3 saved.
	/// </summary>
	[Theory]
	[InlineData(true, null, "Colors_1")]
	[InlineData(true, "Colors_3", "Colors_3")]
	[InlineData(false, "Colors_3", "Colors_1")]
	public void TypeDroppedOnThePlayButtonLoadsItsLastFreeOrFirstChapter(bool paid, string saved, string expected)
	{
		PlayScreen(paid);
		if (saved != null)
			PlayerPrefs.SetString("_lastChapterColors", saved);
		// The colour is read before the drop. After the drop the play button takes the dragged
		// type's colour and icon.
		Color orange = Find<MeshRenderer>("Mesh_Drag_Colors").material.color;
		Drag("Drag_Colors", GameObject.Find("PlayButton").transform.position);
		Game.Wait(0.3f);
		Assert.Equal("do_colors", Find<SpriteRenderer>("Icon").sprite.name);
		Assert.Equal(orange, Find<MeshRenderer>("Mesh_PlayButton").material.color);
		Game.Wait(2.5f);
		Assert.Equal(expected, Scene);
		Assert.Equal(0, LevelManager.Instance.CurrentStage);
	}

	[Fact]
	public void TypeDroppedElsewhereGoesBackAndATypeWithoutFreeChapterAsksForThePurchase()
	{
		PlayScreen();
		Transform numbers = GameObject.Find("Drag_Numbers").transform;
		Vector3 home = numbers.position;
		// Dropped away from the play button, the piece is first left near the drop point and is
		// back home within 0.5 s.
		Drag("Drag_Numbers", new Vector3(2, 3, 0));
		Assert.True(numbers.position.x < 5);
		Game.Wait(0.5f);
		Assert.Equal(home, numbers.position);

		// Locking Numbers_1 leaves Numbers without a free chapter. The drop then ends with the old
		// MenuManager destroyed, the scene still LevelSelection and one purchase request.
		LevelManager.Instance.AddLockedChapter("Numbers_1");
		MenuManager menu = MenuManager.Instance;
		Drag("Drag_Numbers", GameObject.Find("PlayButton").transform.position);
		Game.Wait(3);
		Assert.Equal("LevelSelection", Scene);
		Assert.True(menu == null);
		Assert.Equal(1, AuthCalls);
		Assert.NotNull(GameObject.Find("ToParentGate"));
	}

	[Fact]
	public void ChapterButtonsSlideInFromOffScreen()
	{
		Start("Forms_1");
		RectTransform controls = (RectTransform)GameObject.Find("ControlButtons").transform;
		// The buttons start 1000 units left of their final x of -840 and arrive within 1.2 s.
		Assert.Equal(-1840f, controls.anchoredPosition.x);
		Game.Wait(1.2f);
		Assert.Equal(new Vector2(-840, 360), controls.anchoredPosition);
		Assert.Equal(new Vector2(840, 440), ((RectTransform)GameObject.Find("ThemeToggleButton").transform).anchoredPosition);
	}

	[Theory]
	[InlineData("ExitButtonSprite")]
	[InlineData("ExitButtonScale")]
	[InlineData("BackToMenuButton")]
	public void ExitButtonsLeaveForTheMenusPlayScreen(string button)
	{
		Start("Forms_1");
		Game.Wait(1.2f);
		// The two exit buttons need a confirming tap. The first tap opens the button, and after
		// 3.5 s it has closed by itself, so the next tap only opens it again. BackToMenuButton
		// leaves on a single tap.
		if (button != "BackToMenuButton")
		{
			// one tap opens it and it closes by itself: the next single tap only opens it again
			Assert.True(Game.Click(button));
			Game.Wait(3.5f);
			Assert.True(Game.Click(button));
			Game.Wait(1);
			Assert.Equal("Forms_1", Scene);
		}
		Assert.True(Game.Click(button));
		Game.Wait(1);
		Assert.Equal("LevelSelection", Scene);
		Game.Wait(1.5f);
		Assert.NotNull(GameObject.Find("ToParentGate"));
		// Leaving a chapter makes no purchase request.
		Assert.Equal(0, AuthCalls);
	}
}
