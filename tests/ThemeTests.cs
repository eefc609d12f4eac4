// The theme toggle (menu and chapter), its decorations per aspect, the snow stage and WK_WinterEdition.
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ThemeTests : PlayerTest
{
	/// <summary>
	/// Reads the saved theme as an int cast to Theme, giving -1 when the key is absent.
	/// </summary>
	static Theme Saved() => (Theme)PlayerPrefs.GetInt(LevelManager.CURRENT_THEME_KEY, -1);
	/// <summary>
	/// Name of the last clip played through the scene sound object's AudioSource. It tells the
	/// switch-on sound (SoftDone) from the switch-off sound (SoftDoneTwo).
	/// </summary>
	static string LastSceneSound() => Object.FindObjectOfType<WK_Sounds_Scene>().GetComponent<AudioSource>().Played.Last().name;
	static ParticleSystem Snow(string name) => Object.FindObjectOfType<StageThemeControl>().particleSystems.First(p => p.name == name);
	/// <summary>
	/// Alpha of the snow material's _TintColor, read as the snow's fade level: 0.8 when fully
	/// shown, 0 when off.
	/// </summary>
	static float Tint(string name) => Snow(name).GetComponent<ParticleSystemRenderer>().material.GetColor("_TintColor").a;
	/// <summary>
	/// Alpha of the stage's overlay canvas group: 1 with the theme on and 0 with it off.
	/// </summary>
	static float Overlay() => Object.FindObjectOfType<StageThemeControl>().canvasGroup.alpha;

	[Theory]
	[InlineData(1920, 1080, "Christmas_169", 3.8f, "Christmas_189")]
	[InlineData(2436, 1125, "Christmas_189", 4.2f, "Christmas_169")]
	public void MenuThemeButtonTogglesChristmasWithDecorationsOfTheAspect(int w, int h, string decorations, float x, string otherAspect)
	{
		Start("LevelSelection", w, h);
		Assert.Equal(Theme.Standart, Saved());
		Game.Wait(0.5f);
		// A click half a second after start leaves the theme Standart. Only the click after a
		// further 1.5 s switches it.
		Game.Click("ThemeButton");
		Assert.Equal(Theme.Standart, Saved());

		Game.Wait(1.5f);
		Assert.True(Game.Click("ThemeButton"));
		Assert.Equal(Theme.Christmas, Saved());
		Assert.False(Find<Image>("ThemeIcon_Snowman").enabled);
		Assert.True(Find<Image>("ThemeIcon_Sun").enabled);
		Assert.Equal("SoftDone", LastSceneSound());
		Assert.True(Snow("SnowForeground").isPlaying);
		// The decoration set is named by aspect, so the snowman's name depends on the screen size
		// under test.
		Transform snowman = GameObject.Find(decorations + "_Snowman").transform;
		// 0.9 s after switching, the snowman is still fully transparent. About 2.5 s later it
		// rests at -x and is opaque.
		Game.Wait(0.9f);
		Assert.Equal(0f, snowman.GetComponent<SpriteRenderer>().color.a);
		Game.Wait(2.5f);
		// Only the decorations for the current screen's aspect exist, so the other set is not
		// found.
		Assert.Null(GameObject.Find(otherAspect));
		// The resting spot depends on aspect: -3.8 at 1920 by 1080 and -4.2 at 2436 by 1125.
		Assert.Equal(-x, snowman.localPosition.x, 3);
		Assert.Equal(1f, snowman.GetComponent<SpriteRenderer>().color.a);
		Assert.Equal(1f, Find<Image>("ChristmasGarland").color.a);
		Assert.Equal(0.8f, Tint("SnowForeground"), 3);
		Assert.Equal(1f, Overlay());

		Assert.True(Game.Click("ThemeButton"));
		Assert.Equal(Theme.Standart, Saved());
		Assert.Equal("SoftDoneTwo", LastSceneSound());
		Assert.True(Find<Image>("ThemeIcon_Snowman").enabled);
		Game.Wait(2f);
		// Switching off slides the decorations 8 units outward. With x = 3.8 the snowman goes to
		// -11.8 and the tree to 11.8.
		Assert.Equal(-x - 8f, snowman.localPosition.x, 3);
		Assert.Equal(x + 8f, GameObject.Find(decorations + "_Tree").transform.localPosition.x, 3);
		Assert.Equal(0f, snowman.GetComponent<SpriteRenderer>().color.a);
		Assert.Equal(0f, Tint("SnowForeground"));
		// Switching off pauses the foreground snow rather than stopping it.
		Assert.True(Snow("SnowForeground").isPaused);
		Assert.Equal(0f, Overlay());
	}

	[Fact]
	public void SavedChristmasStartsWithSnowAndSlidesTheDecorationsIn()
	{
		PlayerPrefs.SetInt(LevelManager.CURRENT_THEME_KEY, (int)Theme.Christmas);
		Start("LevelSelection");
		Assert.Equal(Theme.Christmas, Saved());
		Assert.Equal(0.8f, Tint("SnowForeground"), 3);
		Assert.True(Snow("SnowForeground").isPlaying);
		Assert.Equal(1f, Overlay());
		// shown at rest, then hidden 8 units out in the same frame, then slid in
		Transform snowman = GameObject.Find("Christmas_169_Snowman").transform;
		Assert.Equal(-11.8f, snowman.localPosition.x, 3);
		Assert.Equal(0f, snowman.GetComponent<SpriteRenderer>().color.a);
		// After 4.5 s the snowman has slid the 8 units back, from -11.8 to its resting -3.8, and
		// faded in.
		Game.Wait(4.5f);
		Assert.Equal(-3.8f, snowman.localPosition.x, 3);
		Assert.Equal(1f, snowman.GetComponent<SpriteRenderer>().color.a);
		Assert.True(Find<Image>("ThemeIcon_Sun").enabled);
	}

	[Fact]
	public void ChapterThemeButtonTogglesTheSlowSnowAndOneStageOutlivesScenes()
	{
		Start("LevelSelection");
		// Reaches the chapter Forms_1 through the play button, the parent gate and the chapter
		// button, with a wait for each transition.
		Game.Click("PlayButtonInvisible");
		Game.Wait(2f);
		Game.Click("ToParentGate");
		Game.Wait(2.5f);
		Assert.True(Game.Click("ChapterButton_Forms_1"));
		Game.Wait(3f);
		Assert.Equal("Forms_1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

		Assert.True(Game.Click("ThemeToggleButton"));
		Assert.Equal(Theme.Christmas, Saved());
		Assert.True(Find<Image>("SunIcon").enabled);
		Assert.False(Find<Image>("SnowmanIcon").enabled);
		Assert.Equal("SoftDone", LastSceneSound());
		// In a chapter, the slow background snow runs while the foreground snow object stays
		// inactive.
		Assert.True(Snow("SnowBackgroundSlow").gameObject.activeSelf && Snow("SnowBackgroundSlow").isPlaying);
		Assert.False(Snow("SnowForeground").gameObject.activeSelf);
		Game.Wait(2f);
		Assert.Equal(0.8f, Tint("SnowBackgroundSlow"), 3);
		Assert.Equal(1f, Overlay());

		Assert.True(Game.Click("ThemeToggleButton"));
		Assert.Equal(Theme.Standart, Saved());
		Assert.Equal("SoftDoneTwo", LastSceneSound());
		Game.Wait(2f);
		Assert.True(Snow("SnowBackgroundSlow").isPaused);
		Assert.Equal(0f, Overlay());

		Assert.True(Game.Click("BackToMenuButton"));
		Game.Wait(2f);
		Assert.Equal("LevelSelection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// a second copy, as from a scene that holds one, goes at once
		Object.Instantiate(Resources.Load("ThemeAssets/Theme_Assets_Stage"));
		EngineHost.Step();
		// Only one StageThemeControl is left after a single step, even though the stage was
		// carried from Forms_1 back to the menu and a new copy was added.
		Assert.Single(Object.FindObjectsOfType<StageThemeControl>());
	}

	[Fact]
	public void WinterEditionBroadcastsToItsListenersOnly()
	{
		PlayerPrefs.SetInt(LevelManager.CURRENT_THEME_KEY, (int)Theme.Christmas);
		Start("LevelSelection");
		Game.Wait(4.5f);
		Transform snowman = GameObject.Find("Christmas_169_Snowman").transform;

		// An instance with ignoreGlobalWarming set runs its own OnDisableWinter once when toggled,
		// while the menu snowman stays at -3.8.
		WK_WinterEdition deaf = Scenes.Obj("WinterDeaf").AddComponent<WK_WinterEdition>();
		Scenes.Set(deaf, "ignoreGlobalWarming", true);
		int disabled = 0;
		deaf.OnDisableWinter = () => disabled++;
		Game.Wait(0.1f);
		deaf.OnTouch_ToggleButton();
		Game.Wait(1f);
		Assert.Equal(1, disabled);
		Assert.Equal(-3.8f, snowman.localPosition.x, 3);

		// Two ordinary instances listen here. Toggling one slides the menu decorations out to
		// -11.8 and hides the garland, and toggling it again brings them back.
		WK_WinterEdition listener = Scenes.Obj("WinterListener").AddComponent<WK_WinterEdition>();
		Scenes.Obj("WinterListener2").AddComponent<WK_WinterEdition>();
		Game.Wait(0.1f);
		listener.OnTouch_ToggleButton();
		Game.Wait(1.5f);
		Assert.Equal(-11.8f, snowman.localPosition.x, 3);
		Assert.Equal(0f, Find<Image>("ChristmasGarland").color.a);

		listener.OnTouch_ToggleButton();
		// Sliding back in is given 3.5 s, against 1.5 s for sliding out.
		Game.Wait(3.5f);
		Assert.Equal(-3.8f, snowman.localPosition.x, 3);
		Assert.Equal(1f, Find<Image>("ChristmasGarland").color.a);
	}
}
