// Starts each test on a fresh engine, data folder and SDK account, through the player's own scenes.
using System;
using System.IO;
using com.netease.alvitro.sdk.open;
using Player;
using UnityEngine;

public abstract class PlayerTest : IDisposable
{
	/// <summary>
	/// Null until a test calls Start.
	/// </summary>
	protected GamePlayer Game;
	readonly string dataPath;

	protected PlayerTest()
	{
		// A new folder under the temp path for each test, named by a GUID in its "N" format (no
		// hyphens), so no saved data carries over between tests.
		dataPath = Path.Combine(Path.GetTempPath(), "player-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		EngineHost.Console = false;
		EngineHost.DataPath = dataPath;
		// These defaults apply to every test; a derived constructor such as RemoteTests' runs
		// after this one and can override them.
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE_URL", null);
		Environment.SetEnvironmentVariable("UNITY_STUB_INTERNET", "no");
		AlvitroUnityAdapter.ResetForTest();
		// A fresh launch: the scripts' static flags start cleared, as in a new process.
		Static(typeof(StageThemeControl), "instantiated", false);
		Static(typeof(AlvitroSDK.AlvitroHelper), "_isLoggedIn", false);
		Static(typeof(AlvitroSDK.AlvitroHelper), "_isPremiumAccount", false);
		// Only types whose direct base is a WonderSingletonLazy<> instantiation are covered. Each
		// closed generic type has its own static applicationQuitting, so each one is cleared.
		foreach (Type type in typeof(LevelManager).Assembly.GetTypes())
			if (type.BaseType is { IsGenericType: true } lazy && lazy.GetGenericTypeDefinition() == typeof(WonderSingletonLazy<>))
				Static(lazy, "applicationQuitting", false);
		PaperPlaneTools.RateBox.Instance.Shown.Clear();
	}

	protected GamePlayer Start(string scene = "Splash", int width = 1920, int height = 1080)
	{
		Game = new GamePlayer(width, height);
		Game.Start(scene);
		return Game;
	}

	/// <summary>
	/// Throws NullReferenceException if the type has no private static field of that name.
	/// </summary>
	static void Static(Type type, string field, object value)
	{
		type.GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, value);
	}

	protected static T Find<T>(string name) where T : Component
	{
		GameObject g = GameObject.Find(name);
		// Returns null both when no active object has that name and when it lacks the component.
		return g != null ? g.GetComponent<T>() : null;
	}

	public virtual void Dispose()
	{
		// The engine is reset before the folder is deleted. An IOException from a still-open file
		// is ignored; other exceptions still fail the test.
		EngineHost.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
