// Small behaviours (in the menu, or set up in a chapter).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Player.Scenes;

public class SmallBehaviourTests : PlayerTest
{
	/// <summary>
	/// Adds the component to a new object made by Scenes.UI with no parent.
	/// </summary>
	static T Add<T>(string name) where T : Component => UI(name, null).AddComponent<T>();

	static MeshRenderer Mesh(string name)
	{
		MeshRenderer r = Add<MeshRenderer>(name);
		// A material with the Standard shader, so that colour and float reads work on it.
		r.material = new Material(Shader.Find("Standard"));
		return r;
	}

	/// <summary>
	/// Rounds only the x scale to two decimals; 1.499 becomes 1.5.
	/// </summary>
	static float Size(Component c) => Mathf.Round(c.transform.localScale.x * 100) / 100;

	static void Key(KeyCode key, int frames = 1)
	{
		// Presses the key and steps once for each frame, so 15 frames means 15 presses.
		for (; frames > 0; frames--)
		{
			EngineHost.KeyDown(key);
			EngineHost.Step();
		}
	}

	[Fact]
	public void MenuButtonsSlideAndPress()
	{
		Start("LevelSelection");
		// Six seconds lets the title finish before the play screen is opened.
		Game.Wait(6f);
		Game.Click("PlayButtonInvisible");
		Game.Wait(2f);
		// On the play screen the SDK entrance has slid out to x -1860.
		Assert.Equal(-1860, GameObject.Find("AlvitroEntrance").transform.localPosition.x, 1);
		Game.Click("BuyFullVersion");
		Game.Wait(0.15f);
		Transform top = GameObject.Find("BuyFullVersion_Top").transform;
		// Within 0.15 s the press moves the top part down more than 3 units and plays StartClick.
		Assert.True(top.localPosition.y < -3);
		Assert.Equal("StartClick", Find<AudioSource>("WK_Sounds_Menu").Played[^1].name);
		// a tap while it moves pushes again and comes back to the same rest
		Game.Click("BuyFullVersion");
		Game.Wait(0.15f);
		Assert.True(top.localPosition.y < -3);
		Game.Wait(0.5f);
		// After the second press, the top returns to exactly the same rest at 0.
		Assert.Equal(0, top.localPosition.y, 3);
	}

	[Fact]
	public void RotateTweenTurnsByItsSpeedFromTheStart()
	{
		Start("Forms_1");
		WK_BasicTweening spin = Add<WK_BasicTweening>("Spin");
		(spin.tweenType, spin.RotationSpeed) = (WK_BasicTweening.TweenType.Rotate, new Vector3(0, 0, 90));
		Game.Wait(1f);
		// At 90 degrees per second for 1 s, the z angle reaches 90.
		Assert.Equal(90, spin.transform.localEulerAngles.z, 0);
	}

	[Fact]
	public void FlashStartsOffAndFlashesItsLightAndMaterialAndPulsesItsChildrenUntilStopped()
	{
		Start("Forms_1");
		Light light = Add<Light>("Light");
		MeshRenderer lamp = Mesh("Lamp");
		WK_BasicTweening flash = Add<WK_BasicTweening>("Flash"), pulse = Add<WK_BasicTweening>("Pulse");
		pulse.tweenType = WK_BasicTweening.TweenType.Pulse;
		pulse.transform.SetParent(flash.transform);
		foreach (var t in new[] { flash, pulse })
		{
			// Both tweens drive the same light and lamp, and neither plays on start.
			Set(t, "targetLights", new List<Light> { light });
			Set(t, "targetMaterials", new List<Renderer> { lamp });
			Set(t, "playOnStart", false);
		}
		Game.Wait(1f);
		// Before StartTweening, the light and the lamp's alpha stay at 0.
		Assert.Equal((0f, 0f), (light.intensity, lamp.material.color.a));
		flash.StartTweening(true);
		Game.Wait(1.1f);
		Assert.InRange(light.intensity, 0.3f, 1.2f);
		// Starting the parent also pulses its child.
		Assert.NotEqual(1, Size(pulse));
		flash.StopTweening(true);
		// One step after stopping is enough for both values to be 0 again and for the child to be
		// back at size 1.
		EngineHost.Step();
		Assert.Equal((0f, 0f, 1f), (light.intensity, lamp.material.color.a, Size(pulse)));
	}

	[Fact]
	public void ShadowSampleRotateTurnsAroundWorldUp()
	{
		Start("Forms_1");
		Transform turner = Add<DynamicShadowProjector.Sample.Rotate>("Turner").transform;
		turner.rotation = Quaternion.Euler(90, 0, 0);
		Game.Wait(1f);
		// From Euler(90, 0, 0), one second ends at Euler(90, 90, 0) within 0.5 degrees: a quarter
		// turn about world up.
		Assert.True(Quaternion.Angle(Quaternion.Euler(90, 90, 0), turner.rotation) < 0.5f);
	}

	[Fact]
	public void WheelArrowKeysSetTheClampedMotionAmount()
	{
		Start("Forms_1");
		MeshRenderer blur = Mesh("Blur");
		var wheel = Add<Rigidbody>("Wheel").gameObject.AddComponent<ExampleWheelController>();
		(wheel.acceleration, wheel.motionVectorRenderer) = (1000, blur);
		Key(KeyCode.UpArrow);
		// With acceleration 1000, one Up press sets the motion amount to 0.2.
		Assert.Equal(0.2f, blur.material.GetFloat("_MotionAmount"), 3);
		Key(KeyCode.DownArrow, 15);
		// Fifteen Down presses stop at -0.25 rather than going further.
		Assert.Equal(-0.25f, blur.material.GetFloat("_MotionAmount"));
	}

	[Fact]
	public void GrowTestGrowsAndWobblesOnSpaceAndResetsOnA()
	{
		Start("Forms_1");
		growTest grow = Add<growTest>("Grow");
		(grow.scaleMult, grow.growDuration, grow.punchSize, grow.duration) = (1.5f, 0.3f, 0.2f, 0.3f);
		Key(KeyCode.Space);
		Game.Wait(0.4f);
		// At 0.4 s, past the 0.3 s grow time, the wobble still keeps the size off 1.5.
		Assert.NotEqual(1.5f, Size(grow));
		Game.Wait(0.4f);
		// By 0.8 s it has settled at 1.5, and A brings it back to 1 within a single step.
		Assert.Equal(1.5f, Size(grow));
		Key(KeyCode.A);
		Assert.Equal(1, Size(grow));
	}

	static Image Part(string name, float scale)
	{
		Image image = Add<Image>(name);
		image.transform.localScale = Vector3.one * scale;
		// Each image records its start values, which the release animation returns to.
		image.gameObject.AddComponent<InitialRectVals>();
		return image;
	}

	[Fact]
	public void PartsResetBlockAndBlur()
	{
		Start("Forms_1");
		MeshRenderer wall = Mesh("Wall");
		wall.gameObject.AddComponent<Wall>();
		Scrollbar bar = Add<Scrollbar>("Bar");
		bar.gameObject.AddComponent<ScrollBarSizeOverride>();
		BlurOptimized effect = Obj("Blur").AddComponent<BlurOptimized>();
		WK_BlurController blur = effect.gameObject.AddComponent<WK_BlurController>();
		PaywallExitButtonAnim exit = null;
		DisableInputForASec block = null;
		Button own = null, other = null;
		EngineHost.Build(() =>
		{
			exit = Obj("Exit").AddComponent<PaywallExitButtonAnim>();
			(exit.backgroundLayer, exit.backgroundLayerRed, exit.xPartLayerOne, exit.xPartLayerTwo) = (Part("Bg", 1), Part("Red", 1), Part("X1", 0.5f), Part("X2", 0.5f));
			(exit.scaleValGrow, exit.scaleValShrink) = (1.2f, 0.8f);
			block = (own = Add<Button>("Block")).gameObject.AddComponent<DisableInputForASec>();
			// The list holds a null entry besides the other button.
			block.otherElementsToDisable = new[] { (other = Add<Button>("Other")).gameObject, null };
		});
		bar.size = 0.6f;
		EngineHost.Step();
		// After one step the wall's texture offset and scale are set, and the bar's size is forced
		// to 0 even though 0.6 was set.
		Assert.Equal((new Vector2(0.5f, 0.91f), new Vector2(1, 0.04f), 0f), (wall.material.mainTextureOffset, wall.material.mainTextureScale, bar.size));

		exit.PressAnim();
		block.DisableForASecond();
		Game.Wait(0.6f);
		// X parts: their own size times the shrink value
		Assert.Equal((1.2f, 0.4f), (Size(exit.backgroundLayerRed), Size(exit.xPartLayerTwo)));
		exit.ReleaseAnim();
		// A second call at 0.6 s restarts the block: the buttons are still off 0.6 s later and on
		// again by 1.1 s.
		block.DisableForASecond();
		EngineHost.Step();
		// Right after release, the red layer overshoots above 1.1 before settling back at its
		// start size.
		Assert.True(Size(exit.backgroundLayerRed) > 1.1f);
		Game.Wait(0.6f);
		Assert.Equal((1f, 0.5f), (Size(exit.backgroundLayerRed), Size(exit.xPartLayerTwo)));
		Assert.False(other.interactable || own.interactable);
		Game.Wait(0.5f);
		Assert.True(other.interactable && own.interactable);

		// an object under a scaled parent resets to its own start size
		Transform scaled = Obj("Scaled").transform;
		// Parent at scale 2, child set to 3; the reset puts the child back to its own start scale
		// of 1.
		scaled.localScale = Vector3.one * 2;
		InitialObjectVals vals = Obj("Child", scaled).AddComponent<InitialObjectVals>();
		vals.transform.localScale = Vector3.one * 3;
		vals.ResetTransforms();
		Assert.Equal(1, Size(vals));

		blur.EnabledBlur();
		blur.DisableBlur();
		// The extra disable leaves the effect off.
		blur.DisableBlur();
		Assert.False(effect.enabled);
		// the extra disable did not count
		blur.EnabledBlur();
		blur.EnabledBlur();
		// Two enables against one disable keep the effect on, so enables and disables are counted.
		blur.DisableBlur();
		Assert.True(effect.enabled);
	}
}
