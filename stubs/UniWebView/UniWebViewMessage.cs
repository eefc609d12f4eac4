// Stand-in for the UniWebView plugin's message (global namespace): a "scheme://path?key=value&..." URL sent by a page.
using System;
using System.Collections.Generic;

public class UniWebViewMessage
{
	public string RawMessage { get; private set; }
	public string Scheme { get; private set; }
	public string Path { get; private set; }
	public Dictionary<string, string> Args { get; private set; }

	public UniWebViewMessage(string rawMessage)
	{
		RawMessage = rawMessage ?? string.Empty;
		Scheme = string.Empty;
		Path = string.Empty;
		Args = new Dictionary<string, string>();

		string rest = RawMessage;
		int schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
		if (schemeEnd >= 0)
		{
			Scheme = rest.Substring(0, schemeEnd);
			rest = rest.Substring(schemeEnd + 3);
		}
		string query = string.Empty;
		int q = rest.IndexOf('?');
		if (q >= 0)
		{
			query = rest.Substring(q + 1);
			rest = rest.Substring(0, q);
		}
		Path = Uri.UnescapeDataString(rest.TrimEnd('/'));
		foreach (string pair in query.Split('&'))
		{
			if (pair.Length == 0)
			{
				continue;
			}
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
			Args[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
		}
	}
}
