// Parts of the menu scene "LevelSelection" (see Scenes.Menu.cs): MenuManager's screens, the theme objects, the chapter
// tile template, more-apps and help buttons, and the prefabs only the menu loads.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>The hand that MenuManager copies for each hint (a prefab: copies come out active).</summary>
		const string MenuHintPrefab = "Menu/TouchHint";
		/// <summary>
		/// Resources key of the second factory registered below; the string is passed unchanged to
		/// EngineHost.RegisterPrefab, so any code that loads the web view must use this exact path.
		/// </summary>
		const string MoreAppsWebViewPrefab = "ralrenix/MoreApps/MoreAppsUniWebView";

		/// <summary>
		/// White with zero alpha: an Image with this color draws nothing, but it stays enabled and
		/// keeps the default raycastTarget, so GamePlayer.Click still accepts the invisible buttons
		/// and tabs that use it.
		/// </summary>
		static readonly Color Transparent = new Color(1, 1, 1, 0);

		/// <summary>
		/// Each prefab is registered as a lambda, so nothing is built here; every call of a factory
		/// builds a fresh hierarchy.
		/// </summary>
		static void RegisterMenuPrefabs()
		{
			EngineHost.RegisterPrefab(MenuHintPrefab, () =>
			{
				// Built with no parent, as a root object; the copy is reparented later, which is
				// why the scale below is set for the menu canvas.
				GameObject hint = UI("TouchHint", null, 200, 200);
				// sized for the menu canvas it is moved into
				hint.transform.localScale = Vector3.one * MenuCanvasScale;
				hint.AddComponent<TouchHint>();
				// The visible hand is a separate child Image, so the TouchHint root carries no
				// graphic of its own.
				Image hand = UI("Hand", hint.transform, 200, 200).AddComponent<Image>();
				hand.sprite = BlankSprite("hand");
				return hint;
			});
			// WK_MoreAppsWebView rebuilds its web view from this after each close
			EngineHost.RegisterPrefab(MoreAppsWebViewPrefab, () =>
			{
				GameObject view = Obj("MoreAppsUniWebView");
				view.AddComponent<UniWebView>();
				return view;
			});
		}

		// ---------------------------------------------------------------- small UI blocks

		static GameObject At(GameObject g, float x, float y)
		{
			// Sets the local position (canvas pixels for children of the menu canvas) with z
			// forced to 0, and returns the same object so calls chain, as in At(UI(...), 0, 300).
			g.transform.localPosition = new Vector3(x, y, 0);
			return g;
		}

		/// <summary>
		/// The sprite comes from BlankSprite under the object's own name, and the color tints it;
		/// with alpha 0 (MaskBG, WindowTopBar) the image is present but invisible.
		/// </summary>
		static Image Img(string name, Transform parent, float w, float h, Color color)
		{
			Image img = UI(name, parent, w, h).AddComponent<Image>();
			img.sprite = BlankSprite(name);
			img.color = color;
			return img;
		}

		/// <summary>
		/// Default size 300x60; text may be an empty string, a localization key or a literal.
		/// </summary>
		static Text Label(string name, Transform parent, string text, float w = 300, float h = 60)
		{
			Text t = UI(name, parent, w, h).AddComponent<Text>();
			t.text = text;
			return t;
		}

		// ---------------------------------------------------------------- title screen

		static void MenuTitleScreen(MenuManager menu, Transform canvas)
		{
			// the title appears on StartAppear (which activates it); one child per letter
			GameObject title = At(UI("Title", canvas, 1200, 200), 0, 300);
			// One child Text per character; each is named with its 1-based index and letter, e.g.
			// "TitleLetter_1_P".
			string letters = "PUZZLE";
			for (int i = 0; i < letters.Length; i++)
				Label("TitleLetter_" + (i + 1) + "_" + letters[i], title.transform, letters[i].ToString(), 80, 120)
					.transform.localPosition = new Vector3((i - letters.Length / 2f + 0.5f) * 80, 0, 0);
			title.AddComponent<TitleAppearance>();
			// Inactive from the start: GameObject.Find skips inactive objects, so neither the
			// title nor its letters can be clicked until it is shown.
			title.SetActive(false);
			menu.title = title;

			// an invisible button over the play button on the stage
			Button play = Button("PlayButtonInvisible", canvas, null);
			// Placed 100 px below center, over the stage's PlayButton, which lies below the world
			// origin (PuzzleTemplateParent is at y -1).
			At(play.gameObject, 0, -100);
			play.GetComponent<RectTransform>().sizeDelta = new Vector2(250, 250);
			play.GetComponent<Image>().color = Transparent;
			play.onClick.AddListener(menu.FromTitleScreen);
			// Listeners run in the order added: the title screen is left first, then the play
			// screen is entered.
			play.onClick.AddListener(menu.ToPlayScreen);
			play.gameObject.AddComponent<InitialRectVals>();
			// Starts inactive, so "click PlayButtonInvisible" fails until MenuManager activates
			// the object.
			play.gameObject.SetActive(false);
			menu.playButton_InvisibleUI = play.gameObject;

			// theme toggle, top right, slides in from the right
			Button theme = Button("ThemeButton", canvas, null);
			// The top-right corner of the 1920x1080 canvas, 100 px in from each edge (half sizes
			// are 960 and 540).
			At(theme.gameObject, 860, 440);
			ThemeButtonAppearance themeLook = theme.gameObject.AddComponent<ThemeButtonAppearance>();
			Set(themeLook, "buttonTransform", theme.GetComponent<RectTransform>());
			Set(themeLook, "moveInDir", Vector3.right);
			Set(themeLook, "snowmanSprite", Img("ThemeIcon_Snowman", theme.transform, 80, 80, Color.white));
			Set(themeLook, "sunSprite", Img("ThemeIcon_Sun", theme.transform, 80, 80, Color.white));
			// The click only toggles the button's own appearance; ThemeButtonAppearance is also
			// handed to MenuManager below.
			theme.onClick.AddListener(themeLook.ToggleThemeButton);
			menu.themeButton = themeLook;

			// the parental-control SDK's entrance, top left, slides in from the left
			Button sdk = Button("AlvitroEntrance", canvas, null);
			At(sdk.gameObject, -860, 440);
			AlvitroButtonAppearance sdkLook = sdk.gameObject.AddComponent<AlvitroButtonAppearance>();
			Set(sdkLook, "buttonTransform", sdk.GetComponent<RectTransform>());
			Set(sdkLook, "moveInDir", Vector3.left);
			// No listener is added to this Button here; the click behaviour rests on the
			// EnterAlvitroSDK component alone.
			sdk.gameObject.AddComponent<EnterAlvitroSDK>();
			menu.alvitroEntrance = sdkLook;

		}

		// ---------------------------------------------------------------- play screen

		static void MenuPlayScreen(MenuManager menu, Transform canvas)
		{
			// A full-canvas container that stays active; its back and parent-gate buttons start
			// inactive, while the buy button starts active.
			GameObject playScreen = UI("PlayScreen", canvas, 1920, 1080);
			menu.playScreenParent = playScreen;

			// back to the title and to the parent screen: delay buttons
			menu.backToStartScreen = DelayButton<DelayButtonToTitleScreen>("BackToTitle", playScreen.transform, -860);
			menu.toParentGate = DelayButton<DelayButtonToParentgate>("ToParentGate", playScreen.transform, 860);

			// buy button: MenuManager.Start writes its label (found among active children), so it starts active
			Button buy = Button("BuyFullVersion", playScreen.transform, null);
			At(buy.gameObject, 0, -440);
			buy.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 120);
			Image top = Img("BuyFullVersion_Top", buy.transform, 400, 120, Color.white);
			top.gameObject.AddComponent<InitialRectVals>();
			Label("BuyFullVersion_Label", top.transform, "");
			PaywallButtonAnim anim = buy.gameObject.AddComponent<PaywallButtonAnim>();
			anim.topLayer = top;
			// How far the top layer is pushed by PressAnim, which runs before OpenPaywall because
			// it was added first.
			anim.pushRange = 6f;
			buy.onClick.AddListener(anim.PressAnim);
			buy.onClick.AddListener(menu.OpenPaywall);
			buy.gameObject.AddComponent<InitialRectVals>();
			menu.buyFullVersion = buy.gameObject;
		}

		/// <summary>A top-row button (y 440) whose click goes through the delay script T; starts inactive.</summary>
		static GameObject DelayButton<T>(string name, Transform parent, float x) where T : UIButtonPressDelay
		{
			Button button = Button(name, parent, null);
			At(button.gameObject, x, 440);
			// An empty array rather than null: this button disables no other elements.
			button.gameObject.AddComponent<DisableInputForASec>().otherElementsToDisable = new GameObject[0];
			// The delay component is created inline, and its OnClick becomes the only listener, so
			// the action goes through T rather than straight to MenuManager.
			button.onClick.AddListener(button.gameObject.AddComponent<T>().OnClick);
			button.gameObject.AddComponent<InitialRectVals>();
			// Inactive until MenuManager shows the play screen; GamePlayer.Click cannot find it
			// before that.
			button.gameObject.SetActive(false);
			return button.gameObject;
		}

		// ---------------------------------------------------------------- parent screen

		/// <summary>The chapter selection; returns the parent of the chapter tiles.</summary>
		static GameObject MenuParentScreen(MenuManager menu, Transform canvas)
		{
			// A full-screen black mask with alpha 0, inactive at start; it is handed to
			// MenuManager as maskBG.
			Image mask = Img("MaskBG", canvas, 1920, 1080, new Color(0, 0, 0, 0));
			mask.gameObject.SetActive(false);
			menu.maskBG = mask.gameObject;

			Image bar = Img("WindowTopBar", canvas, 1920, 220, Transparent);
			At(bar.gameObject, 0, 430);
			bar.gameObject.AddComponent<InitialRectVals>();
			bar.gameObject.SetActive(false);
			menu.windowTopBar = bar.gameObject;

			Image barWhite = Img("WindowTopBarWhite", canvas, 1920, 60, Transparent);
			At(barWhite.gameObject, 0, 310);
			// The text is a localization key that TextLabelLocalization is expected to replace; it
			// is shown as is when no translation applies.
			Label("ParentScreenTitle", barWhite.transform, "screen.start.item.for_parents").gameObject.AddComponent<TextLabelLocalization>();
			barWhite.gameObject.AddComponent<InitialRectVals>();
			barWhite.gameObject.SetActive(false);
			menu.windowTopBarWhite = barWhite.gameObject;

			// game-type tabs
			GameObject tabs = At(UI("GameTypeButtons", canvas, 1200, 200), 0, 400);
			tabs.AddComponent<HorizontalLayoutGroup>();
			// The tab parent is given the top bar so that both can be handled together.
			Set(tabs.AddComponent<GameTypeButtonsParent>(), "windowTopBar", bar.gameObject);
			// One tab per ChapterButtonsType; the colors set the small and big flags of each tab,
			// and the x values spread four 280 px tabs 300 px apart.
			GameTypeTab("Tab_Forms", tabs.transform, ChapterButtonsType.forms, new Color(0.2f, 0.5f, 1f), -450);
			GameTypeTab("Tab_Colors", tabs.transform, ChapterButtonsType.colors, new Color(1f, 0.6f, 0.1f), -150);
			GameTypeTab("Tab_Numbers", tabs.transform, ChapterButtonsType.numbers, new Color(0.3f, 0.8f, 0.3f), 150);
			GameTypeTab("Tab_Rebuild", tabs.transform, ChapterButtonsType.rebuild, new Color(0.9f, 0.2f, 0.2f), 450);
			tabs.AddComponent<InitialRectVals>();
			tabs.SetActive(false);
			menu.gametypeButtons = tabs;

			// tiles
			GameObject chapters = At(UI("ChapterButtons", canvas, 1920, 700), 0, -50);
			GameObject content = UI("ChapterButtonsContent", chapters.transform, 1920, 700);
			// The market button is a sibling of the tile content, not inside it.
			Button market = Button("AlvitroMarket", chapters.transform, null);
			At(market.gameObject, 860, -380);
			market.gameObject.AddComponent<EnterAlvitroMarket>();
			// The whole chapter area starts hidden, together with its market button, the tile
			// template built later under it and the web-view button.
			chapters.SetActive(false);
			menu.chapterButtons = chapters;

			GameObject scroll = At(UI("ScrollBar", canvas, 1600, 30), 0, -480);
			scroll.AddComponent<Scrollbar>();
			scroll.AddComponent<ScrollBarSizeOverride>();
			scroll.AddComponent<InitialRectVals>();
			scroll.SetActive(false);
			menu.scrollBar = scroll;

			// back to the play screen, as the back key does on this screen
			Button backToPlay = Button("BackToPlay", canvas, null);
			At(backToPlay.gameObject, -860, 440);
			// Wrapped in a lambda rather than passed as a method group; like the title-screen
			// button, it leaves the parent screen first and then enters the play screen.
			backToPlay.onClick.AddListener(() => menu.FromParentScreen());
			backToPlay.onClick.AddListener(menu.ToPlayScreen);
			backToPlay.gameObject.AddComponent<InitialRectVals>();
			backToPlay.gameObject.SetActive(false);
			menu.backToPlayButton = backToPlay.gameObject;

			// Returns the inner content object, not ChapterButtons: ChapterLoadManager places its
			// tiles there, while the template sits directly under ChapterButtons.
			return content;
		}

		static void GameTypeTab(string name, Transform parent, ChapterButtonsType type, Color color, float x)
		{
			Button b = Button(name, parent, null);
			At(b.gameObject, x, 0);
			b.GetComponent<RectTransform>().sizeDelta = new Vector2(280, 180);
			// The tab's own image is invisible, so only its flags, icon and title show, yet it
			// still receives clicks.
			b.GetComponent<Image>().color = Transparent;
			GameTypeButton tab = b.gameObject.AddComponent<GameTypeButton>();
			tab.type = type;
			Set(tab, "smallFlag", Img(name + "_SmallFlag", b.transform, 200, 80, color).gameObject);
			Set(tab, "bigFlag_BG", Img(name + "_BigFlagBG", b.transform, 260, 160, color).gameObject);
			Set(tab, "bigFlag_FG", Img(name + "_BigFlagFG", b.transform, 240, 140, Color.white).gameObject);
			Image icon = Img(name + "_Icon", b.transform, 100, 100, Color.white);
			icon.gameObject.AddComponent<InitialRectVals>();
			Set(tab, "chapterIcon", icon.gameObject);
			Set(tab, "myTitle", Label(name + "_Title", b.transform, "").gameObject);
			Text selectedFont = Label(name + "_FontSelected", b.transform, "");
			selectedFont.font = Resources.Load<Font>("Fonts/KGEmpireofDirt");
			// Both font labels are disabled; they only carry the two fonts the tab reads.
			// Resources.Load returns null if a font is missing, and the label then keeps no font.
			selectedFont.enabled = false;
			Text unselectedFont = Label(name + "_FontUnselected", b.transform, "");
			unselectedFont.font = Resources.Load<Font>("Fonts/MarkerFelt-Thin");
			unselectedFont.enabled = false;
			Set(tab, "blindTextSelectedFont", selectedFont);
			Set(tab, "blindTextUnselectedFont", unselectedFont);
			// Selecting a tab loads that game type's tiles through the tab's own type field.
			b.onClick.AddListener(tab.LoadMyChapterButtons);
		}

		/// <summary>The tile ChapterLoadManager copies per chapter (kept inactive; its copies are activated).</summary>
		static GameObject ChapterTileTemplate(Transform parent)
		{
			GameObject tile = UI("ChapterButtonTemplate", parent, 300, 300);
			tile.AddComponent<Image>().sprite = BlankSprite("tile");
			Button b = tile.AddComponent<Button>();
			ChapterContent c = tile.AddComponent<ChapterContent>();
			// The tile's click goes straight to its ChapterContent, so each copy loads its own
			// chapter.
			b.onClick.AddListener(c.LoadChapter);

			Image logo = Img("LevelLogo", tile.transform, 200, 200, Color.white);
			Image barBack = Img("ProgressBarBack", tile.transform, 260, 30, new Color(0, 0, 0, 0.3f));
			At(barBack.gameObject, 0, -110);
			Image bar = Img("ProgressBar", barBack.transform, 260, 30, Color.white);
			Image finished = Img("FinishedLogo", tile.transform, 80, 80, Color.white);
			At(finished.gameObject, 110, 110);
			GameObject dots = At(UI("DifficultyDots", tile.transform, 200, 40), 0, 110);
			Sprite dotEmpty = BlankSprite("dot_empty");
			for (int i = 0; i < 4; i++)
				At(Img("Dot_" + (i + 1), dots.transform, 30, 30, Color.white).gameObject, -60 + i * 40, 0)
					.GetComponent<Image>().sprite = dotEmpty;
			GameObject difficulty = At(Label("DifficultyText", tile.transform, "").gameObject, 0, 70);
			// the pay logo (and its hint) show on locked tiles of a free account
			Image pay = Img("PayLogo", tile.transform, 120, 120, Color.white);
			Text hint = Label("UnlockHint", pay.transform, "");
			At(hint.gameObject, 0, -80);
			// Only the hint carries ShowOnlyInFreeVersion; the pay logo itself has no such
			// component.
			hint.gameObject.AddComponent<ShowOnlyInFreeVersion>();

			Set(c, "progressBar", bar);
			Set(c, "finishedLogo", finished);
			Set(c, "payLogo", pay);
			Set(c, "levelLogo", logo);
			Set(c, "difficultyDots", dots);
			Set(c, "difficultyText", difficulty);
			Set(c, "unlockHint", hint.gameObject);
			Set(c, "dotFill", BlankSprite("dot_fill"));
			// Bright and dark colors and a bar sprite for each of the four game types (blue,
			// orange, green, red), in the same order as the tab colors above.
			Set(c, "blueBright", new Color(0.55f, 0.75f, 1f));
			Set(c, "orangeBright", new Color(1f, 0.8f, 0.5f));
			Set(c, "greenBright", new Color(0.6f, 0.9f, 0.6f));
			Set(c, "redBright", new Color(1f, 0.6f, 0.6f));
			Set(c, "blueDark", new Color(0.1f, 0.3f, 0.7f));
			Set(c, "orangeDark", new Color(0.7f, 0.4f, 0f));
			Set(c, "greenDark", new Color(0.1f, 0.5f, 0.1f));
			Set(c, "redDark", new Color(0.6f, 0.1f, 0.1f));
			Set(c, "blueBar", BlankSprite("bar_blue"));
			Set(c, "orangeBar", BlankSprite("bar_orange"));
			Set(c, "greenBar", BlankSprite("bar_green"));
			Set(c, "redBar", BlankSprite("bar_red"));
			// Kept inactive so the template never shows and cannot be clicked; only its copies are
			// meant to be active.
			tile.SetActive(false);
			return tile;
		}

		// ---------------------------------------------------------------- theme

		/// <summary>ThemeControl with its on-stage (on the stage) and off-stage references and the UI images it fades.</summary>
		static void MenuTheme(MenuManager menu, Transform canvas, GameObject stage)
		{
			GameObject offRoot = Obj("ThemeOffStage");
			ThemeOffStageReferences off = offRoot.AddComponent<ThemeOffStageReferences>();
			// As on the stage, index 0 (Standart) is null and index 1 holds the Christmas
			// decorations for each aspect; the x values grow with the screen width.
			off._189_Arranged = new[] { null, OffStageDecoration("OffStage_189", offRoot.transform, 8f) };
			off._1610_Arranged = new[] { null, OffStageDecoration("OffStage_1610", offRoot.transform, 6.5f) };
			off._169_Arranged = new[] { null, OffStageDecoration("OffStage_169", offRoot.transform, 7.2f) };
			off._43_Arranged = new[] { null, OffStageDecoration("OffStage_43", offRoot.transform, 5.4f) };

			GameObject controlObj = Obj("ThemeControl");
			ThemeControl control = controlObj.AddComponent<ThemeControl>();
			Set(control, "offStageRefs", off);
			// Two canvas images at the top (y 500) and bottom (y -500), handed to ThemeControl.
			control.christmasImages = new[]
			{
				At(Img("ChristmasGarland", canvas, 1920, 80, Color.white).gameObject, 0, 500).GetComponent<Image>(),
				At(Img("ChristmasSnowBank", canvas, 1920, 80, Color.white).gameObject, 0, -500).GetComponent<Image>(),
			};
			Set(menu, "themeControl", control);
		}

		static GameObject OffStageDecoration(string name, Transform parent, float x)
		{
			GameObject root = Obj(name, parent);
			GameObject lights = Obj(name + "_Lights", root.transform);
			// The lights hang left of center at height 4; InitialObjectVals records this spot.
			lights.transform.localPosition = new Vector3(-x, 4f, 0);
			lights.AddComponent<InitialObjectVals>();
			lights.AddComponent<SpriteRenderer>().sprite = BlankSprite("lights");
			return root;
		}

		// ---------------------------------------------------------------- more apps, help

		static void MenuMoreApps(Transform canvas, Transform parentScreen)
		{
			// remote-config promotion button (MoreAppsButtonController), bottom left, slides in from below
			Button more = Button("MoreAppsButton", canvas, null);
			At(more.gameObject, -860, -440);
			// Any CanvasGroup on the button or its parents that stops blocking raycasts makes
			// GamePlayer.Click refuse the button, so the controller's hiding can make "click
			// MoreAppsButton" fail.
			more.gameObject.AddComponent<CanvasGroup>();
			MoreAppsButtonController controller = more.gameObject.AddComponent<MoreAppsButtonController>();
			controller.onShow = new UnityEvent();
			controller.onHide = new UnityEvent();
			Set(controller, "app_name_text", Label("MoreAppsButton_AppName", more.transform, ""));
			Set(controller, "ai", Img("MoreAppsButton_AppImage", more.transform, 100, 100, Color.white));
			Set(controller, "moveInDirection", Vector3.up);
			more.onClick.AddListener(controller.OnClick);

			// promotion with loader and picker (WK_MoreAppsPromotionUI), bottom left next to it
			Button promo = Button("MoreAppsPromotion", canvas, null);
			// 220 px right of MoreAppsButton, on the same bottom row.
			At(promo.gameObject, -640, -440);
			promo.gameObject.AddComponent<CanvasGroup>();
			WK_MoreAppsPromotionUI ui = promo.gameObject.AddComponent<WK_MoreAppsPromotionUI>();
			Set(ui, "promotionText", Label("MoreAppsPromotion_Text", promo.transform, ""));
			Set(ui, "promotionImage", Img("MoreAppsPromotion_Image", promo.transform, 100, 100, Color.white));
			Set(ui, "moveInDirection", Vector3.up);
			Set(ui, "autoShowAtStart", true);
			Set(ui, "hideAtFirstStart", true);
			ui.onShow = new UnityEvent();
			ui.onHide = new UnityEvent();
			ui.onPlaySound = new ByteSheep.Events.AdvancedEvent();
			ui.onPlaySound.AddListener(() =>
			{
				// Checked each time, because the menu sound singleton may be absent when the
				// promotion plays its sound.
				if (WK_Sounds_Menu.Instance != null)
					WK_Sounds_Menu.Instance.Play(WK_Sounds_Menu.Menu.GroundTock);
			});
			promo.onClick.AddListener(ui.OnClick);

			// the more-apps page (shown with WK_MoreAppsWebView.ShowWebview): a blocking background and the web view
			GameObject page = UI("MoreAppsWebView", canvas, 1920, 1080);
			Image block = page.AddComponent<Image>();
			block.color = new Color(0, 0, 0, 0.6f);
			// The dark backdrop (60% black) starts disabled and so covers nothing until the web
			// view is shown.
			block.enabled = false;
			page.AddComponent<UniWebView>();
			WK_MoreAppsWebView webView = page.AddComponent<WK_MoreAppsWebView>();
			// its button stands on the parents' screen (chapter selection), shown and hidden with it
			At(Button("MoreAppsWebViewButton", parentScreen, webView.ShowWebview).gameObject, 640, -380);
		}

		static void MenuHelpButton(Transform canvas)
		{
			// "For parents": the 2D visuals carry the button, the 3D ones stay off
			GameObject help = UI("WK_HelpButton", canvas, 200, 100);
			WK_HelpButton helpButton = help.AddComponent<WK_HelpButton>();
			// The 2D visuals are the clickable Button, and their click runs WK_HelpButton.OnClick;
			// the root object itself has no Button.
			Button visuals = Button("HelpButton", help.transform, helpButton.OnClick);
			At(visuals.gameObject, 860, -440);
			Label("HelpButton_Label", visuals.transform, "screen.start.item.for_parents");
			GameObject visuals3D = Obj("HelpButton3D", help.transform);
			// Inactive, so this 3D object neither shows nor can be found by name.
			visuals3D.SetActive(false);
			Set(helpButton, "visuals2D", visuals.transform);
			Set(helpButton, "visuals3D", visuals3D.transform);
			Set(helpButton, "moveInDirection", Vector3.left);
		}
	}
}
