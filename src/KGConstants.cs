/// <summary>
/// Constants of this build that web calls carry, e.g. the version in the for-parents page name
/// "getapp_&lt;VERSION&gt;.html".
/// </summary>
public static class KGConstants
{
	public const string VERSION = "1.0";
}
