// Stand-in for the Unity engine's SceneManager and Scene (UnityEngine.SceneManagement): scenes are builders registered with
// EngineHost.RegisterScene; a load switches at the end of the frame (the old scene's objects are destroyed, then the builder runs).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string m_name;

		public string name => m_name;
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		internal static string s_active;
		internal static string s_pending;

		public static Scene GetActiveScene() => new Scene { m_name = s_active };

		/// <summary>Loads the registered scene at the end of the frame; an unknown name logs an error and changes nothing.</summary>
		public static void LoadScene(string sceneName)
		{
			if (sceneName == null || !s_builders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			s_pending = sceneName;
		}

		internal static void ProcessPendingLoad()
		{
			if (s_pending == null)
				return;
			string name = s_pending;
			s_pending = null;
			SwitchTo(name);
		}

		/// <summary>Destroys the scene's objects (not DontDestroyOnLoad ones) and builds the named scene.</summary>
		internal static void SwitchTo(string name)
		{
			Engine.UnloadScene();
			s_active = name;
			Engine.Deferred(s_builders[name]);
		}

		internal static void Register(string name, Action build)
		{
			s_builders[name] = build;
		}

		internal static void Reset()
		{
			s_active = null;
			s_pending = null;
		}
	}
}
