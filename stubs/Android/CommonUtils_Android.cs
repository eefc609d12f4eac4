// Stand-in for the project's Android library class de.ralrenix.androidlibrary.CommonUtils_Android (Java, reached
// through AndroidJavaClass): internet reachability, the device locale's language and country, installed apps.
// Settings: UNITY_STUB_INTERNET=yes|no overrides this machine's network state; UNITY_STUB_INSTALLED_APPS lists the
// installed package names (separated by commas, semicolons or spaces; none when unset).
using System;
using System.Globalization;
using System.Net.NetworkInformation;

namespace de.ralrenix.androidlibrary
{
	public class CommonUtils_Android
	{
		public const string InternetSetting = "UNITY_STUB_INTERNET";
		public const string InstalledAppsSetting = "UNITY_STUB_INSTALLED_APPS";

		/// <summary>UNITY_STUB_INTERNET if set to yes/no (true/false, 1/0), else whether a non-loopback network interface is up.</summary>
		public static bool _isInternetConnectionAvailable()
		{
			string setting = Environment.GetEnvironmentVariable(InternetSetting);
			if (!string.IsNullOrEmpty(setting))
			{
				switch (setting.Trim().ToLowerInvariant())
				{
					case "yes":
					case "true":
					case "1":
					case "on":
						return true;
					case "no":
					case "false":
					case "0":
					case "off":
						return false;
				}
			}
			try
			{
				return NetworkInterface.GetIsNetworkAvailable();
			}
			catch (NetworkInformationException)
			{
				return false;
			}
		}

		/// <summary>The device locale as a language tag, e.g. "de-CH", "zh-Hant-TW", "en-US".</summary>
		public static string _getLanguageCode()
		{
			CultureInfo culture = DeviceCulture();
			string name = culture.Name;
			if (name.StartsWith("zh-", StringComparison.Ordinal) && !name.Contains("-Hant") && !name.Contains("-Hans"))
			{
				for (CultureInfo c = culture.Parent; c != null && c.Name.Length > 0; c = c.Parent)
				{
					if (c.Name == "zh-Hant" || c.Name == "zh-Hans")
					{
						return c.Name + name.Substring(2);
					}
				}
			}
			return name;
		}

		/// <summary>The device locale's two-letter country code, e.g. "DE".</summary>
		public static string _getCountryCode()
		{
			string[] parts = DeviceCulture().Name.Split('-');
			for (int i = parts.Length - 1; i > 0; i--)
			{
				if (parts[i].Length == 2)
				{
					return parts[i].ToUpperInvariant();
				}
			}
			return string.Empty;
		}

		/// <summary>Whether the package (e.g. "com.example.app") is in UNITY_STUB_INSTALLED_APPS.</summary>
		public static bool _filterInstalledApps(string appScheme)
		{
			string setting = Environment.GetEnvironmentVariable(InstalledAppsSetting);
			if (string.IsNullOrEmpty(setting) || string.IsNullOrEmpty(appScheme))
			{
				return false;
			}
			foreach (string installed in setting.Split(new[] { ',', ';', ' ', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (string.Equals(installed, appScheme.Trim(), StringComparison.Ordinal))
				{
					return true;
				}
			}
			return false;
		}

		// The current culture made specific (a device locale always has a country); en-US when the process has
		// none (the invariant culture), as a device set up with its defaults.
		static CultureInfo DeviceCulture()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			if (string.IsNullOrEmpty(culture.Name))
			{
				return new CultureInfo("en-US");
			}
			if (culture.IsNeutralCulture)
			{
				try
				{
					CultureInfo specific = CultureInfo.CreateSpecificCulture(culture.Name);
					if (!string.IsNullOrEmpty(specific.Name))
					{
						return specific;
					}
				}
				catch (CultureNotFoundException)
				{
				}
			}
			return culture;
		}
	}
}
