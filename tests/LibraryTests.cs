// The library parts, through the project's own code on the engine stand-in.
using System;
using System.Collections.Generic;
using Ralrenix;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test drives a library part directly or through a scene loaded with Start.
/// </summary>
public class LibraryTests : PlayerTest
{
	[Fact]
	public void EventManagerCallsEachRegistrationAndStopsOnRequest()
	{
		int calls = 0;
		object seen = null;
		UnityEngine.Events.UnityAction<object> listener = p => { calls++; seen = p; };
		// One listener registered twice runs twice per trigger.
		WK_EventManager.StartListening("OnLibraryTest", listener);
		WK_EventManager.StartListening("OnLibraryTest", listener);
		WK_EventManager.TriggerEvent("OnLibraryTest", "snow");
		Assert.Equal(2, calls);
		Assert.Equal("snow", seen);
		// After StopListening with the listener, the next trigger makes no call even though the
		// listener was registered twice.
		WK_EventManager.StopListening("OnLibraryTest", listener);
		WK_EventManager.TriggerEvent("OnLibraryTest", null);
		Assert.Equal(2, calls);
		WK_EventManager.StartListening("OnLibraryTest", listener);
		// StopListening without a listener clears the event. A trigger with no listeners makes no
		// call.
		WK_EventManager.StopListening("OnLibraryTest");
		WK_EventManager.TriggerEvent("OnLibraryTest", null);
		WK_EventManager.TriggerEvent("OnNobodyListens", null);
		Assert.Equal(2, calls);
	}

	/// <summary>
	/// Records the pool passed to SetOwnPool, so the test can check that each pooled object knows
	/// its owner.
	/// </summary>
	public class Pooled : MonoBehaviour, IPooling<Pooled>
	{
		public Pool<Pooled> Owner;
		public void SetOwnPool(Pool<Pooled> pool) { Owner = pool; }
	}

	[Fact]
	public void PoolHandsOutReturnedObjectsFirstAndRespectsItsCap()
	{
		Pooled template = new GameObject("Bubble").AddComponent<Pooled>();
		// A cap of 2: a third request gives null. An object handed back is deactivated and is
		// handed out before any new one is made.
		var capped = new Pool<Pooled>(template, 2, true);
		Pooled first = capped.PoolObject;
		Pooled second = capped.PoolObject;
		// Clones take the template's name with a counter suffix, starting at 1.
		Assert.Equal("Bubble_1", first.name);
		Assert.Same(capped, first.Owner);
		Assert.True(first.gameObject.activeSelf);
		Assert.Null(capped.PoolObject);
		capped.PoolObject = second;
		Assert.False(second.gameObject.activeSelf);
		Assert.Same(second, capped.PoolObject);

		var open = new Pool<Pooled>(template);
		Pooled made = open.PoolObject;
		Assert.NotSame(template, made);
		Assert.Same(open, made.Owner);
	}

	[Fact]
	public void MaterialFactoryCachesPerShaderAndDestroysOnDispose()
	{
		// One material per shader name, named "PostFX - " plus the shader. An unknown shader
		// throws ArgumentException.
		var factory = new MaterialFactory();
		Material m = factory.Get("Standard");
		Assert.Same(m, factory.Get("Standard"));
		Assert.Equal("PostFX - Standard", m.name);
		Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
		factory.Dispose();
		// The destroy takes effect after a step. A Get after Dispose then makes a new material.
		EngineHost.Step();
		Assert.True(m == null);
		Assert.NotSame(m, factory.Get("Standard"));
	}

	[Fact]
	public void Vector3ExtensionsAverageClampAndCompare()
	{
		// An empty list averages to zero.
		Assert.Equal(Vector3.zero, new List<Vector3>().Average());
		Assert.Equal(new Vector3(2, 1, 0), new List<Vector3> { new Vector3(1, 0, 0), new Vector3(3, 2, 0) }.Average());
		Assert.Equal(new Vector3(1, 0, 0.5f), new Vector3(2, -1, 0.5f).Clamp01());
		Assert.Equal(new Vector3(2, 0.5f, 4), new Vector3(4, 1, 8).Divide(new Vector3(2, 2, 2)));
		// Dot01 maps the dot product from -1..1 to 0..1: perpendicular vectors give 0.5, opposite
		// ones give 0.
		Assert.Equal(0.5f, Vector3Extensions.Dot01(Vector3.up, Vector3.right), 4);
		Assert.Equal(0f, Vector3Extensions.Dot01(Vector3.up, Vector3.down), 4);
		Assert.Equal(25f, new Vector3(3, 4, 0).SqrDistance(Vector3.zero), 4);
	}

	[Fact]
	public void WonderSingletonKeepsTheFirstAndOnlyGameSingletonsSurviveSceneLoads()
	{
		Start("Splash");
		WK_Sounds_Menu first = null, second = null;
		EngineHost.Build(() =>
		{
			first = new GameObject("SoundsA").AddComponent<WK_Sounds_Menu>();
			// Sets the private singletonType field inside Build, before the engine step runs the
			// component.
			Player.Scenes.Set(first, "singletonType", SingletonType.GameSingleton);
		});
		EngineHost.Build(() => second = new GameObject("SoundsB").AddComponent<WK_Sounds_Menu>());
		EngineHost.Step();
		// The second instance is destroyed on the next step. The GameSingleton survives a scene
		// load, while the scene-only singleton is cleared.
		Assert.True(second == null);
		Assert.Same(first, WK_Sounds_Menu.Instance);
		WK_Sounds_Scene sceneOnly = new GameObject("SceneSounds").AddComponent<WK_Sounds_Scene>();
		Assert.Same(sceneOnly, WK_Sounds_Scene.Instance);
		EngineHost.LoadScene("Intro");
		EngineHost.Step();
		Assert.Same(first, WK_Sounds_Menu.Instance);
		Assert.Null(WK_Sounds_Scene.Instance);
	}

	[Fact]
	public void WonderSingletonLazyBuildsFromItsPrefabAndIsNullDuringQuit()
	{
		Start("Splash");
		// A missing Instance is built from the prefab at this resource path. Later reads return
		// the same object and a second copy is destroyed.
		EngineHost.RegisterPrefab("Singletons/WK_WebView", () => new GameObject("WebViewFromPrefab").AddComponent<WK_WebView>().gameObject);
		WK_WebView view = WK_WebView.Instance;
		Assert.StartsWith("WebViewFromPrefab", view.name);
		Assert.Same(view, WK_WebView.Instance);
		WK_WebView copy = new GameObject("Copy").AddComponent<WK_WebView>();
		EngineHost.Step();
		Assert.True(copy == null);
		EngineHost.LoadScene("Intro");
		EngineHost.Step();
		Assert.Same(view, WK_WebView.Instance);
		// During quit Instance returns null rather than building a new object.
		Application.Quit();
		Assert.Null(WK_WebView.Instance);
		// the slot cleared at destroy: still nothing is made during shutdown
		UnityEngine.Object.DestroyImmediate(view.gameObject);
		Assert.Null(WK_WebView.Instance);
	}
}
