/*
 * Runs the start-up path from Splash through Intro to LevelSelection at two screen sizes, checking
 * each stage after fixed waits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;

public class StartTests : PlayerTest
{
	[Theory]
	[InlineData(2340, 1080, VideoAspectRatio.FitHorizontally)]
	[InlineData(1920, 1080, VideoAspectRatio.FitVertically)]
	public void SplashAndIntroLeadToTheMenuWithOneSdkObject(int width, int height, VideoAspectRatio fit)
	{
		Start("Splash", width, height);
		// A looked-up text that differs from its key shows that localization is loaded once Splash
		// has started.
		Assert.NotEqual("iap.button.unlock", TextLocalization.GetText("iap.button.unlock"));
		Game.Wait(2.6f);
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
		// The 2340 by 1080 screen is wider than 1920 by 1080, and it expects FitHorizontally
		// instead of FitVertically.
		Assert.Equal(fit, Object.FindObjectOfType<VideoPlayer>().aspectRatio);
		Game.Wait(1f);
		Assert.Equal("LevelSelection", SceneManager.GetActiveScene().name);
		Assert.Single(GameObject.FindGameObjectsWithTag("alvitro"));
	}
}
