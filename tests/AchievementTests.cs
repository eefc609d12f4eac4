// Shape achievements (LevelManager's lists and saves) and the reward crates of a chapter scene.
using System.Collections.Generic;
using System.Linq;
using com.netease.alvitro.sdk.open;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Shape = PuzzleElementSetup.ElementShape;

/// <summary>
/// Each test loads a scene with Start, moves the game clock forward with Game.Wait and finds
/// objects by name. The times in the comments below count from the step that starts the reveal.
/// </summary>
public class AchievementTests : PlayerTest
{
	/// <summary>
	/// PlayerPrefs key that holds the unlocked shapes as one string, with ';' after each name. The
	/// tests compare it as plain text.
	/// </summary>
	const string Saved = "_unlockedShapes";
	/// <summary>
	/// The save a first run writes: five shapes, each ending in ';'. An unlock appends its own
	/// entry, so unlocking moon gives Starting + "moon;".
	/// </summary>
	const string Starting = "square;triangle;ring;star;cube;";

	/// <summary>
	/// Names of the clips that the SceneSounds AudioSource has played, in play order. The sequence
	/// assertion below depends on that order.
	/// </summary>
	static List<string> Sounds() => Find<AudioSource>("SceneSounds").Played.Select(c => c.name).ToList();

	[Fact]
	public void StageGiftsAShapeThroughTheCrate()
	{
		Start("Forms_1");
		Game.Wait(0.5f);
		// A stage's StageAchievement gifts a locked shape as the stages would call it.
		StageAchievement stage = new GameObject("Stage_5").AddComponent<StageAchievement>();
		// ElementToGift comes from a star setup while ShapeToGift is moon. The test unlocks
		// ShapeToGift but shows ElementToGift, so the two can differ.
		stage.SetElementToGift(new PuzzleElementSetup { shape = Shape.star });
		stage.ShapeToGift = Shape.moon;
		// Fired stays false until the done callback calls SaveAchievementDone, and it turns true
		// at the end.
		Assert.False(stage.Fired());
		stage.Firing();
		Assert.Contains(EngineHost.Logged, l => l.Message.Contains("Achieving: moon"));
		LevelManager.Instance.AddUnlockedShapes(stage.ShapeToGift);
		GameObject element = PuzzleElementFactory.Instance.GetElement(stage.ElementToGift, false);
		int done = 0;
		// done counts how many times the callback runs. The final check of 1 shows the reveal
		// calls it once, even after the extra tap below.
		PuzzleSceneManager.Instance.InitiateAchievement(true, element, () => { done++; stage.SaveAchievementDone(); });

		// At 0.05 s the background alpha and the crate scale are both still fading in. By 0.6 s
		// they settle at 0.5 and 1.
		Game.Wait(0.05f);
		Image background = Find<Image>("AchievementBackground");
		Transform box = GameObject.Find("Crate").transform;
		Assert.InRange(background.color.a, 0.001f, 0.4f);
		Assert.InRange(box.localScale.x, 0.001f, 0.5f);
		Game.Wait(0.55f);
		Assert.Equal(0.5f, background.color.a, 2);
		Assert.Equal(1f, box.localScale.x, 2);
		// The gifted element stays hidden while the crate is shown.
		Assert.False(element.activeSelf);

		Assert.True(Game.Click("Crate"));
		// Click returns true because the tap lands, but done and the sound list show it starts
		// nothing more.
		Assert.True(Game.Click("Crate")); // a second tap while it opens does nothing
		Game.Wait(0.35f);
		// 0.35 s after the tap the crate is destroyed, confetti plays and the element sits upright
		// under AchievementContent.
		Assert.Null(GameObject.Find("Crate"));
		Assert.True(Find<ParticleSystem>("Confetti").isPlaying);
		Assert.Equal(Find<Transform>("AchievementContent"), element.transform.parent);
		Assert.Equal(0f, element.transform.localEulerAngles.x, 2);
		Game.Wait(0.55f);
		// Counting from the tap: scale reaches 1 at 0.9 s, the element spins at 1.5 s, rises at
		// 2.55 s and is gone at 3.5 s.
		Assert.Equal(1f, element.transform.localScale.x, 2);
		Game.Wait(0.6f);
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(0, element.transform.localEulerAngles.y)) > 30f); // spinning
		Game.Wait(1.05f);
		Assert.True(element.transform.position.y > 1f); // flying up
		Game.Wait(0.95f);
		// Unity's overloaded == returns true for a destroyed object even though the C# reference
		// is still held.
		Assert.True(element == null);
		Assert.Equal(1, done);
		Assert.True(stage.Fired());
		Assert.Null(GameObject.Find("AchievementCanvas"));
		// The full sound sequence of a stage reveal, from the crate appearing to the rise.
		Assert.Equal(new[] { "AchAppear", "Bing05", "StarPlopp", "SoftDoneTwo", "SoftDone", "AchRiseUp" }, Sounds());
		Assert.DoesNotContain(Shape.moon, LevelManager.Instance.LockedShapes);

		// a done action that shows the next crate: that crate reports its own end
		GameObject next = PuzzleElementFactory.Instance.GetElement(new PuzzleElementSetup { shape = Shape.heart }, false);
		// Chained reveals: the first crate's done action starts a second crate. Only the second
		// crate's action increments done, so the count goes from 1 to 2.
		PuzzleSceneManager.Instance.InitiateAchievement(true, PuzzleElementFactory.Instance.GetElement(stage.ElementToGift, false),
			() => PuzzleSceneManager.Instance.InitiateAchievement(true, next, () => done++));
		// Each pass gives a crate 0.6 s to appear, taps it, then gives it 4 s to play out.
		for (int i = 0; i < 2; i++)
		{
			Game.Wait(0.6f);
			Assert.True(Game.Click("Crate"));
			Game.Wait(4f);
		}
		Assert.Equal(2, done);
	}

	/// <summary>
	/// A game-type reveal (first argument false). The cube tilts to -15 degrees and the heart stays
	/// level.
	/// </summary>
	[Theory]
	[InlineData(Shape.cube, -15f)]
	[InlineData(Shape.heart, 0f)]
	public void GameTypeRevealTiltsSolidShapesGrowsSinksAndDelaysTheRiseSound(Shape shape, float tilt)
	{
		Start("Forms_1");
		Game.Wait(0.5f);
		GameObject element = PuzzleElementFactory.Instance.GetElement(new PuzzleElementSetup { shape = shape }, true);
		int done = 0;
		PuzzleSceneManager.Instance.InitiateAchievement(false, element, () => done++);
		Game.Wait(0.6f);
		Game.Click("Crate");
		Game.Wait(0.35f);
		// DeltaAngle turns a stored 345 into -15, so a negative tilt can be compared directly.
		Assert.Equal(tilt, Mathf.DeltaAngle(0, element.transform.localEulerAngles.x), 1);
		Game.Wait(0.8f);
		// it spins at full size first; then it grows and sinks
		Assert.Equal((1f, 0), (element.transform.localScale.x, Sounds().Count(s => s == "SoftDone")));
		Game.Wait(1.75f);
		// At 2.9 s the element has grown to 1.25 and sunk to y = -2.25.
		Assert.Equal(1.25f, element.transform.localScale.x, 2);
		Assert.Equal(-2.25f, element.transform.position.y, 2);
		// After this wait, 3.42 s have passed since the tap, before the sound at 3.5 s. The next
		// 0.2 s brings the time to 3.62 s, so it has played.
		Game.Wait(0.52f); // the sequence reaches the rise at 3.35 s, the sound follows 0.15 s later
		Assert.DoesNotContain("AchRiseUp", Sounds());
		Game.Wait(0.2f);
		Assert.Single(Sounds(), "AchRiseUp");
		// done is still 0 while the element rises. It becomes 1 once the element is destroyed, by
		// 4.82 s.
		Assert.Equal(0, done);
		Game.Wait(1.2f);
		Assert.True(element == null);
		Assert.Equal(1, done);
	}

	[Fact]
	public void FirstRunSavesStartingShapesLaterRunAppliesUnlocksOncePerSession()
	{
		Start("Forms_1");
		Game.Wait(0.1f);
		LevelManager levels = LevelManager.Instance;
		// The default of -1 tells a missing key apart from the 0 that the first run writes. 20
		// shapes start locked.
		Assert.Equal(Starting, PlayerPrefs.GetString(Saved));
		Assert.Equal(0, PlayerPrefs.GetInt("_achievedOneFreeGift", -1));
		Assert.Equal(20, levels.LockedShapes.Length);
		levels.AddUnlockedShapes(Shape.moon);
		Assert.Equal(Starting + "moon;", PlayerPrefs.GetString(Saved));
		Assert.Equal(19, levels.LockedShapes.Length);
		Assert.DoesNotContain(Shape.moon, levels.LockedShapes);
		// A repeated setup adds nothing; a shape already available changes nothing but the save.
		PlayerPrefs.DeleteKey(Saved);
		levels.SetupAchievements();
		levels.AddUnlockedShapes(Shape.square);
		Assert.Equal(Starting + "moon;", PlayerPrefs.GetString(Saved));
		Assert.Equal(19, levels.LockedShapes.Length);

		// A save with two extra unlocks, placed before a relaunch. The new LevelManager reads it
		// and leaves 18 shapes locked.
		PlayerPrefs.SetString(Saved, Starting + "moon;cone;");
		Start("Forms_1"); // a later launch
		Game.Wait(0.1f);
		Assert.NotSame(levels, LevelManager.Instance);
		Shape[] locked = LevelManager.Instance.LockedShapes;
		Assert.Equal(18, locked.Length);
		Assert.DoesNotContain(Shape.moon, locked);
		Assert.DoesNotContain(Shape.cone, locked);
		Assert.Equal(Starting + "moon;cone;", PlayerPrefs.GetString(Saved));
	}

	[Theory]
	[InlineData(false, false, "5")]
	[InlineData(true, false, "5,10,15")]
	[InlineData(true, true, "")]
	public void AchievementStageEveryFifthStageOnceForFreeAlwaysForPremiumWhileShapesAreLocked(bool premium, bool allUnlocked, string expected)
	{
		Start("Splash");
		Game.Wait(0.1f);
		if (premium)
			AlvitroUnityAdapter.SetPaidForTest(true);
		Game.Wait(0.1f);
		Assert.Equal(premium, AlvitroSDK.AlvitroHelper.IsPremiumAccount);
		LevelManager levels = LevelManager.Instance;
		if (allUnlocked)
			foreach (Shape s in levels.LockedShapes)
				levels.AddUnlockedShapes(s);
		// The lambda ignores i, so each answer comes from LevelManager's own state, and the number
		// and order of calls matter. Where is lazy: IsAchievementStage runs only while string.Join
		// enumerates, once per stage, 15 calls in all.
		var stages = Enumerable.Range(1, 15).Where(i => levels.IsAchievementStage());
		Assert.Equal(expected, string.Join(",", stages));
		// After its one gift a free account has the flag set to 1. A premium account leaves it at
		// 0.
		Assert.Equal(premium ? 0 : 1, PlayerPrefs.GetInt("_achievedOneFreeGift"));
	}

	[Fact]
	public void ClearPlayerPrefsRestoresStartingShapesAndDeletesEveryKey()
	{
		Start("Forms_1");
		Game.Wait(0.1f);
		LevelManager.Instance.AddUnlockedShapes(Shape.moon);
		LevelManager.Instance.UpdateProgress("Forms_1", 3);
		// Clearing resets the in-memory locked list to all 20 shapes, moon included, and removes
		// the shape, progress and gift keys.
		new GameObject("Debug").AddComponent<ClearPlayerPrefs>().DeletePlayerPrefsKeys();
		Assert.Equal(20, LevelManager.Instance.LockedShapes.Length);
		Assert.Contains(Shape.moon, LevelManager.Instance.LockedShapes);
		Assert.False(PlayerPrefs.HasKey(Saved) || PlayerPrefs.HasKey("Forms_1_currentStage") || PlayerPrefs.HasKey("_achievedOneFreeGift"));
		// Unlocking a starting shape afterwards saves exactly Starting, so moon is gone from the
		// set as well as from the save.
		LevelManager.Instance.AddUnlockedShapes(Shape.cube);
		Assert.Equal(Starting, PlayerPrefs.GetString(Saved));
	}

	[Fact]
	public void OldCrateOpensItsCapThenHidesAndEndsInAchievementDone()
	{
		// A static switch that makes the chapter scene build the old crate. Dispose resets it.
		Scenes.ChapterUsesOldCrate = true;
		Start("Forms_1");
		Game.Wait(0.5f);
		GameObject element = PuzzleElementFactory.Instance.GetElement(new PuzzleElementSetup { shape = Shape.moon }, false);
		int done = 0;
		PuzzleSceneManager.Instance.InitiateAchievement(true, element, () => done++);
		Game.Wait(0.6f);
		Assert.Equal(1f, Find<Image>("OldCrateCap").color.a, 2);
		Assert.Equal(0.5f, Find<Image>("OldAchievementBackground").color.a, 2);
		Assert.False(element.activeSelf);
		Transform cap = Find<Transform>("OldCrateCap");
		float capY = cap.position.y;
		Assert.True(Game.Click("OldCrate"));
		Game.Wait(0.4f);
		// 0.4 s after the tap the cap has moved up, but done stays 0 until the crate is destroyed,
		// by 1.6 s.
		Assert.True(cap.position.y > capY);
		Assert.Equal(0, done);
		Game.Wait(1.2f);
		Assert.Null(GameObject.Find("OldCrate"));
		Assert.True(element == null);
		Assert.Equal(1, done);
	}

	/// <summary>
	/// The switch is static and shared by tests that run one after another, so it is reset before
	/// the base cleanup.
	/// </summary>
	public override void Dispose()
	{
		Scenes.ChapterUsesOldCrate = false;
		base.Dispose();
	}
}
