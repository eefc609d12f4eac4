// Stand-in for the Unity engine's Debug and LogType (UnityEngine): writes to the console and to EngineHost's log.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static void Log(object message) => EngineHost.Write(LogType.Log, message);
		public static void Log(object message, Object context) => EngineHost.Write(LogType.Log, message);
		public static void LogWarning(object message) => EngineHost.Write(LogType.Warning, message);
		public static void LogError(object message) => EngineHost.Write(LogType.Error, message);
		public static void LogException(Exception exception) => EngineHost.Write(LogType.Exception, exception);

		/// <summary>Drawing helper: nothing is drawn.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
