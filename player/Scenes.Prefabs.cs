// The prefabs src loads through Resources.Load (except the more-apps web view, see Scenes.Menu.cs): the chapter's theme
// button and UI canvas, the theme's stage assets (snow and overlay) and the optional factory singleton prefab.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		static void RegisterPrefabs()
		{
			EngineHost.RegisterPrefab("ThemeAssets/ThemeButton", BuildThemeButtonPrefab);
			EngineHost.RegisterPrefab("Singletons/UICanvas", BuildUICanvasPrefab);
			EngineHost.RegisterPrefab("ThemeAssets/Theme_Assets_Stage", BuildThemeAssetsStagePrefab);
			EngineHost.RegisterPrefab("Singletons/PuzzleElementFactory", BuildPuzzleElementFactoryPrefab);
		}

		/// <summary>
		/// LevelManager.CreateThemeSwitchButton: the theme toggle at the top right (slides in from the right).
		/// Its button is "ThemeToggleButton" with the icons "SnowmanIcon" (standard theme) and "SunIcon" (Christmas).
		/// </summary>
		static GameObject BuildThemeButtonPrefab()
		{
			GameObject root = UI("ThemeButton", null, 1920, 1080);
			root.AddComponent<Canvas>();
			ThemeButtonAppearance appearance = root.AddComponent<ThemeButtonAppearance>();

			Button toggle = Button("ThemeToggleButton", root.transform, appearance.ToggleThemeButton);
			RectTransform toggleRect = (RectTransform)toggle.transform;
			toggleRect.anchoredPosition = new Vector2(840, 440);
			toggleRect.sizeDelta = new Vector2(140, 140);
			Image snowman = UI("SnowmanIcon", toggle.transform, 120, 120).AddComponent<Image>();
			snowman.sprite = BlankSprite("ThemeIconSnowman");
			Image sun = UI("SunIcon", toggle.transform, 120, 120).AddComponent<Image>();
			sun.sprite = BlankSprite("ThemeIconSun");

			Set(appearance, "buttonTransform", toggleRect);
			Set(appearance, "snowmanSprite", snowman);
			Set(appearance, "sunSprite", sun);
			return root;
		}

		/// <summary>
		/// The chapter's UI canvas (a root object: DelayButtonbackToMenu asks transform.root for UICanvasHandler).
		/// "ControlButtons" slides in from the left (AlvitroControlButtonAppearance) and holds the back-to-menu
		/// delay button "BackToMenuButton" and the SDK control button "ExitButtonSprite" (AlvitroControl: two taps
		/// within its open time leave the chapter; it wires its own Button in Start).
		/// </summary>
		static GameObject BuildUICanvasPrefab()
		{
			GameObject root = UI("UICanvas", null, 1920, 1080);
			root.AddComponent<Canvas>();
			AlvitroControlButtonAppearance appearance = root.AddComponent<AlvitroControlButtonAppearance>();
			root.AddComponent<UICanvasHandler>();

			GameObject controls = UI("ControlButtons", root.transform, 140, 320);
			RectTransform controlsRect = (RectTransform)controls.transform;
			controlsRect.anchoredPosition = new Vector2(-840, 360);
			Set(appearance, "buttonTransform", controlsRect);

			GameObject back = UI("BackToMenuButton", controls.transform, 140, 140);
			((RectTransform)back.transform).anchoredPosition = new Vector2(0, 80);
			back.AddComponent<Image>().sprite = BlankSprite("BackToMenu");
			DelayButtonbackToMenu delay = back.AddComponent<DelayButtonbackToMenu>();
			back.AddComponent<Button>().onClick.AddListener(delay.OnClick);
			GameObject overlay = UI("BackToMenuPressed", back.transform, 140, 140);
			overlay.AddComponent<Image>().sprite = BlankSprite("BackToMenuPressed");
			overlay.SetActive(false);
			Set(delay, "overlays", new[] { overlay });

			GameObject exit = UI("ExitButtonSprite", controls.transform, 140, 140);
			((RectTransform)exit.transform).anchoredPosition = new Vector2(0, -80);
			Image exitImage = exit.AddComponent<Image>();
			exitImage.sprite = BlankSprite("ExitClosed");
			exitImage.color = new Color(1f, 1f, 1f, 0.7f);
			exit.AddComponent<Button>();
			AlvitroControl control = exit.AddComponent<AlvitroControl>();
			Set(control, "openAnimationSprites", new System.Collections.Generic.List<Sprite> { BlankSprite("ExitOpen_1"), BlankSprite("ExitOpen_2"), BlankSprite("ExitOpen_3") });
			Set(control, "openAnimationTimeline", new System.Collections.Generic.List<float> { 0.08f, 0.08f, 0.08f });
			Set(control, "closeAnimationSprites", new System.Collections.Generic.List<Sprite> { BlankSprite("ExitClose_1"), BlankSprite("ExitClose_2"), BlankSprite("ExitClosed") });
			Set(control, "closeAnimationTimeline", new System.Collections.Generic.List<float> { 0.08f, 0.08f, 0.08f });
			return root;
		}

		/// <summary>
		/// LevelManager.LoadThemeAssetsStage (menu): StageThemeControl with its three snow systems (0 foreground,
		/// 1 its companion, 2 the slow background, which starts inactive) and the overlay canvas it fades.
		/// </summary>
		static GameObject BuildThemeAssetsStagePrefab()
		{
			GameObject root = Obj("Theme_Assets_Stage");
			ParticleSystem foreground = Snow("SnowForeground", root.transform, 40f);
			ParticleSystem companion = Snow("SnowForegroundFlakes", root.transform, 15f);
			ParticleSystem background = Snow("SnowBackgroundSlow", root.transform, 8f);
			background.gameObject.SetActive(false);

			GameObject overlay = UI("ThemeOverlayCanvas", root.transform, 1920, 1080);
			overlay.AddComponent<Canvas>();
			CanvasGroup group = overlay.AddComponent<CanvasGroup>();
			Image frame = UI("ThemeOverlaySnowFrame", overlay.transform, 1920, 1080).AddComponent<Image>();
			frame.sprite = BlankSprite("SnowFrame");

			StageThemeControl control = root.AddComponent<StageThemeControl>();
			control.canvasGroup = group;
			control.particleSystems = new[] { foreground, companion, background };
			return root;
		}

		static ParticleSystem Snow(string name, Transform parent, float rate)
		{
			GameObject g = Obj(name, parent);
			g.transform.localPosition = new Vector3(0, 6, 0);
			ParticleSystem ps = g.AddComponent<ParticleSystem>();
			ParticleSystem.MainModule main = ps.main;
			main.duration = 5f;
			main.loop = true;
			main.playOnAwake = false;
			ParticleSystem.EmissionModule em = ps.emission;
			em.rateOverTime = rate;
			// The renderer came with the ParticleSystem.
			ParticleSystemRenderer r = g.GetComponent<ParticleSystemRenderer>();
			r.material = new Material(Shader.Find("Particles/Additive")) { name = "SnowParticles" };
			return ps;
		}

		/// <summary>The factory singleton's prefab (WonderSingletonLazy loads "Singletons/&lt;type&gt;"): the game-type sprites.</summary>
		static GameObject BuildPuzzleElementFactoryPrefab()
		{
			GameObject root = Obj("PuzzleElementFactory");
			PuzzleElementFactory factory = root.AddComponent<PuzzleElementFactory>();
			Set(factory, "formsSprite", BlankSprite("TypeForms"));
			Set(factory, "colorsSprite", BlankSprite("TypeColors"));
			Set(factory, "numbersSprite", BlankSprite("TypeNumbers"));
			Set(factory, "rebuildSprite", BlankSprite("TypeRebuild"));
			return root;
		}
	}
}
