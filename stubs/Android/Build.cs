// Stand-in for Android's android.os.Build class (reached through AndroidJavaClass("android.os.Build$VERSION")).
namespace android.os
{
	public static class Build
	{
		public static class VERSION
		{
			/// <summary>The device's API level: this stand-in is a current Android (11, API 30).</summary>
			public static readonly int SDK_INT = 30;
		}
	}
}
