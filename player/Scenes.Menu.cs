// The menu scene "LevelSelection": cameras, the stage with the play button, the drag drawer, the title, play and
// parent screens of MenuManager, the theme objects, ChapterLoadManager with its tabs and tile template, sounds, blur,
// more-apps and help buttons, and the SDK object. Clickable objects (GamePlayer "click <name>"):
//   title screen   PlayButtonInvisible, ThemeButton, AlvitroEntrance
//   play screen    BackToTitle, BuyFullVersion, ToParentGate   (drag objects Drag_Forms/_Colors/_Numbers/_Rebuild)
//   parent screen  Tab_Forms, Tab_Colors, Tab_Numbers, Tab_Rebuild, ChapterButton_<chapter>, BackToPlay, AlvitroMarket,
//                  MoreAppsWebViewButton
//   always         HelpButton, MoreAppsButton, MoreAppsPromotion (both only once an app was loaded)
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>World units per canvas pixel: the menu canvas is drawn by the orthographic camera (size 5.4 = 1080 px).</summary>
		const float MenuCanvasScale = 0.01f;

		static void BuildMenu()
		{
			// ---- cameras ----
			GameObject perspObj = Obj("PerspectiveCam");
			perspObj.tag = "MainCamera";
			perspObj.transform.position = new Vector3(0, 0, -10);
			Camera perspCam = perspObj.AddComponent<Camera>();
			perspCam.fieldOfView = 57f;
			// the gate blurs the camera image (MenuManager.EnabledBlur/DisableBlur find the controller)
			BlurOptimized blur = perspObj.AddComponent<BlurOptimized>();
			blur.enabled = false;
			perspObj.AddComponent<WK_BlurController>();

			GameObject orthoObj = Obj("OrthoCam");
			// the persistent snow canvas (StageThemeControl) attaches to the camera tagged StageCamera
			orthoObj.tag = "StageCamera";
			orthoObj.transform.position = new Vector3(0, 0, -10);
			Camera orthoCam = orthoObj.AddComponent<Camera>();
			orthoCam.orthographic = true;
			orthoCam.orthographicSize = 5.4f;

			// ---- stage, drawer and the scene arranger (PuzzleSceneManager arranges them in its Awake, before MenuManager.Start) ----
			GameObject stage = MenuStage();
			GameObject drawer = MenuDrawer();
			SceneArranger arranger = MenuSceneArranger();

			SceneHub(perspCam, orthoCam, drawer, stage, arranger);

			GameObject shadowPlane = Obj("ShadowPlane");
			shadowPlane.transform.position = new Vector3(0, -1.6f, 0.5f);
			shadowPlane.transform.localScale = new Vector3(4f, 0.05f, 2f);
			Obj("ShadowMesh", shadowPlane.transform).AddComponent<MeshRenderer>();
			// MenuManager puts the moved elements back through these (ResetTransforms)
			shadowPlane.AddComponent<InitialObjectVals>();

			// ---- UI: the canvas the gates use ("Canvas") ----
			GameObject canvas = Canvas("Canvas");
			canvas.GetComponent<Canvas>().worldCamera = orthoCam;
			RectTransform canvasRect = canvas.GetComponent<RectTransform>();
			canvasRect.sizeDelta = new Vector2(1920, 1080);
			canvas.transform.localScale = Vector3.one * MenuCanvasScale;

			GameObject managerObj = Obj("MenuManager");
			MenuManager menu = managerObj.AddComponent<MenuManager>();
			Set(menu, "timeBeforeShowHints", 3f);
			Set(menu, "minHintIntervalTime", 2f);
			Set(menu, "maxHintIntervalTime", 4f);
			Set(menu, "defaultTheme", Theme.Standart);
			Set(menu, "hintTemplate", Resources.Load<GameObject>(MenuHintPrefab));
			menu.doSprite_01 = BlankSprite("do_forms");
			menu.doSprite_02 = BlankSprite("do_colors");
			menu.doSprite_03 = BlankSprite("do_numbers");
			menu.doSprite_04 = BlankSprite("do_rebuild");

			menu.shadowPlane = shadowPlane;
			MenuTitleScreen(menu, canvas.transform);
			MenuPlayScreen(menu, canvas.transform);
			GameObject chapterButtonsParent = MenuParentScreen(menu, canvas.transform);
			MenuTheme(menu, canvas.transform, stage);

			// ---- chapter tiles ----
			GameObject loaderObj = Obj("ChapterLoadManager");
			ChapterLoadManager loader = loaderObj.AddComponent<ChapterLoadManager>();
			Set(loader, "chapterButtonTemplate", ChapterTileTemplate(menu.chapterButtons.transform));
			Set(loader, "chapterButtonsParent", chapterButtonsParent.transform);

			// ---- sounds ----
			Obj("WK_Sounds_Menu").AddComponent<WK_Sounds_Menu>();
			Obj("WK_Sounds_Scene").AddComponent<WK_Sounds_Scene>();

			// ---- more apps, help ----
			MenuMoreApps(canvas.transform, menu.chapterButtons.transform);
			MenuHelpButton(canvas.transform);

			SdkObject();
		}

		// ---------------------------------------------------------------- world objects

		/// <summary>PuzzleTemplateParent: the play button (first PuzzleElement) and the stage's Christmas decorations.</summary>
		static GameObject MenuStage()
		{
			GameObject stage = Obj("PuzzleTemplateParent");
			stage.transform.position = new Vector3(0, -1f, 0);

			GameObject play = Obj("PlayButton", stage.transform);
			play.AddComponent<PuzzleElement>();
			RebuildElementStartPlaying rebuild = play.AddComponent<RebuildElementStartPlaying>();
			Obj("Mesh_PlayButton", play.transform).AddComponent<MeshRenderer>();
			GameObject icon = Obj("Icon", play.transform);
			icon.transform.localPosition = new Vector3(0, 0, -0.6f);
			SpriteRenderer iconRenderer = icon.AddComponent<SpriteRenderer>();
			Set(rebuild, "icon", iconRenderer);
			Set(rebuild, "titleSprite", BlankSprite("title_play"));
			Set(rebuild, "playSprite", BlankSprite("play"));

			// Christmas decorations per aspect, index = Theme value (0 Standart has none)
			GameObject refsObj = Obj("ThemeOnStage", stage.transform);
			ThemeOnStageReferences refs = refsObj.AddComponent<ThemeOnStageReferences>();
			var sprites = new System.Collections.Generic.List<SpriteRenderer>();
			refs._189_Arranged = new[] { null, ChristmasOnStage("Christmas_189", refsObj.transform, 4.2f, sprites) };
			refs._1610_Arranged = new[] { null, ChristmasOnStage("Christmas_1610", refsObj.transform, 3.4f, sprites) };
			refs._169_Arranged = new[] { null, ChristmasOnStage("Christmas_169", refsObj.transform, 3.8f, sprites) };
			refs._43_Arranged = new[] { null, ChristmasOnStage("Christmas_43", refsObj.transform, 2.8f, sprites) };
			refs._christmasSprites = sprites.ToArray();
			return stage;
		}

		/// <summary>One aspect's decorations: a snowman left and a tree right of the play button (InitialObjectVals = resting place).</summary>
		static GameObject ChristmasOnStage(string name, Transform parent, float x, System.Collections.Generic.List<SpriteRenderer> sprites)
		{
			GameObject root = Obj(name, parent);
			foreach (var (part, px) in new[] { ("Snowman", -x), ("Tree", x) })
			{
				GameObject deco = Obj(name + "_" + part, root.transform);
				deco.transform.localPosition = new Vector3(px, 0.5f, 0);
				deco.AddComponent<InitialObjectVals>();
				SpriteRenderer sr = deco.AddComponent<SpriteRenderer>();
				sr.sprite = BlankSprite(part);
				sprites.Add(sr);
			}
			return root;
		}

		/// <summary>The drag drawer: Left and Right sides with two drag objects each, one per game type.</summary>
		static GameObject MenuDrawer()
		{
			GameObject drawer = Obj("DragElementDrawer");
			PuzzleElementDrawer d = drawer.AddComponent<PuzzleElementDrawer>();
			GameObject left = Obj("Left", drawer.transform);
			left.transform.localPosition = new Vector3(-6, 0, 0);
			GameObject right = Obj("Right", drawer.transform);
			right.transform.localPosition = new Vector3(6, 0, 0);
			Set(d, "left", left);
			Set(d, "right", right);

			DragObject("Drag_Forms", left.transform, 1.5f, ChapterButtonsType.forms);
			DragObject("Drag_Colors", left.transform, -1.5f, ChapterButtonsType.colors);
			DragObject("Drag_Numbers", right.transform, 1.5f, ChapterButtonsType.numbers);
			DragObject("Drag_Rebuild", right.transform, -1.5f, ChapterButtonsType.rebuild);
			return drawer;
		}

		static void DragObject(string name, Transform side, float y, ChapterButtonsType type)
		{
			GameObject g = Obj(name, side);
			g.transform.localPosition = new Vector3(0, y, 0);
			BoxCollider box = g.AddComponent<BoxCollider>();
			box.size = new Vector3(1.5f, 1.5f, 1.5f);
			Set(g.AddComponent<PuzzleElementAttachmentHelper>(), "menuType", type);
			Obj("Mesh_" + name, g.transform).AddComponent<MeshRenderer>();
		}

		/// <summary>Drawer sides, cameras and element scales per aspect (the cameras take their pose from two anchors).</summary>
		static SceneArranger MenuSceneArranger()
		{
			GameObject anchors = Obj("CameraAnchors");
			Transform perspAnchor = Obj("PerspCamAnchor", anchors.transform).transform;
			perspAnchor.position = new Vector3(0, 0, -10);
			Transform orthoAnchor = Obj("OrthoCamAnchor", anchors.transform).transform;
			orthoAnchor.position = new Vector3(0, 0, -10);

			SceneArranger a = Obj("SceneArranger").AddComponent<SceneArranger>();
			foreach (var (prefix, side) in new[] { ("ipX_", 7.2f), ("hd_", 6f), ("hdh_", 5.4f), ("t_", 4.5f) })
			{
				Set(a, prefix + "leftPos", -side);
				Set(a, prefix + "rightPos", side);
				Set(a, prefix + "yPos", 0f);
				Set(a, prefix + "perspCamTrans", perspAnchor);
				Set(a, prefix + "orthoCamTrans", orthoAnchor);
				Set(a, prefix + "perspCamFOV", 57f);
				Set(a, prefix + "orthoCamSize", 5.4f);
				Set(a, prefix + "stageElementsAdjust", 1f);
				Set(a, prefix + "dragElementsAdjust", 1f);
			}
			return a;
		}
	}
}
