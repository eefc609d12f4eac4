// Text tables, labels per language, the menu's texts.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Cultures and the resources root are saved here and restored in Dispose.
/// </summary>
public class LocalizationTests : PlayerTest
{
	readonly CultureInfo culture = CultureInfo.CurrentCulture, ui = CultureInfo.CurrentUICulture;
	readonly string root = Path.Combine(System.AppContext.BaseDirectory, "Resources");

	[Fact]
	public void HelpButtonAndParentsTitleAreTranslated()
	{
		Start("LevelSelection");
		Assert.Equal("For parents", Find<Text>("HelpButton_Label").text);
		Game.Wait(2.5f);
		Assert.True(Game.Click("PlayButtonInvisible"));
		Game.Wait(1.5f);
		Assert.True(Game.Click("ToParentGate"));
		Game.Wait(1f);
		Text title = Find<Text>("ParentScreenTitle");
		Assert.Equal(("For parents", "KGEmpireofDirt", 24), (title.text, title.font.name, title.fontSize));
	}

	[Fact]
	public void TablesFallBackToEnglishThenKey()
	{
		Start("Splash");
		// The German table defines only two keys. The escaped \n becomes a newline, a key missing
		// from it takes the English text, an empty translation gives the key, and an unknown key
		// gives itself.
		string dir = Directory.CreateDirectory(Application.persistentDataPath + "/Localization").FullName;
		File.Copy(EngineHost.ResourcesRoot + "/Localization/English.txt", dir + "/English.txt");
		File.WriteAllText(dir + "/German.txt", "string: \"app.title\"\ntranslation: \"A\\nB\"\nstring: \"puzzle.gametype.colors\"\ntranslation: \"\"");
		EngineHost.ResourcesRoot = Application.persistentDataPath;
		TextLocalization.LoadLanguage("German");
		Assert.Equal(new[] { "A\nB", "Shapes", "puzzle.gametype.colors", "no.such.key" },
			new[] { "app.title", "puzzle.gametype.shapes", "puzzle.gametype.colors", "no.such.key" }.Select(TextLocalization.GetText));
		// no language: the table is cleared and English answers
		Assert.True(TextLocalization.LoadLanguage(null));
		Assert.Equal("Puzzle", TextLocalization.GetText("app.title"));
	}

	[Theory]
	[InlineData("zh-HK", "Chinese-Traditional", "Arial", 0, "Shapes", 18, 0f)]
	[InlineData("ru-RU", "Russian", "MarkerFelt-Thin", 0, "Shapes", 19, -0.02f)]
	// 30 points: rows break past 12 letters; 11 is 10 % over 10: 4 points less
	[InlineData("de-DE", "German", "KGEmpireofDirt", 9, "Do you\nenjoy %@?\nPlease take\na moment to\nrate it.", 26, 0f)]
	public void LabelsFitTheLanguage(string device, string language, string font, float width, string text, int size, float y)
	{
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(device);
		Start("Splash");
		Assert.Equal(language, WK_Helper.Instance.GetLanguage());
		TextMesh label = new GameObject("Label").AddComponent<MeshRenderer>().gameObject.AddComponent<TextMesh>();
		(label.text, label.fontSize) = (width > 0 ? "screen.rateapp.message" : "puzzle.gametype.shapes", 20);
		var l = label.gameObject.AddComponent<TextLabelLocalization>();
		// Private fields are set by their names as spelled in the component.
		Player.Scenes.Set(l, "_lebelLenght", width);
		Player.Scenes.Set(l, "_maxLettersPerRow", 10f);
		EngineHost.Step();
		Assert.Equal((text, font, size, y), (label.text, label.font.name, label.fontSize, label.transform.localPosition.y));
	}

	/// <summary>
	/// English is reloaded so the static table does not carry German into later tests.
	/// </summary>
	public override void Dispose()
	{
		TextLocalization.LoadLanguage("English");
		(CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, EngineHost.ResourcesRoot) = (culture, ui, root);
		base.Dispose();
	}
}
