/*
 * Static facade over the platform SDK bridges. Each call checks Application.platform and forwards
 * to AlvitroAndroid on Android or to BugoiOS on iOS; on any other platform it only logs a message.
 * On Android, Init must run before the other calls, because that backend creates its Java object
 * there. The backends pass on only the callback's method name, never the delegate itself.
 */
using UnityEngine;

namespace AlvitroSDK {
	/**
	 * 调用不会在该类中回调, 请挂载对应脚本至游戏中.
	 */
	public class Alvitro
	{
		/// <summary>
		/// Receives the reply as a string, which AlvitroHelper parses as JSON.
		/// </summary>
		public delegate void Callback(string s);

		public static void Init(MonoBehaviour obj, Callback callbackMethod) {
			if (Application.platform == RuntimePlatform.Android) {
				AlvitroAndroid.Init(obj, callbackMethod);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				BugoiOS.Init(obj, callbackMethod);
			} else {
				Debug.Log("Unsupported platform!");
			}
		}

		public static void Login(MonoBehaviour obj, Callback callbackMethod) {
			if (Application.platform == RuntimePlatform.Android) {
				AlvitroAndroid.Login(obj, callbackMethod);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				BugoiOS.Login(obj, callbackMethod);
			} else {
				Debug.Log("Unsupported platform!");
			}
		}

		/// <summary>
		/// type is forwarded unchanged to the backend; AlvitroHelper always passes 0.
		/// </summary>
		public static void Auth(int type, MonoBehaviour obj, Callback callbackMethod) {
			if (Application.platform == RuntimePlatform.Android) {
				AlvitroAndroid.Auth(type, obj, callbackMethod);
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				BugoiOS.Auth(type, obj, callbackMethod);
			} else {
				Debug.Log("Unsupported platform!");
			}
		}

		/**
		 * 可能没有vip账户, 直接显示家长控制界面, 即宝购应用
		 */
		public static void Show() {
			if (Application.platform == RuntimePlatform.Android) {
				AlvitroAndroid.Show();
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				BugoiOS.Show();
			} else {
				Debug.Log("Unsupported platform!");
			}
		}
		
		/**
		 * 可能没有vip账户, 直接显示市场, 即宝购应用
		 */
		public static void ShowMarket() {
			if (Application.platform == RuntimePlatform.Android) {
				AlvitroAndroid.ShowMarket();
			} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				BugoiOS.ShowMarket();
			} else {
				Debug.Log("Unsupported platform!");
			}
		}
	}
}
