/*
 * Sends every iOS request through one native function, naming the request with an event string
 * such as "Login" or "ShowMarket". Init, Login and Auth pass the caller's GameObject name and
 * callback method name, and they skip the call when either the object or the callback is null.
 * Show and ShowMarket pass null for the parameter and for both callback names.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace AlvitroSDK {
	public class BugoiOS : MonoBehaviour {
		/// <summary>
		/// "__Internal" binds to a function compiled into the iOS player itself rather than to a
		/// separate library.
		/// </summary>
		[DllImport("__Internal")]
		private static extern void BooguSDKUnityDispatchEvent(string eventName, string param, string callbackObjName, string callbackMethodName);

		/**
		 * 请确保你当前场景下有编写回调方法的脚本文件挂载到物体上, 尽管你不会在此处使用你的那些接口.
		 * 因为SDK内部会使用与之相同的设置, 并且这个脚本会被单例化(防止销毁).
		 * 
		 * 需要mono是因为调用方法需要obj.gameObject, 你不可能传递静态参数.
		 */
		public static void Init(MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			if (obj != null && callbackMethod != null) {
				GameObject o = obj.gameObject;
				if (o != null) {
					BooguSDKUnityDispatchEvent("Init", null, o.name, callbackMethod.Method.Name);
				}
			}
		}

		public static void Login(MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			if (obj != null && callbackMethod != null) {
				GameObject o = obj.gameObject;
				if (o != null) {
					BooguSDKUnityDispatchEvent("Login", null, o.name, callbackMethod.Method.Name);
				}
			}
		}

		public static void Auth(int type, MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			if (obj != null && callbackMethod != null) {
				GameObject o = obj.gameObject;
				if (o != null) {
					BooguSDKUnityDispatchEvent("Auth", type.ToString(), o.name, callbackMethod.Method.Name);
				}
			}
		}

		/**
		 * 可能没有vip账户, 直接显示宝购应用
		 */
		public static void Show() {
			BooguSDKUnityDispatchEvent("ShowParentControl", null, null, null);
		}

		/**
		 * 可能没有vip账户, 直接显示市场, 即宝购应用
		 */
		public static void ShowMarket() {
			BooguSDKUnityDispatchEvent("ShowMarket", null, null, null);
		}
	}
}
