// Stand-in for the Unity engine's Application, Screen, Resolution, SystemInfo, RuntimePlatform and SystemLanguage (UnityEngine):
// an Android device whose screen, data path and identifier the host sets.
using System;
using System.Globalization;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
		Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
	}

	public static class Application
	{
		/// <summary>Always Android: the stand-in plays the Android build.</summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;

		/// <summary>
		/// Always true, where Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying => true;

		public static string persistentDataPath => EngineHost.DataPath;

		public static string identifier => EngineHost.Identifier;

		/// <summary>The language of the current culture (the invariant culture counts as English).</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				// Reads the host's UI culture, where Unity reads the device's language setting.
				CultureInfo c = CultureInfo.CurrentUICulture;
				string two = c.TwoLetterISOLanguageName;
				switch (two)
				{
					case "iv": return SystemLanguage.English;
					case "af": return SystemLanguage.Afrikaans;
					case "ar": return SystemLanguage.Arabic;
					case "eu": return SystemLanguage.Basque;
					case "be": return SystemLanguage.Belarusian;
					case "bg": return SystemLanguage.Bulgarian;
					case "ca": return SystemLanguage.Catalan;
					case "zh":
						string n = c.Name;
						if (n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO"))
							return SystemLanguage.ChineseTraditional;
						return SystemLanguage.ChineseSimplified;
					case "cs": return SystemLanguage.Czech;
					case "da": return SystemLanguage.Danish;
					case "nl": return SystemLanguage.Dutch;
					case "en": return SystemLanguage.English;
					case "et": return SystemLanguage.Estonian;
					case "fo": return SystemLanguage.Faroese;
					case "fi": return SystemLanguage.Finnish;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "el": return SystemLanguage.Greek;
					case "he": return SystemLanguage.Hebrew;
					case "hu": return SystemLanguage.Hugarian;
					case "is": return SystemLanguage.Icelandic;
					case "id": return SystemLanguage.Indonesian;
					case "it": return SystemLanguage.Italian;
					case "ja": return SystemLanguage.Japanese;
					case "ko": return SystemLanguage.Korean;
					case "lv": return SystemLanguage.Latvian;
					case "lt": return SystemLanguage.Lithuanian;
					case "nb":
					case "nn":
					case "no": return SystemLanguage.Norwegian;
					case "pl": return SystemLanguage.Polish;
					case "pt": return SystemLanguage.Portuguese;
					case "ro": return SystemLanguage.Romanian;
					case "ru": return SystemLanguage.Russian;
					case "hr":
					case "sr": return SystemLanguage.SerboCroatian;
					case "sk": return SystemLanguage.Slovak;
					case "sl": return SystemLanguage.Slovenian;
					case "es": return SystemLanguage.Spanish;
					case "sv": return SystemLanguage.Swedish;
					case "th": return SystemLanguage.Thai;
					case "tr": return SystemLanguage.Turkish;
					case "uk": return SystemLanguage.Ukrainian;
					case "vi": return SystemLanguage.Vietnamese;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		/// <summary>Records the URL in EngineHost.OpenedUrls and logs it (nothing is opened).</summary>
		public static void OpenURL(string url)
		{
			EngineHost.OpenedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>Sends OnApplicationQuit to every MonoBehaviour and sets EngineHost.QuitRequested.</summary>
		public static void Quit()
		{
			if (EngineHost.QuitRequested)
				return;
			EngineHost.QuitRequested = true;
			Engine.SendToAll("OnApplicationQuit", null);
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		/// <summary>
		/// These start as a 1080 by 1920 screen at 420 dpi and change only when the host sets them,
		/// where Unity reads the device's display.
		/// </summary>
		internal static int s_width = 1080, s_height = 1920;
		internal static float s_dpi = 420f;

		public static int width => s_width;
		public static int height => s_height;
		public static float dpi => s_dpi;

		/// <summary>The display's resolution: on a phone the same as the screen.</summary>
		public static Resolution currentResolution => new Resolution { width = s_width, height = s_height };
	}

	public static class SystemInfo
	{
		public static int processorCount => Environment.ProcessorCount;

		/// <summary>Stable per machine (derived from the machine name).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (var sha = System.Security.Cryptography.SHA1.Create())
				{
					byte[] h = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes("stand-in:" + Environment.MachineName));
					return BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
				}
			}
		}

		/// <summary>
		/// A fixed text, where Unity reports the real device's model.
		/// </summary>
		public static string deviceModel => "Stand-in Android Device";
	}
}
