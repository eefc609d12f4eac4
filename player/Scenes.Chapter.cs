// One chapter scene per chapter name (the puzzle stages themselves are not part of the scripts): the puzzle cameras,
// drag drawer, stage parent, scene layout per aspect, reward crates, exit button, touch effects and sounds.
// PuzzleSceneManager.Start adds the theme button and UI canvas (see Scenes.Prefabs.cs).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// When true, chapter scenes hand PuzzleSceneManager only the old crate (AchievementCanvas_old), so rewards
		/// take its path and end in PuzzleSceneManager.AchievementDone. Default: the new crate (AchievementCanvas).
		/// </summary>
		public static bool ChapterUsesOldCrate;

		/// <summary>Distance of the cameras in front of the stage (world z = 0).</summary>
		const float CamDistance = 12f;

		/// <summary>Scale of the crate canvases (camera-space: world units per canvas unit).</summary>
		const float CrateCanvasScale = 0.01f;

		static void BuildChapter(string chapter)
		{
			// The menu's ChapterLoadManager hands the chapter list to LevelManager (which outlives scenes). A chapter
			// started directly, without the menu having run, gets the list the same way, so that the stages' calls
			// (AutoLoadNextChapter, LoadChapterPerParentButton) find it. (Searched, not LevelManager.Instance: the lazy
			// singleton must not be made while the scene's Awakes are held back.)
			LevelManager levelManager = Object.FindObjectOfType<LevelManager>();
			if (levelManager == null || levelManager.AllChaptersInOrder == null)
				Obj("ChapterListLoader").AddComponent<ChapterLoadManager>();

			int raycastPerspective = LayerMask.NameToLayer("RaycastPerspective");
			int raycastOrthographic = LayerMask.NameToLayer("RaycastOrthographic");
			int achievementLayer = LayerMask.NameToLayer("AchievementLayer");

			// ---- cameras (SceneArranger places them per aspect) ----
			GameObject perspective = Obj("PerspectiveCamera");
			perspective.tag = "StageCamera";
			Camera perspectiveCam = perspective.AddComponent<Camera>();
			perspectiveCam.orthographic = false;
			perspective.transform.position = new Vector3(0, 0, -CamDistance);

			GameObject ortho = Obj("OrthoCamera");
			Camera orthoCam = ortho.AddComponent<Camera>();
			orthoCam.orthographic = true;
			ortho.transform.position = new Vector3(0, 0, -CamDistance);

			// ---- drag drawer and stage ----
			GameObject drawer = Obj("DragElementDrawer");
			GameObject left = Obj("DrawerLeft", drawer.transform);
			GameObject right = Obj("DrawerRight", drawer.transform);
			PuzzleElementDrawer drawerScript = drawer.AddComponent<PuzzleElementDrawer>();
			Set(drawerScript, "left", left);
			Set(drawerScript, "right", right);

			GameObject stage = Obj("Stage");
			Set(stage.AddComponent<WK_ObjectPositionOnNonWideScreen>(), "nonWidescreenOffset", new Vector3(0, -0.5f, 0));

			// ---- layout per aspect bucket ----
			GameObject arrangerObject = Obj("SceneArranger");
			SceneArranger arranger = arrangerObject.AddComponent<SceneArranger>();
			GameObject spots = Obj("CameraSpots");
			// bucket prefix, drawer left/right x, drawer y, camera distance, perspective FOV, ortho size, stage/drag element scale
			ArrangeBucket(arranger, spots.transform, "ipX", "18_9", -7.5f, 7.5f, -0.5f, CamDistance, 30f, 4.2f, 1f, 1f);
			ArrangeBucket(arranger, spots.transform, "hd", "16_9", -6.5f, 6.5f, -0.5f, CamDistance, 34f, 5f, 1f, 1f);
			ArrangeBucket(arranger, spots.transform, "hdh", "16_10", -6f, 6f, -0.5f, CamDistance, 37f, 5.4f, 0.95f, 0.95f);
			ArrangeBucket(arranger, spots.transform, "t", "4_3", -5f, 5f, -0.25f, CamDistance, 42f, 6.6f, 0.85f, 0.85f);

			// ---- reward crates ----
			AchievementCanvas crate = BuildAchievementCanvas(achievementLayer);
			AchievementCanvas_old oldCrate = BuildAchievementCanvasOld(achievementLayer);

			// ---- the scene hub ----
			PuzzleSceneManager manager = SceneHub(perspectiveCam, orthoCam, drawer, stage, arranger);
			if (!ChapterUsesOldCrate)
				Set(manager, "achievementCanvas", crate);
			Set(manager, "achievementCanvasOld", oldCrate);

			// ---- exit button of the scale-sequence kind (the sprite-frame kind is in the UI canvas) ----
			GameObject chapterCanvas = UI("ChapterCanvas", null, 1920, 1080);
			chapterCanvas.AddComponent<Canvas>();
			GameObject exit = UI("ExitButtonScale", chapterCanvas.transform, 140, 140);
			((RectTransform)exit.transform).anchoredPosition = new Vector2(-840, -440);
			exit.AddComponent<Image>().sprite = BlankSprite("ExitReturn");
			exit.AddComponent<Button>();
			exit.AddComponent<AlvitroReturnButton>();
			exit.AddComponent<InitialRectVals>();
			PositionAdjustment adjust = exit.AddComponent<PositionAdjustment>();
			// Clear of the notch on 18:9 screens.
			Set(adjust, "iPhoneX_Adjustment", new Vector3(60, 0, 0));

			// ---- touch effects ----
			// Perspective: burst on tap (with Wobble) and burst on swipe.
			GameObject touch = TouchObject("TouchEffect", new Vector3(-3, -2, 0), raycastPerspective);
			touch.AddComponent<Wobble>();
			TouchEffects(touch, CamSourceType.perspective,
				Effect(touch.transform, "TouchEffect_TapBurst", ActivationType.burstOnTap, 10f, 30f),
				Effect(touch.transform, "TouchEffect_SwipeBurst", ActivationType.burstOnSwipe, 0f, 18f));
			// Perspective: toggled on and off by taps.
			GameObject toggle = TouchObject("TouchEffectToggle", new Vector3(3, -2, 0), raycastPerspective);
			TouchEffects(toggle, CamSourceType.perspective,
				Effect(toggle.transform, "TouchEffectToggle_Particles", ActivationType.toggle, 12f));
			// Orthographic: emits while held.
			GameObject hold = TouchObject("TouchEffectHold", new Vector3(0, 2.5f, 0), raycastOrthographic);
			TouchEffects(hold, CamSourceType.orthographic,
				Effect(hold.transform, "TouchEffectHold_Particles", ActivationType.hold, 15f));

			// ---- sounds ----
			GameObject sounds = Obj("SceneSounds");
			sounds.AddComponent<AudioSource>();
			sounds.AddComponent<WK_Sounds_Scene>();
		}

		/// <summary>
		/// The scene hub PuzzleSceneManager (on its own object: a duplicate singleton destroys its whole object) with
		/// its cameras, drag drawer, stage parent and scene arranger.
		/// </summary>
		static PuzzleSceneManager SceneHub(Camera perspectiveCam, Camera orthoCam, GameObject drawer, GameObject stage, SceneArranger arranger)
		{
			PuzzleSceneManager manager = Obj("PuzzleSceneManager").AddComponent<PuzzleSceneManager>();
			Set(manager, "perspectiveCam", perspectiveCam);
			Set(manager, "orthoCam", orthoCam);
			Set(manager, "dragElementDrawer", drawer.transform);
			Set(manager, "puzzleTemplateParent", stage.transform);
			Set(manager, "sceneArranger", arranger);
			return manager;
		}

		/// <summary>Sets one aspect bucket of the SceneArranger, with its two camera spots under spots.</summary>
		static void ArrangeBucket(SceneArranger arranger, Transform spots, string prefix, string aspectName,
			float leftPos, float rightPos, float yPos, float camDistance, float fov, float orthoSize,
			float stageAdjust, float dragAdjust)
		{
			GameObject perspSpot = Obj("PerspCamSpot_" + aspectName, spots);
			perspSpot.transform.position = new Vector3(0, 0, -camDistance);
			GameObject orthoSpot = Obj("OrthoCamSpot_" + aspectName, spots);
			orthoSpot.transform.position = new Vector3(0, 0, -camDistance);

			Set(arranger, prefix + "_leftPos", leftPos);
			Set(arranger, prefix + "_rightPos", rightPos);
			Set(arranger, prefix + "_yPos", yPos);
			Set(arranger, prefix + "_perspCamTrans", perspSpot.transform);
			Set(arranger, prefix + "_orthoCamTrans", orthoSpot.transform);
			Set(arranger, prefix + "_perspCamFOV", fov);
			Set(arranger, prefix + "_orthoCamSize", orthoSize);
			Set(arranger, prefix + "_stageElementsAdjust", stageAdjust);
			Set(arranger, prefix + "_dragElementsAdjust", dragAdjust);
		}

		/// <summary>
		/// The crate (AchievementCanvas): "AchievementBackground", "AchievementTopSpot", two light trails, the box
		/// "Crate" (Button -> OpenCrate), "Confetti" and "AchievementContent" where the reward is shown.
		/// </summary>
		static AchievementCanvas BuildAchievementCanvas(int layer)
		{
			AchievementCanvas canvas = CrateCanvas<AchievementCanvas>("AchievementCanvas", "", 200, ("_1", 45f), ("_2", 90f));
			Transform root = canvas.transform;

			GameObject box = UI("Crate", root, 400, 400);
			// A 3D crate, tapped through its collider: ShowCrate zeroes the alpha of every Image and SpriteRenderer in
			// the box and never fades them back, so only a model stays visible.
			Obj("CrateModel", box.transform).AddComponent<MeshRenderer>();
			box.AddComponent<BoxCollider>().size = new Vector3(400, 400, 400);
			box.AddComponent<Button>().onClick.AddListener(canvas.OpenCrate);

			GameObject confettiObject = Obj("Confetti", root);
			ParticleSystem confetti = confettiObject.AddComponent<ParticleSystem>();
			ParticleSystem.MainModule main = confetti.main;
			main.loop = false;
			main.playOnAwake = false;
			main.duration = 2f;
			ParticleSystem.EmissionModule em = confetti.emission;
			em.rateOverTime = 0f;
			em.SetBursts(new[] { new ParticleSystem.Burst(0f, 60) });

			GameObject content = Obj("AchievementContent", root);
			content.transform.localScale = Vector3.one / CrateCanvasScale; // the reward keeps its world size

			Set(canvas, "achievementBox", box);
			Set(canvas, "confetti", confetti);
			Set(canvas, "contentTransform", content.transform);
			SetLayer(root, layer);
			return canvas;
		}

		/// <summary>
		/// The old crate (AchievementCanvas_old): "OldCrate" (Button -> OpenCrate) with "OldCrateBG", "OldCrateFG",
		/// "OldCrateCap", and "OldAchievementBackground", "OldAchievementTopSpot", "OldAchievementLightTrail".
		/// </summary>
		static AchievementCanvas_old BuildAchievementCanvasOld(int layer)
		{
			AchievementCanvas_old canvas = CrateCanvas<AchievementCanvas_old>("AchievementCanvasOld", "Old", 0, ("", 30f));

			GameObject box = UI("OldCrate", canvas.transform, 400, 400);
			box.AddComponent<Button>().onClick.AddListener(canvas.OpenCrate);
			GameObject boxBG = UI("OldCrateBG", box.transform, 400, 400);
			boxBG.AddComponent<Image>().sprite = BlankSprite("CrateBG");
			GameObject boxFG = UI("OldCrateFG", box.transform, 400, 400);
			boxFG.AddComponent<Image>().sprite = BlankSprite("CrateFG");
			GameObject boxCap = UI("OldCrateCap", box.transform, 420, 120);
			((RectTransform)boxCap.transform).anchoredPosition = new Vector2(0, 200);
			boxCap.AddComponent<Image>().sprite = BlankSprite("CrateCap");
			boxCap.AddComponent<InitialRectVals>();

			Set(canvas, "achievementBox", box);
			Set(canvas, "boxBG", boxBG);
			Set(canvas, "boxFG", boxFG);
			Set(canvas, "boxCap", boxCap);
			SetLayer(canvas.transform, layer);
			return canvas;
		}

		/// <summary>
		/// What both crates share: the camera-space root canvas with the crate script T, the black background
		/// prefix + "AchievementBackground", prefix + "AchievementTopSpot" at topSpotY and one light trail
		/// prefix + "AchievementLightTrail" + suffix per (suffix, angle); each crate adds its box under the script's object.
		/// </summary>
		static T CrateCanvas<T>(string name, string prefix, float topSpotY, params (string suffix, float angle)[] trails) where T : MonoBehaviour
		{
			GameObject root = UI(name, null, 1920, 1080);
			root.AddComponent<Canvas>();
			// A camera-space canvas: 1080 units span about the camera's 10 world units, so the scripts' world moves
			// (DOMoveY 5 and 10 above, -2.25 below) go past the crate as meant.
			root.transform.localScale = Vector3.one * CrateCanvasScale;
			T canvas = root.AddComponent<T>();

			GameObject background = UI(prefix + "AchievementBackground", root.transform, 1920, 1080);
			background.AddComponent<Image>().color = Color.black;
			GameObject topSpot = UI(prefix + "AchievementTopSpot", root.transform, 600, 900);
			((RectTransform)topSpot.transform).anchoredPosition = new Vector2(0, topSpotY);
			topSpot.AddComponent<Image>().sprite = BlankSprite("TopSpot");
			var lightTrails = new List<GameObject>();
			foreach (var (suffix, angle) in trails)
			{
				GameObject trail = UI(prefix + "AchievementLightTrail" + suffix, root.transform, 1200, 1200);
				trail.transform.localRotation = Quaternion.Euler(0, 0, angle);
				trail.AddComponent<Image>().sprite = BlankSprite("LightTrail");
				trail.AddComponent<InitialRectVals>();
				lightTrails.Add(trail);
			}

			Set(canvas, "background", background);
			Set(canvas, "topSpot", topSpot);
			Set(canvas, "lightTrails", lightTrails.ToArray());
			return canvas;
		}

		static void SetLayer(Transform t, int layer)
		{
			t.gameObject.layer = layer;
			foreach (Transform child in t)
				SetLayer(child, layer);
		}

		/// <summary>A touch-effect object: a 2x2x2 box collider on the ray layer of its camera.</summary>
		static GameObject TouchObject(string name, Vector3 position, int layer)
		{
			GameObject g = Obj(name);
			g.transform.position = position;
			g.layer = layer;
			g.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			return g;
		}

		static void TouchEffects(GameObject g, CamSourceType cam, params OnTap_ParticleEffects.Effect[] effects)
		{
			OnTap_ParticleEffects script = g.AddComponent<OnTap_ParticleEffects>();
			script._camSourceType = cam;
			script.particles = effects;
		}

		/// <summary>A child particle system (its rate is the effect's "on" rate; a burst emits burst particles) with its sound.</summary>
		static OnTap_ParticleEffects.Effect Effect(Transform parent, string name, ActivationType type, float rate, float burst = 0f)
		{
			GameObject g = Obj(name, parent);
			ParticleSystem ps = g.AddComponent<ParticleSystem>();
			ParticleSystem.EmissionModule em = ps.emission;
			em.rateOverTime = rate;
			AudioSource audio = g.AddComponent<AudioSource>();
			audio.clip = AudioClip.Create(name + "_Sound", 441, 1, 44100, false);
			return new OnTap_ParticleEffects.Effect
			{
				activationType = type,
				particlePrefab = ps,
				audioClip = audio,
				collide = false,
				burstAmount = burst,
			};
		}
	}
}
