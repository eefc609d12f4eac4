public static class StringExtensions
{
	/// <summary>
	/// Wraps the text in a rich-text colour tag, so it shows magenta in the log.
	/// </summary>
	public static string Magenta( this string text ) {
		return "<color=magenta>" + text + "</color>";
	}

	/// <summary>
	/// True for a null or an empty string; callable on a null reference.
	/// </summary>
	public static bool NullOrEmpty( this string text ) {
		return string.IsNullOrEmpty( text );
	}
}
