// Layout by screen; WK_Helper's checks.
using System.Globalization;
using UnityEngine;
using Xunit;
using static Player.Scenes;

/// <summary>
/// The tests change CurrentCulture, and the culture saved here is restored in Dispose.
/// </summary>
public class LayoutTests : PlayerTest
{
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	/// <summary>
	/// The ratios are 1812/1000 = 1.812, 1.71, 1.69 and 768/1024 = 0.75, one in each bucket.
	/// </summary>
	[Theory]
	[InlineData(1812, 1000, 0)]
	[InlineData(1710, 1000, 1)]
	[InlineData(1690, 1000, 2)]
	[InlineData(768, 1024, 3)]
	public void ChapterIsArrangedPerBucket(int w, int h, int bucket)
	{
		Start("Forms_1", w, h);
		PositionAdjustment adjust = null;
		// The adjusted object gets an x offset of 1 to 4 per bucket. StartPos then reports bucket
		// + 1, showing that the active bucket's offset is applied.
		EngineHost.Build(() =>
		{
			adjust = UI("Adjusted", null).AddComponent<InitialRectVals>().gameObject.AddComponent<PositionAdjustment>();
			foreach (var (field, x) in new[] { ("iPhoneX", 1), ("_16_9", 2), ("_16_10", 3), ("_4_3", 4) })
				Set(adjust, field + "_Adjustment", new Vector3(x, 0, 0));
		});
		EngineHost.Step();
		// buckets 18:9, 16:9, 16:10, 4:3
		Assert.Equal((new[] { 30f, 34, 37, 42 }[bucket], new[] { -7.5f, -6.5f, -6, -5 }[bucket], new[] { 1, 1, 0.95f, 0.85f }[bucket]),
			(PuzzleSceneManager.Instance.PerspectiveCam.fieldOfView, GameObject.Find("DrawerLeft").transform.localPosition.x, PuzzleElementFactory.Instance.StageScaleAdjustment));
		Assert.Equal(bucket == 0 ? -780 : -840, GameObject.Find("ExitButtonScale").transform.localPosition.x);
		Assert.Equal(bucket + 1, adjust.GetComponent<InitialRectVals>().StartPos().x);
		// An integer form of w / h > 1.4. 768x1024 is not wide, so the stage sits at y = -0.5.
		bool wide = w * 10 > h * 14;
		Assert.Equal((wide, wide ? 0 : -0.5f), (WK_Helper.Instance.IsWidescreen(), GameObject.Find("Stage").transform.position.y));
	}

	WK_Helper Helper()
	{
		Start("Splash");
		return WK_Helper.Instance;
	}

	[Fact]
	public void HelperClassifiesDeviceSpeedByFrameRateAndCores()
	{
		WK_Helper h = Helper();
		// Too few cores marks a device very slow at any frame rate, so the fast rows expect that
		// result.
		bool cores = SystemInfo.processorCount < 4;
		foreach (var (fps, slow, mid, verySlow) in new[] { (60, false, false, cores), (20, false, true, cores), (12, true, true, cores), (8, true, true, true) })
		{
			// Runs 0.5 s at the given frame step: 60 fps is high, 20 is mid, 12 is slow and mid, 8
			// is also very slow.
			EngineHost.RunSeconds(0.5f, 1f / fps);
			Assert.Equal((slow, mid, verySlow, !mid && !verySlow), (h.IsSlowDevice(), h.IsMidDevice(), h.IsVerySlowDevice(), h.IsHighDevice()));
		}
	}

	[Fact]
	public void HelperCountsOnlyADenseScreenUpTo1920AsAPhone()
	{
		WK_Helper h = Helper();
		// 1080x1920 at 420 dpi counts as a phone. 1920x1080 at 200 dpi does not.
		EngineHost.SetScreen(1080, 1920, 420);
		Assert.True(h.IsPhone());
		EngineHost.SetScreen(1920, 1080, 200);
		Assert.False(h.IsPhone());
	}

	[Fact]
	public void HelperMapsRegionalLanguagesAndPassesOthersThrough()
	{
		WK_Helper h = Helper();
		foreach (var (device, code) in new[] { ("zh-HK", "tw"), ("zh-SG", "cn"), ("fi-FI", "fi-FI"), ("de-AT", "de") })
		{
			CultureInfo.CurrentCulture = new CultureInfo(device);
			Assert.Equal(code, h.GetLanguageCode());
		}
	}

	[Fact]
	public void HelperBuildsTheRemoteWebcallParametersFromAppDeviceAndLocale()
	{
		WK_Helper h = Helper();
		CultureInfo.CurrentCulture = new CultureInfo("de-AT");
		Assert.Equal("?bundle-id=de.ralrenix.puzzle&uuid=" + SystemInfo.deviceUniqueIdentifier
			+ "&app-id=<your-appsflyer-id>&lang=de&country=AT&model=Stand-in-Android-Device", h.GetRemoteWebcallParameters());
	}

	[Fact]
	public void FirstLaunchEndsAtOncePausedComesBackOnResumeAndEndsByQuitting()
	{
		WK_Helper h = Helper();
		// Pausing writes 0 at once; the default of 1 tells it apart from a missing key.
		EngineHost.Pause(true);
		// saved at once, taken back on resume, ended by quitting
		Assert.Equal(0, PlayerPrefs.GetInt("FIRST_TIME_LAUNCHED", 1));
		EngineHost.Focus(true);
		Assert.True(h.IsFirstTimeLaunched());
		Application.Quit();
		Assert.False(h.IsFirstTimeLaunched());
	}

	public override void Dispose()
	{
		CultureInfo.CurrentCulture = culture;
		base.Dispose();
	}
}
