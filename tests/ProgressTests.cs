// LevelManager's progress rules, called as the puzzle stages call them.
using com.netease.alvitro.sdk.open;
using UnityEngine;
using Xunit;

public class ProgressTests : MenuScreens
{
	/// <summary>
	/// Runs from the menu so that login has happened. The paid state is set before the chapter
	/// loads, and the scene name check confirms the load happened.
	/// </summary>
	void InChapter(string chapter, bool paid)
	{
		Start("LevelSelection");
		Game.Wait(0.5f);
		if (paid)
			AlvitroUnityAdapter.SetPaidForTest(true);
		LevelManager.Instance.LoadChapterAtStage(chapter, 0);
		Game.Wait(1);
		Assert.Equal(chapter, Scene);
	}

	[Fact]
	public void ProgressAndFinishedMarksAreSavedAndShownOnTheTiles()
	{
		InChapter("Forms_1", false);
		LevelManager levels = LevelManager.Instance;
		// Progress is stored per chapter; the reset below clears Forms_2's stage and the current
		// stage together.
		levels.UpdateProgress("Forms_1", 6);
		levels.UpdateProgress("Forms_2", 3);
		levels.CurrentStage = 3;
		levels.ResetProgress("Forms_2");
		levels.SetCurrentAsOnceFinished("Forms_1");
		// A chapter whose name carries two types is saved as the last chapter of each of them, and
		// of no other type.
		levels.SaveCurrentChapter("FormsColors_9");
		Assert.Equal(0, levels.CurrentStage);
		Assert.Equal(0, PlayerPrefs.GetInt("Forms_2_currentStage", -1));
		Assert.Equal("FormsColors_9", PlayerPrefs.GetString("_lastChapterForms"));
		Assert.Equal("FormsColors_9", PlayerPrefs.GetString("_lastChapterColors"));
		Assert.False(PlayerPrefs.HasKey("_lastChapterNumbers"));

		levels.BackToLevelSelection();
		Game.Wait(1.5f);
		Assert.Equal("LevelSelection", Scene);
		Assert.True(Game.Click("ToParentGate"));
		Game.Wait(3);
		// The 6 stages saved for Forms_1 show as a 0.6 fill of its tile's bar.
		Assert.Equal(0.6f, Find<UnityEngine.UI.Image>("ChapterButton_Forms_1/ProgressBarBack/ProgressBar").fillAmount, 3);
		Assert.Equal(Vector3.one, GameObject.Find("ChapterButton_Forms_1/FinishedLogo").transform.localScale);
		Assert.Null(GameObject.Find("ChapterButton_Forms_2/FinishedLogo"));
		// Nothing in this free run reached the paywall, so the SDK got no auth call.
		Assert.Equal(0, AuthCalls);
	}

	[Theory]
	[InlineData("Forms_1", "Forms_2", false)]
	[InlineData("Forms_3", "Colors_1", true)]
	[InlineData("Rebuild_3", "Forms_1", true)]
	public void PremiumNextChapterLoadsAfterTheCrateOnATypeChange(string current, string next, bool crate)
	{
		// Rows: a next chapter of the same type loads directly, a change of type waits for the
		// crate click, and Rebuild_3 goes on to Forms_1.
		InChapter(current, true);
		LevelManager.Instance.AutoLoadNextChapter(current);
		Game.Wait(1);
		if (crate)
		{
			Assert.Equal(current, Scene);
			Assert.True(Game.Click("Crate"));
			// Five seconds covers the crate animation and the next chapter's load.
			Game.Wait(5);
		}
		Assert.Equal(next, Scene);
		// The new chapter starts at stage 0.
		Assert.Equal(0, LevelManager.Instance.CurrentStage);
	}

	[Theory]
	[InlineData("Forms_1", "_lastChapterForms", "Forms_2")]
	[InlineData("Rebuild_3", "_lastChapterRebuild", "Rebuild_1")]
	public void FreeAccountGoesToThePaywallWithTheChapterToResumeSaved(string current, string key, string saved)
	{
		InChapter(current, false);
		LevelManager.Instance.AutoLoadNextChapter(current);
		Game.Wait(1.5f);
		Assert.Equal("LevelSelection", Scene);
		// The chapter to resume is saved under its type's key: Forms_2 after Forms_1, and
		// Rebuild_1, not Forms_1, after Rebuild_3.
		Assert.Equal(saved, PlayerPrefs.GetString(key));
		// The free account is sent to the paywall, which asks the SDK once.
		Assert.Equal(1, AuthCalls);
		Assert.NotNull(GameObject.Find("ToParentGate"));
	}

	[Fact]
	public void ParentButtonLoadsTheNamedChapterAtItsStage()
	{
		InChapter("Forms_1", false);
		LevelManager.Instance.LoadChapterPerParentButton("Numbers_2", 3);
		Game.Wait(0.5f);
		Assert.Equal("Numbers_2", Scene);
		// The parent button loads the chapter at the stage passed in, here 3, not at stage 0.
		Assert.Equal(3, LevelManager.Instance.CurrentStage);
	}
}
