// Stand-in for the Unity engine's Time (UnityEngine): simulated clock advanced by EngineHost.Step.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_time;
		internal static float s_deltaTime;
		internal static float s_timeScale = 1f;
		internal static int s_frameCount;
		internal static bool s_inFixedStep;

		/// <summary>Seconds of the last frame, scaled; the fixed step inside FixedUpdate.</summary>
		public static float deltaTime => s_inFixedStep ? fixedDeltaTime : s_deltaTime;

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get => s_timeScale;
			set => s_timeScale = value < 0f ? 0f : value;
		}

		internal static void Reset()
		{
			s_time = s_deltaTime = 0f;
			s_timeScale = 1f;
			s_frameCount = 0;
			s_inFixedStep = false;
			fixedDeltaTime = 0.02f;
		}
	}
}
