// Starts each test on a fresh engine, data folder and SDK account, through the player's own scenes.
using System;
using System.IO;
using com.netease.alvitro.sdk.open;
using Player;
using UnityEngine;

public abstract class PlayerTest : IDisposable
{
	protected GamePlayer Game;
	readonly string dataPath;

	protected PlayerTest()
	{
		dataPath = Path.Combine(Path.GetTempPath(), "player-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		EngineHost.Console = false;
		EngineHost.DataPath = dataPath;
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE_URL", null);
		Environment.SetEnvironmentVariable("UNITY_STUB_INTERNET", "no");
		AlvitroUnityAdapter.ResetForTest();
		PaperPlaneTools.RateBox.Instance.Shown.Clear();
	}

	protected GamePlayer Start(string scene = "Splash", int width = 1920, int height = 1080)
	{
		Game = new GamePlayer(width, height);
		Game.Start(scene);
		return Game;
	}

	protected static T Find<T>(string name) where T : Component
	{
		GameObject g = GameObject.Find(name);
		return g != null ? g.GetComponent<T>() : null;
	}

	public virtual void Dispose()
	{
		if (AlvitroSDK.AlvitroHelper.IsPremiumAccount)
			AlvitroUnityAdapter.SetPaidForTest(false);
		EngineHost.Step();
		EngineHost.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
