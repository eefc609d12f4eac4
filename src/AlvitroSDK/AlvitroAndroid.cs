/*
 * Bridges to an Android Java class through one AndroidJavaObject that Init creates and caches in a
 * static field. Every request invokes a static Java method by name and passes only plain values:
 * the GameObject name and the callback's method name, not the delegate. Before Init has run, or
 * when the object or callback is null, every call does nothing and reports no error.
 */
using UnityEngine;

namespace AlvitroSDK {
	public class AlvitroAndroid
	{
		static AndroidJavaObject _javaObject;

		public static void Init(MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			if (_javaObject == null){
				_javaObject = new AndroidJavaObject("com.netease.alvitro.sdk.open.AlvitroUnityAdapter");
			}

			Call("registerCallback", obj, callbackMethod);
		}

		public static void Login(MonoBehaviour obj, Alvitro.Callback callbackMethod) {

			Call("login", obj, callbackMethod);
		}

		public static void Auth(int type, MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			Call("auth", type, obj, callbackMethod);
		}

		/**
		 * 可能没有vip账户, 直接显示家长控制界面, 即宝购应用
		 */
		public static void Show() {
			Call("show");
		}

		/**
		 * 可能没有vip账户, 直接显示市场, 即宝购应用
		 */
		public static void ShowMarket() {
			Call("showMarket");
		}

		static void Call(string methodName) {
			if (_javaObject != null) {
				// CallStatic runs a static Java method even though it is called through an
				// instance.
				_javaObject.CallStatic(methodName);
			}
		}

		static void Call(string methodName, MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			if (_javaObject != null && obj != null && callbackMethod != null) {
				GameObject o = obj.gameObject;	//If you don't use GameObject, the Android API won't find csharp methods
				if (o != null) {
					_javaObject.CallStatic(methodName, o.name, callbackMethod.Method.Name);
				}
			}
		}

		static void Call(string methodName, int intValue, MonoBehaviour obj, Alvitro.Callback callbackMethod) {
			if (_javaObject != null && obj != null && callbackMethod != null) {
				GameObject o = obj.gameObject;
				if (o != null) {
					_javaObject.CallStatic(methodName, intValue, o.name, callbackMethod.Method.Name);
				}
			}
		}
	}
}
