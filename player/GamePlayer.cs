// Runs the scripts as the engine would: registers the scenes and prefabs, loads the first scene, steps frames
// at a fixed delta and turns commands into time, taps, clicks and keys.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public class GamePlayer
	{
		public const float FrameTime = 1f / 60f;

		public GamePlayer(int width, int height)
		{
			EngineHost.Reset();
			string resources = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
			if (System.IO.Directory.Exists(resources))
				EngineHost.ResourcesRoot = resources;
			EngineHost.SetScreen(width, height);
			Scenes.RegisterAll();
		}

		/// <summary>Loads the first scene, as the engine does at launch.</summary>
		public void Start(string firstScene = "Splash")
		{
			EngineHost.LoadScene(firstScene);
			EngineHost.Step(FrameTime);
		}

		public void Wait(float seconds)
		{
			EngineHost.RunSeconds(seconds, FrameTime);
		}

		/// <summary>A tap on the UI button of the active object with that name; false when none can take it.</summary>
		public bool Click(string objectName)
		{
			GameObject target = GameObject.Find(objectName);
			Button button = target != null ? target.GetComponent<Button>() : null;
			if (button == null || !button.enabled || !button.IsInteractable())
				return false;
			// The tap reaches the button only through a graphic that takes raycasts.
			Graphic graphic = target.GetComponent<Graphic>();
			if (graphic != null && (!graphic.enabled || !graphic.raycastTarget))
				return false;
			foreach (CanvasGroup group in target.GetComponentsInParent<CanvasGroup>())
				if (!group.blocksRaycasts)
					return false;
			button.onClick.Invoke();
			EngineHost.Step(FrameTime);
			return true;
		}

		public string Run(string line)
		{
			string[] parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0 || parts[0].StartsWith("#"))
				return null;
			switch (parts[0])
			{
				case "wait":
					Wait(Num(parts[1]));
					return null;
				case "click":
					string name = line.Trim().Substring(5).Trim();
					return Click(name) ? null : "cannot click " + name;
				case "tap":
					EngineHost.Tap(Num(parts[1]), Num(parts[2]));
					return null;
				case "drag":
					EngineHost.Drag(Num(parts[1]), Num(parts[2]), Num(parts[3]), Num(parts[4]));
					return null;
				case "key":
					KeyCode key;
					if (!Enum.TryParse(parts[1], true, out key))
						return "unknown key " + parts[1];
					EngineHost.KeyDown(key);
					EngineHost.Step(FrameTime);
					return null;
				case "show":
					return EngineHost.Dump();
				case "quit":
					Application.Quit();
					return null;
				default:
					return "unknown command " + parts[0];
			}
		}

		static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);
	}
}
