// Child protection and gates, more-apps promotion, web views; against a loopback server.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RemoteTests : MenuScreens
{
	/// <summary>
	/// CpFile is a path under the server root; Store and Alt are link prefixes to which an app id
	/// is appended.
	/// </summary>
	const string CpFile = "childprotection/childprotection-config_.json", Store = "https://play.google.com/store/apps/details?id=",
		Alt = "market://details?id=";
	/// <summary>
	/// xUnit creates a new class instance for each test, so each test gets its own loopback server
	/// and its own request counts.
	/// </summary>
	readonly LocalServer Server = new LocalServer();
	/// <summary>
	/// Captured at construction so that Dispose can undo tests that switch the culture.
	/// </summary>
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	public RemoteTests()
	{
		// Runs after the base constructor and overrides its null base URL and its "no" internet
		// setting.
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE_URL", Server.BaseUrl);
		Environment.SetEnvironmentVariable("UNITY_STUB_INTERNET", "yes");
	}

	public override void Dispose()
	{
		// The engine is reset before the server stops, then the culture and the installed-apps
		// list are restored.
		base.Dispose();
		Server.Dispose();
		CultureInfo.CurrentCulture = culture;
		Environment.SetEnvironmentVariable("UNITY_STUB_INSTALLED_APPS", null);
	}

	/// <summary>
	/// Builds the inner body of the configuration object in single quotes, which Config later turns
	/// into double quotes. Going by the expected URLs, the literal appid in a link is replaced by
	/// the app's id, so the link_alt here opens Alt + "com.pick" for that app.
	/// </summary>
	static string Settings(string enable, string direct, int impressions = 2, string link = "") => "'enable':'" + enable + "','link_directly':'" +
		direct + "','link':'" + link + "','link_alt':'" + Alt + "appid','valid_for_hours':24,'app_cooldown_days':2,'app_impressions_before_cooldown':" + impressions;

	/// <summary>
	/// The id fills appscheme, appid and image name. The store id defaults to the id; passing ""
	/// gives an app without a store id.
	/// </summary>
	static string App(string id, string shuffle, string texts = "", string store = null) => ("{'appscheme':'" + id + "','appid':'" + id +
		"','playstore':'" + (store ?? id) + "','shuffle':'" + shuffle + "','image_filename':'" + id + ".jpg','content':{" + texts + "}}").Replace('\'', '"');

	// the more-apps config at "/" (the base URL) and each app's "_playstore" image
	void Config(string settings, params string[] apps)
	{
		// The first app goes under "app" and the rest under "alternative1", "alternative2" and so
		// on.
		string json = "{'configuration':{" + settings + "}";
		for (int i = 0; i < apps.Length; i++)
			json += ",'" + (i == 0 ? "app" : "alternative" + i) + "':" + apps[i];
		Server.Write("index.html", json.Replace('\'', '"') + "}");
		// The app parts already use double quotes, so the pattern finds every appscheme. Each app
		// gets a 4 by 3 PNG, whose width the promotion test checks.
		foreach (Match m in Regex.Matches(json, "appscheme\":\"([^\"]+)"))
			Server.Write(m.Groups[1].Value + "_playstore.jpg", new Texture2D(4, 3).EncodeToPNG());
	}

	void StartMenu()
	{
		Start("LevelSelection");
		Game.Wait(1f);
	}

	void AnswerGate(bool right = true)
	{
		// Takes the first two numbers in the question and clicks the button named after their
		// product; for "3" and "4" that is GateAnswer_12. Throws if the question holds fewer than
		// two numbers.
		MatchCollection m = Regex.Matches(Find<Text>("GateQuestion").text, @"\d+");
		string answer = "GateAnswer_" + int.Parse(m[0].Value) * int.Parse(m[1].Value);
		if (!right)
			answer = GameObject.Find("ParentalGate").GetComponentsInChildren<Button>().First(b => b.name.StartsWith("GateAnswer_") && b.name != answer).name;
		Assert.True(Game.Click(answer));
	}

	/// <summary>
	/// Throws if the object is not found.
	/// </summary>
	static bool Interactable(string name) => Find<CanvasGroup>(name).interactable;

	static string Cp(string key, string value = null)
	{
		if (value != null)
			ChildProtectionSettings.setChildProtectionSettings(key, value);
		// Reads the value back, so a set is confirmed by what the settings store returns.
		return ChildProtectionSettings.getChildProtectionSettings(key);
	}

	// 0 back key, 1 "close" message from the page, 2 close request
	void Close(UniWebView view, int how)
	{
		if (how == 0)
			Game.Run("key Escape");
		else if (how == 1)
			view.SimulateMessage("uniwebview://close");
		else
			view.SimulateCloseRequest();
		// Gives the view a tenth of a second to act on the close.
		Game.Wait(0.1f);
	}

	/// <summary>
	/// Rows: the server file alone, no server file with a fallback file, and neither, which yields
	/// the built-in defaults. Keys missing from the file used come back empty.
	/// </summary>
	[Theory]
	[InlineData(true, null, "yes,,v2,yes")]
	[InlineData(false, "{'pc':'no','tw':'yes','rate_app_enabled':'yes'}", "no,yes,,yes")]
	[InlineData(false, null, "yes,yes,birth,no")]
	public void ChildProtectionComesFromServerElseDefaultFileElseDefaults(bool remote, string file, string expected)
	{
		if (remote)
			Server.Write(CpFile, "{'pc':'yes','parental_gate_version':'v2','rate_app_enabled':'yes'}".Replace('\'', '"'));
		if (file != null)
			Server.Write("childprotection/childprotection-config.json", file.Replace('\'', '"'));
		Start("Splash");
		Game.Wait(0.1f);
		Assert.Equal(expected, string.Join(",", new[] { "pc", "tw", "parental_gate_version", "rate_app_enabled" }.Select(k => Cp(k))));
		// The server file is asked for exactly once, even in the rows where it is absent.
		Assert.Equal(1, Server.Count("/" + CpFile));
	}

	[Fact]
	public void GateShowsOnlyForYesBlursTheMenuAndRunsActionOrCancel()
	{
		StartMenu();
		Cp("pc", "yes");
		Cp("ia", "no");
		int ok = 0, cancel = 0;
		Behaviour blur = Find<UnityStandardAssets.ImageEffects.BlurOptimized>("PerspectiveCam");
		// The gate is parented to Canvas, and the two counters record which callback ran.
		Action<string> show = key => WKParentalGate.Show(key, "Canvas", () => ok++, () => cancel++);
		// A key set to "no" runs the action at once and never builds a gate.
		show("ia");
		Assert.Equal(1, ok);
		Assert.Null(GameObject.Find("ParentalGate"));

		show("pc");
		Assert.Equal("Canvas", GameObject.Find("ParentalGate").transform.parent.name);
		// An open gate blurs the camera; every way of closing it below turns the blur off again.
		Assert.True(blur.enabled);
		Game.Run("key Escape"); // the gate cancels; the title screen does not quit
		Assert.Equal((1, 1, false, false), (ok, cancel, blur.enabled, EngineHost.QuitRequested));
		show("pc");
		AnswerGate(false);
		// A wrong answer counts as a cancel and removes the gate.
		Assert.Equal((1, 2, false, null), (ok, cancel, blur.enabled, GameObject.Find("ParentalGate")));
		show("pc");
		AnswerGate();
		Assert.Equal((2, 2, false), (ok, cancel, blur.enabled));
		show("pc");
		// The close button cancels as well.
		Assert.True(Game.Click("GateClose"));
		Assert.Equal((2, 3, false), (ok, cancel, blur.enabled));
	}

	[Fact]
	public void MoreAppsButtonPicksCachesCountsAndOpensTheStoreAfterTheGate()
	{
		// A German culture so that the "de" text is picked.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// com.inst is reported as installed and is skipped.
		Environment.SetEnvironmentVariable("UNITY_STUB_INSTALLED_APPS", "com.inst");
		Config(Settings("yes", "yes"), App("com.inst", "no"), App("com.noid", "yes", "", ""), App("com.cool", "yes", "'en':'C'"),
			App("com.pick", "yes", "'en':'Pick','de':'Nimm'"));
		// Written after the culture switch, so the cooldown date is in the German short date
		// format.
		PlayerPrefs.SetString("app_cooldown_end_date_com.cool", DateTime.UtcNow.AddDays(3).ToShortDateString());
		Cp("promo", "yes");
		StartMenu();
		// Of the four apps, only com.pick is installed-free, has a store id and is off cooldown,
		// so it is the one shown, with its German text.
		Assert.Equal("Nimm", Find<Text>("MoreAppsButton_AppName").text);
		Assert.True(Interactable("MoreAppsButton"));
		Assert.Equal(1, PlayerPrefs.GetInt("current_app_impression_count_com.pick"));
		// 0x89 is the first byte of the PNG signature, so the cache holds the image bytes the
		// server wrote.
		Assert.Equal(0x89, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "moreAppsButtonSprites", "com.pick_playstore.jpg"))[0]);

		// next launch: config and image from the cache; the 2nd impression starts a cooldown
		StartMenu();
		// The second launch requested neither the config nor the image again.
		Assert.Equal((1, 1), (Server.Count("/"), Server.Count("/com.pick_playstore.jpg")));
		// Impressions before cooldown defaults to 2, so the second showing starts com.pick's
		// cooldown.
		Assert.True(PlayerPrefs.HasKey("app_cooldown_end_date_com.pick"));
		Assert.True(Game.Click("MoreAppsButton"));
		Game.Wait(0.5f);
		AnswerGate();
		// With an empty link and link_directly "yes", the alternative link with the app id is
		// opened.
		Assert.Equal(new[] { Alt + "com.pick" }, EngineHost.OpenedUrls);
	}

	[Theory]
	[InlineData(Store + "appid", Store)]
	[InlineData("", Alt)]
	public void BothButtonsOpenTheConfigsLinkElseItsAlternative(string link, string opened)
	{
		Config(Settings("yes", "yes", 5, link), App("com.one", "no", "'en':'One'"));
		// Marks the app as launched before, which the promotion needs in order to show.
		PlayerPrefs.SetInt("FIRST_TIME_LAUNCHED", 0);
		Cp("promo", "yes");
		StartMenu();
		// One gate per button; both open the same link.
		foreach (string button in new[] { "MoreAppsButton", "MoreAppsPromotion" })
		{
			Assert.True(Game.Click(button));
			Game.Wait(0.5f);
			AnswerGate();
		}
		Assert.Equal(new[] { opened + "com.one", opened + "com.one" }, EngineHost.OpenedUrls);
	}

	[Fact]
	public void PromotionShowsEnglishFallbackAndOpensThePromoPageAfterTheGate()
	{
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		// link_directly "no" makes the promotion open a web page instead of a store link.
		Config(Settings("yes", "no", 5), App("com.one", "no", "'en':'One','fr':'Un'"));
		PlayerPrefs.SetInt("FIRST_TIME_LAUNCHED", 0);
		Cp("promo", "yes");
		StartMenu();
		// In en-US the "en" text is picked.
		Assert.Equal("One", Find<Text>("MoreAppsPromotion_Text").text);
		Assert.True(Interactable("MoreAppsPromotion"));
		// The sprite is the 4 by 3 PNG the server wrote.
		Assert.Equal(4, Find<Image>("MoreAppsPromotion_Image").sprite.texture.width);
		Assert.Equal(2, PlayerPrefs.GetInt("current_app_impression_count_com.one")); // both buttons showed it
		// offline, a tap on either button shows no gate and hides again
		int shown = 0, hidden = 0;
		var (button, promo) = (Find<MoreAppsButtonController>("MoreAppsButton"), Find<WK_MoreAppsPromotionUI>("MoreAppsPromotion"));
		// Listeners on both controls count their show and hide events.
		foreach (var (show, hide) in new[] { (button.onShow, button.onHide), (promo.onShow, promo.onHide) })
		{
			show.AddListener(() => shown++);
			hide.AddListener(() => hidden++);
		}
		// Offline only for these two taps; it is set back to "yes" right after.
		Environment.SetEnvironmentVariable("UNITY_STUB_INTERNET", "no");
		Assert.True(Game.Click("MoreAppsButton") && Game.Click("MoreAppsPromotion"));
		Game.Wait(0.5f);
		// Each control showed and hid once, and no gate appeared.
		Assert.Equal((2, 2, null), (shown, hidden, GameObject.Find("ParentalGate")));
		Environment.SetEnvironmentVariable("UNITY_STUB_INTERNET", "yes");
		Assert.True(Game.Click("MoreAppsPromotion"));
		Game.Wait(0.5f);
		AnswerGate();
		UniWebView view = Find<UniWebView>("WK_WebView_UniWebView");
		Assert.True(view.IsShown);
		// The page URL carries the app query and the web view callback flag.
		Assert.Matches(@"^\?bundle-id=.*&topbanner=true&orientation=landscape&uniwebviewcallback=true$", view.Url);
		// Opening the promotion puts the app on cooldown.
		Assert.True(PlayerPrefs.HasKey("app_cooldown_end_date_com.one"));
	}

	[Fact]
	public void PromotionPickerSkipsCooldownInstalledAndIdlessAppsKeepsUnshuffledPlaces()
	{
		Environment.SetEnvironmentVariable("UNITY_STUB_INSTALLED_APPS", "a");
		// a is installed, e has no store id, and b and d are the shuffled ones.
		var apps = new[] { App("a", "no"), App("b", "yes"), App("c", "no"), App("d", "yes"), App("e", "no", "", "") }
			.Select(WK_MoreAppsPromotionApp.CreateAppFromJson).ToList();
		// The picker gets a new list holding the same app objects, so cooldowns set through apps
		// below are seen by the picker.
		var picker = new WK_MoreAppsPromotionPicker(apps.ToList(), null);
		// In 30 picks only b and d come up; the other apps are not chosen while a shuffled one is
		// available.
		Assert.Equal(new[] { "b", "d" }, Enumerable.Range(0, 30).Select(_ => picker.PickApp(false).appscheme).Distinct().OrderBy(s => s));
		apps[1].SetOnCooldown(2);
		apps[3].SetOnCooldown(2);
		// With both shuffled apps cooling down, c is picked.
		Assert.Equal("c", picker.PickApp(false).appscheme);
		apps[2].SetOnCooldown(2);
		// With b, c and d all on cooldown, a pick still returns one of them, and afterwards no app
		// is on cooldown.
		Assert.Contains(picker.PickApp(false).appscheme, "bcd");
		Assert.DoesNotContain(apps, a => a.IsOnCooldown);
	}

	[Theory]
	[InlineData("off")]
	[InlineData("offline")]
	[InlineData("disabled")]
	[InlineData("first")]
	[InlineData("noimage")]
	public void PromotionStaysOutWhenOffOfflineDisabledOrOnFirstLaunch(string why)
	{
		// Only the "disabled" row turns the configuration off.
		Config(Settings(why == "disabled" ? "no" : "yes", "yes"), App("com.one", "no", "'en':'One'"));
		if (why == "noimage")
			File.Delete(Path.Combine(Server.Root, "com.one_playstore.jpg"));
		// Only the "first" row leaves the launch flag unset.
		if (why != "first")
			PlayerPrefs.SetInt("FIRST_TIME_LAUNCHED", 0);
		if (why == "off")
			PlayerPrefs.SetString("more_apps_button_enabled", "off");
		if (why == "offline")
			Environment.SetEnvironmentVariable("UNITY_STUB_INTERNET", "no");
		StartMenu();
		// The promotion is not interactable in any row.
		Assert.False(Interactable("MoreAppsPromotion"));
		// The more-apps button is interactable only in the "first" row.
		Assert.Equal(why == "first", Interactable("MoreAppsButton"));
		// The help button sits at x 860 in every row except "offline".
		Assert.Equal(why != "offline", GameObject.Find("HelpButton").transform.localPosition.x == 860);
		string sprites = Path.Combine(Application.persistentDataPath, "moreAppsButtonSprites");
		// Images are cached only in the "first" row.
		Assert.Equal(why == "first", Directory.Exists(sprites) && Directory.GetFiles(sprites).Length > 0);
	}

	[Theory]
	[InlineData("de-DE", "de", 0)]
	[InlineData("fr-FR", "eng", 1)]
	public void HelpButtonOpensTheForParentsPageOfTheLanguageAfterTheGate(string device, string folder, int close)
	{
		// German devices get the "de" folder; French falls back to "eng". The lang parameter uses
		// the device culture's first two letters, such as "fr".
		CultureInfo.CurrentCulture = new CultureInfo(device);
		Cp("pc", "yes");
		StartMenu();
		Game.Click("PlayButtonInvisible");
		Game.Wait(2f);
		Assert.True(Game.Click("HelpButton"));
		Game.Wait(0.5f);
		AnswerGate();
		UniWebView view = Find<UniWebView>("WK_WebView_UniWebView");
		Assert.True(view.IsShown);
		Assert.Matches("^https://[^?]+/" + folder + @"/getapp_1.0.html\?bundle-id=.*&lang=" +
			device.Substring(0, 2) + "&.*&showtoolbar=true&uniwebviewcallback=true$", view.Url);
		Close(view, close);
		Assert.False(view.IsShown);
		// Closing destroys the view object, and the play screen is still there afterwards.
		Assert.Null(GameObject.Find("WK_WebView_UniWebView"));
		Game.Wait(0.5f);
		Assert.NotNull(GameObject.Find("BackToTitle"));
	}

	[Fact]
	public void MoreAppsWebViewButtonOnTheParentsScreenLoadsOnceOpensStoreLinksOutsideAndRebuildsOnEachClose()
	{
		PlayScreen();
		// On the play screen the button does not take the click.
		Assert.False(Game.Click("MoreAppsWebViewButton"));
		Assert.True(Game.Click("ToParentGate"));
		Game.Wait(3f);
		WK_MoreAppsWebView page = Find<WK_MoreAppsWebView>("MoreAppsWebView");
		// Runs once for each way of closing.
		foreach (int close in new[] { 0, 1, 2 })
		{
			// Fetched anew each round, because closing destroys the previous view.
			UniWebView view = page.GetComponentInChildren<UniWebView>();
			Assert.True(Game.Click("MoreAppsWebViewButton"));
			// The second click does not load the page again: only one URL is loaded.
			Assert.True(Game.Click("MoreAppsWebViewButton"));
			Game.Wait(0.1f);
			Assert.True(view.IsShown && page.GetComponent<Image>().enabled);
			Assert.Single(view.LoadedUrls);
			// A store link that the page starts loading is opened outside, while the view keeps
			// its own URL.
			view.SimulatePageStarted(Store + "x");
			Assert.Equal(Store + "x", EngineHost.OpenedUrls.Last());
			Assert.StartsWith("?bundle-id=", view.Url);
			Close(view, close);
			// A destroyed view compares equal to null through Unity's overloaded ==.
			Assert.True(view == null);
			// The rebuilt view is hidden and the backdrop image is off again.
			Assert.False(page.GetComponent<Image>().enabled || page.GetComponentInChildren<UniWebView>().IsShown);
		}
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void ForParentsViewHidesAndLoadsTheMenu(int close)
	{
		Start("ForParents");
		UniWebView view = Find<UniWebView>("ForParentsWebView");
		Assert.True(view.IsShown);
		Close(view, close);
		Assert.False(view.IsShown);
		// Whichever way it is closed, the view hides and the menu scene loads.
		Assert.Equal("LevelSelection", Scene);
	}
}
