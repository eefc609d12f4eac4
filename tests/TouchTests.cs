// A chapter's touch effects, through the puzzle cameras.
using UnityEngine;
using Xunit;

public class TouchTests : PlayerTest
{
	/// <summary>
	/// Emission rate of the named effect, read as its on/off state: 12 for the toggle and 15 while
	/// the hold effect is held.
	/// </summary>
	static float Rate(string name) => Find<ParticleSystem>(name + "_Particles").emission.rateOverTime.constant;

	static int Emitted(string name) => Find<ParticleSystem>("TouchEffect_" + name).EmittedCount;

	/// <summary>
	/// Screen point of the named object. The hold effect is projected through the orthographic
	/// puzzle camera and all others through the perspective one.
	/// </summary>
	static Vector3 At(string name) => (name == "TouchEffectHold" ? PuzzleSceneManager.Instance.OrthoCam : PuzzleSceneManager.Instance.PerspectiveCam)
		.WorldToScreenPoint(GameObject.Find(name).transform.position);

	static void Tap(string name) => EngineHost.Tap(At(name).x, At(name).y);

	[Fact]
	public void TouchesDriveEffectsWhenTheyHit()
	{
		Start("Forms_1");
		// no finger on the screen: no touch is found
		OnTap_ParticleEffects effects = Find<OnTap_ParticleEffects>("TouchEffect");
		Assert.Equal((-1, -1), (effects.GetTouchByFingerID(0).fingerId, effects.GetMyTouch().fingerId));
		AudioSource sound = Find<AudioSource>("TouchEffectToggle_Particles");
		sound.loop = true;
		Tap("TouchEffectToggle");
		Assert.Equal((12f, true), (Rate("TouchEffectToggle"), sound.isPlaying));
		Tap("TouchEffectToggle");
		Assert.Equal((0f, false), (Rate("TouchEffectToggle"), sound.isPlaying));

		Vector3 hold = At("TouchEffectHold");
		// One finger over eleven steps: Began, nine Stationary, then Ended. The hold rate stays 15
		// until the Ended step sets it to 0.
		for (int i = 0; i < 11; i++)
		{
			EngineHost.AddTouch(0, i == 0 ? TouchPhase.Began : i < 10 ? TouchPhase.Stationary : TouchPhase.Ended, hold.x, hold.y);
			EngineHost.Step();
			Assert.Equal(i < 10 ? 15f : 0f, Rate("TouchEffectHold"));
		}

		Tap("TouchEffect");
		Transform wobbly = GameObject.Find("TouchEffect").transform;
		// A tap changes the object's scale, which is back to one within a second.
		Assert.NotEqual(Vector3.one, wobbly.localScale);
		Game.Wait(1f);
		Assert.Equal(Vector3.one, wobbly.localScale);
		Vector3 to = At("TouchEffect");
		EngineHost.Drag(to.x - 300, to.y, to.x, to.y);
		// a drag off the object taps (30 more) but is no swipe; the others stay off
		EngineHost.Drag(to.x, to.y, to.x - 300, to.y);
		Assert.Equal((60, 18, 0f), (Emitted("TapBurst"), Emitted("SwipeBurst"), Rate("TouchEffectToggle")));
		GameObject toggle = GameObject.Find("TouchEffectToggle");
		// On layer 0 the toggle is not hit, so this tap leaves it off.
		toggle.layer = 0;
		Tap("TouchEffectToggle");
		toggle.layer = LayerMask.NameToLayer("RaycastPerspective");
		// the ray reaches 100 units
		toggle.transform.position = new Vector3(0, 0, 100);
		Tap("TouchEffectToggle");
		Assert.Equal(0f, Rate("TouchEffectToggle"));
		// At 50 units the toggle is within reach again, so the tap turns it on at rate 12.
		toggle.transform.position = new Vector3(0, 0, 50);
		Tap("TouchEffectToggle");
		Assert.Equal(12f, Rate("TouchEffectToggle"));
	}
}
