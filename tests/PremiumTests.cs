// Premium through the SDK stand-in (login, paywall auth, the IAP event, the SDK's screens, level locks).
using System.Linq;
using System.Reflection;
using AlvitroSDK;
using com.netease.alvitro.sdk.open;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PremiumTests : PlayerTest
{
	/// <summary>A level button as a scene would hold one: its lock a child, its Button wired to OnClick.</summary>
	static GameObject LevelButton(string name, bool fullVersionOnly)
	{
		GameObject g = Scenes.Obj(name);
		LevelSelectionButton level = g.AddComponent<LevelSelectionButton>();
		Scenes.Set(level, "fullVersionOnly", fullVersionOnly);
		// The lock is a child named after the button with a "_Lock" suffix, which is what
		// Active("Level_Lock") looks for.
		Scenes.Set(level, "iapLockGameobject", Scenes.Obj(name + "_Lock", g.transform));
		g.AddComponent<Button>().onClick.AddListener(level.OnClick);
		return g;
	}

	static bool Active(string name) => GameObject.Find(name) != null;
	/// <summary>
	/// The name of the last clip played on the menu's sound source. Last() throws if nothing was
	/// played yet.
	/// </summary>
	static string LastMenuSound() => Find<AudioSource>("WK_Sounds_Menu").Played.Last().name;
	/// <summary>
	/// Counts the "auth" entries in the SDK call log.
	/// </summary>
	static int Auths() => AlvitroUnityAdapter.Calls.Count(c => c == "auth");

	[Fact]
	public void PaywallAsksTheSdkAndOnlyAPaidAccountLiftsTheLocks()
	{
		Start("LevelSelection");
		Game.Wait(0.5f);
		// Within half a second of launch the SDK got exactly these two calls, in this order, and
		// reports a login.
		Assert.Equal(new[] { "registerCallback", "login" }, AlvitroUnityAdapter.Calls);
		Assert.True(AlvitroHelper.IsLogged);

		Game.Click("PlayButtonInvisible");
		Game.Wait(2f);
		// The level button and the free-only object are built after the play screen is up, so they
		// exist when the paid state changes.
		LevelButton("Level", true);
		Scenes.Obj("FreeOnly").AddComponent<ShowOnlyInFreeVersion>();
		Assert.True(Game.Click("BuyFullVersion"));
		Game.Wait(1.5f);
		// Buying only asks the SDK for auth; a free account keeps the buy button, the lock and the
		// free-only object.
		Assert.Equal("auth", AlvitroUnityAdapter.Calls.Last());
		Assert.False(AlvitroHelper.IsPremiumAccount);
		Assert.True(Active("BuyFullVersion") && Active("Level_Lock") && Active("FreeOnly"));

		Game.Click("ToParentGate");
		Game.Wait(2.5f);
		Assert.True(Active("ChapterButton_Forms_2/PayLogo"));
		// The account becomes paid on the SDK side; 1.05 s is the time the test allows for the
		// game to pick this up.
		AlvitroUnityAdapter.SetPaidForTest(true);
		Game.Wait(1.05f);
		Assert.True(AlvitroHelper.IsPremiumAccount);
		Assert.False(Active("ChapterButton_Forms_2/PayLogo"));
		// Once paid, the pay logo on the chapter tile, the level lock and the free-only object all
		// hide.
		Assert.False(Active("Level_Lock") || Active("FreeOnly"));

		Game.Click("BackToPlay");
		Game.Wait(2f);
		Assert.True(Active("ToParentGate"));
		// Back on the play screen, the buy button is gone and the parents button stays.
		Assert.False(Active("BuyFullVersion"));
	}

	[Fact]
	public void PremiumFollowsOnlyTheIapEventAndAuthRepliesOnThePlayScreen()
	{
		Start("LevelSelection");
		Game.Click("PlayButtonInvisible");
		Game.Wait(2f);
		LevelButton("Level", true);
		LevelButton("FreeLevel", false);
		Scenes.Obj("FreeOnly").AddComponent<ShowOnlyInFreeVersion>();
		Game.Wait(0.1f);

		// a locked level plays its click and asks the SDK; a free one (no lock) only plays its click
		Assert.True(Game.Click("Level"));
		// Each click plays LevelClick. Only the locked level adds an auth call; the free one
		// leaves the count at 1.
		Assert.Equal("LevelClick", LastMenuSound());
		Assert.Equal(1, Auths());
		Game.Wait(0.1f);
		Assert.True(Game.Click("FreeLevel"));
		Assert.Equal("LevelClick", LastMenuSound());
		Assert.Equal(1, Auths());

		GameObject sdk = GameObject.Find("AlvitroSDK");
		// A raw SDK message with result 0 arriving here leaves the account free.
		sdk.SendMessage("OnReceiveAlvitroMessage", "{\"code\":5,\"data\":{\"result\":0}}");
		Assert.False(AlvitroHelper.IsPremiumAccount);

		AlvitroUnityAdapter.SetPaidForTest(true);
		Game.Wait(1.05f);
		Game.Click("Level");
		// A level clicked while paid does not ask the SDK again, so the auth count stays at 1.
		Assert.Equal(1, Auths());

		// any auth result but 0 takes premium away again
		sdk.SendMessage("OnGetAuthMessage", "{\"result\":2}");
		Assert.False(AlvitroHelper.IsPremiumAccount);
		// After free is set again, the buy button, the level lock and the free-only object show
		// again within the same wait.
		Game.Wait(1.05f);
		Assert.True(Active("BuyFullVersion") && Active("Level_Lock") && Active("FreeOnly"));
	}

	[Fact]
	public void SdkEntranceButtonsOpenTheSdkScreensOnlyAfterInit()
	{
		// The static _javaObject is cleared before the scene starts.
		typeof(AlvitroAndroid).GetField("_javaObject", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		Start("Intro");
		Scenes.Obj("SdkDoor").AddComponent<EnterAlvitroSDK>();
		Scenes.Obj("MarketDoor").AddComponent<EnterAlvitroMarket>();
		Game.Wait(0.1f);
		Assert.True(Game.Click("SdkDoor") && Game.Click("MarketDoor"));
		// Both doors take the click in the first tenth of a second, yet no SDK call is made.
		Assert.Empty(AlvitroUnityAdapter.Calls);

		// After 3 s the scene's own SDK entrance opens the parental screen.
		Game.Wait(3f);
		Assert.True(Game.Click("AlvitroEntrance"));
		Assert.Equal("parental", AlvitroUnityAdapter.LastScreen);
		// A new market door is added after the wait, and this time its click opens the market
		// screen.
		Scenes.Obj("MarketDoor").AddComponent<EnterAlvitroMarket>();
		Game.Wait(0.1f);
		Assert.True(Game.Click("MarketDoor"));
		Assert.Equal("market", AlvitroUnityAdapter.LastScreen);
	}
}
