// Stand-in for the Alvitro SDK's Java adapter com.netease.alvitro.sdk.open.AlvitroUnityAdapter (billing and sign-in,
// reached through AndroidJavaObject.CallStatic). It answers like UnitySendMessage: GameObject.Find(name)?.SendMessage
// (method, json) in the engine's next tween/frame tick (DOVirtual.DelayedCall 0, unscaled). The account is always
// unpaid; only a test's own SetPaidForTest call changes that, and it also sends the EVENT_CHECK_IAP (100) event to
// the callback given to registerCallback. Calls are recorded in Calls.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace com.netease.alvitro.sdk.open
{
	public class AlvitroUnityAdapter
	{
		/// <summary>The event code for "the IAP state changed" (AlvitroEventCode.EVENT_CHECK_IAP in src).</summary>
		public const int EVENT_CHECK_IAP = 100;
		/// <summary>auth's result for an account that has bought nothing (0 means bought).</summary>
		public const int RESULT_NOT_PURCHASED = 1;

		static readonly List<string> calls = new List<string>();
		static bool paid;

		/// <summary>Names of the methods called, in order ("registerCallback", "login", "auth", "show", "showMarket").</summary>
		public static IReadOnlyList<string> Calls
		{
			get { return calls; }
		}

		/// <summary>Object and method given to registerCallback (null until then).</summary>
		public static string CallbackObject { get; private set; }
		public static string CallbackMethod { get; private set; }
		/// <summary>The SDK screen last opened by show ("parental") or showMarket ("market"); null when none was.</summary>
		public static string LastScreen { get; private set; }

		public static void registerCallback(string objectName, string methodName)
		{
			calls.Add("registerCallback");
			CallbackObject = objectName;
			CallbackMethod = methodName;
		}

		/// <summary>Signs in the device's account and answers AlvitroObject&lt;AlvitroUser&gt; JSON (errCode 0).</summary>
		public static void login(string objectName, string methodName)
		{
			calls.Add("login");
			Send(objectName, methodName, "{\"errCode\":0,\"errMsg\":\"\",\"content\":{\"id\":1,\"gender\":0,\"type\":0,\"name\":\"device account\"}}");
		}

		/// <summary>Checks the purchase and answers AlvitroAuthResult JSON: {"result":0} when bought, else {"result":1}.</summary>
		public static void auth(int type, string objectName, string methodName)
		{
			calls.Add("auth");
			Send(objectName, methodName, AuthResultJson());
		}

		/// <summary>Opens the SDK's parental-control screen (nothing is bought there in this stand-in).</summary>
		public static void show()
		{
			calls.Add("show");
			LastScreen = "parental";
			Debug.Log("Alvitro SDK shows its parental screen");
		}

		/// <summary>Opens the SDK's market screen (nothing is bought there in this stand-in).</summary>
		public static void showMarket()
		{
			calls.Add("showMarket");
			LastScreen = "market";
			Debug.Log("Alvitro SDK shows its market screen");
		}

		/// <summary>
		/// Tests only: sets whether the account has bought the app and sends {"code":100,"data":{"result":0|1}} to the
		/// registered callback (delivered on the next frame, like every reply).
		/// </summary>
		public static void SetPaidForTest(bool isPaid)
		{
			paid = isPaid;
			if (CallbackObject != null && CallbackMethod != null)
			{
				Send(CallbackObject, CallbackMethod, "{\"code\":" + EVENT_CHECK_IAP + ",\"data\":" + AuthResultJson() + "}");
			}
		}

		/// <summary>Tests only: back to a fresh install (unpaid, no callback, empty call log).</summary>
		public static void ResetForTest()
		{
			paid = false;
			CallbackObject = null;
			CallbackMethod = null;
			LastScreen = null;
			calls.Clear();
		}

		static string AuthResultJson()
		{
			return "{\"result\":" + (paid ? 0 : RESULT_NOT_PURCHASED) + "}";
		}

		static void Send(string objectName, string methodName, string message)
		{
			DOVirtual.DelayedCall(0f, () =>
			{
				GameObject target = GameObject.Find(objectName);
				if (target != null)
				{
					target.SendMessage(methodName, message);
				}
				else
				{
					Debug.Log("Alvitro SDK: no object named " + objectName + " to receive " + methodName);
				}
			}, true);
		}
	}
}
