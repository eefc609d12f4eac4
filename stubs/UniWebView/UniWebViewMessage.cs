// Stand-in for the UniWebView plugin's message (global namespace): a "scheme://path?key=value&..." URL sent by a page.
using System;

public class UniWebViewMessage
{
	public string Path { get; private set; }

	public UniWebViewMessage(string rawMessage)
	{
		string rest = rawMessage ?? string.Empty;
		int schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
		if (schemeEnd >= 0)
		{
			rest = rest.Substring(schemeEnd + 3);
		}
		int q = rest.IndexOf('?');
		if (q >= 0)
		{
			rest = rest.Substring(0, q);
		}
		Path = Uri.UnescapeDataString(rest.TrimEnd('/'));
	}
}
