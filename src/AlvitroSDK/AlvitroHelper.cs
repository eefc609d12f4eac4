/*
 * Keeps one persistent SDK listener alive across scenes and exposes login and premium state as
 * static flags. Awake destroys extra copies, registers OnReceiveAlvitroMessage with the SDK and
 * stores the surviving listener in _instance, which Login and Auth need on devices. Each request
 * marks itself in progress and arms a five-second Invoke that clears the mark, and a reply cancels
 * that timer. In the Windows editor both flags become true without any SDK call.
 */
using UnityEngine;

namespace AlvitroSDK {
		/**
		 * 普通账户和vip账户
		 */
		public class AlvitroHelper : MonoBehaviour {
				/// <summary>
				/// Persistent SDK listener. Its GameObject must carry the "alvitro" tag for the
				/// duplicate check to work.
				/// </summary>
				private static AlvitroHelper _instance;

				/// <summary>
				/// The result flags are static and exist apart from any instance, while the
				/// in-progress flags belong to the instance that owns the pending Invoke.
				/// </summary>
				private static bool _isLoggedIn;
				private bool _isLoginInProgress;
				private static bool _isPremiumAccount;
				private bool _isAuthInProgress;

				public void Awake() {
						GameObject[] objects = GameObject.FindGameObjectsWithTag("alvitro");
						// A count above one means another tagged object already exists, and
						// returning here skips DontDestroyOnLoad, the _instance assignment and SDK
						// registration for this copy.
						if (objects.Length > 1) {
								Destroy(gameObject);
								return;
						}
			
						DontDestroyOnLoad(gameObject);
						_instance = this;

						// The callback is passed by method name, so renaming OnReceiveAlvitroMessage
						// breaks delivery.
						Alvitro.Init(this, OnReceiveAlvitroMessage);
				}
	
				private void OnReceiveAlvitroMessage(string message) {
						Debug.Log("receive alvitro message: " + message);
						AlvitroEventCode eventCode = AlvitroEventCode.CreateFromJson(message);
						int code = eventCode.code;
			
						// A pushed change of IAP state updates the premium flag; when the message
						// has no data object, the flag keeps its previous value.
						if (code == AlvitroEventCode.EVENT_CHECK_IAP) {
								AlvitroEvent<AlvitroAuthResult> eventResult = AlvitroEvent<AlvitroAuthResult>.CreateFromJson(message);
								if (eventResult.data != null) {
										_isPremiumAccount = eventResult.data.IsPremium();
								}
						}
				}

		#region Login state
		public static bool IsLogged { get { return _isLoggedIn; } }

		public static void Login() {
			if (_isLoggedIn) {
				return;
			}

			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				if (_instance != null && !_instance._isLoginInProgress) {
					Alvitro.Login(_instance, _instance.OnGetLoginMessage);
					_instance._isLoginInProgress = true;
					// The method is named by a string, so renaming ResetLoginState breaks the
					// timeout.
					_instance.Invoke("ResetLoginState", 5);
				}
			} else if(Application.platform == RuntimePlatform.WindowsEditor) {
				_isLoggedIn = true;
			}
		}

		private void OnGetLoginMessage(string message) {
			Debug.Log("receive alvitro info (login): " + message);
			AlvitroObject<AlvitroUser> result = AlvitroObject<AlvitroUser>.CreateFromJson(message);
			if (result.Success()) {
				_isLoggedIn = true;
			}

			if (_isLoginInProgress) {
				_isLoginInProgress = false;
				CancelInvoke("ResetLoginState");
			}
		}

		private void ResetLoginState() {
			_isLoginInProgress = false;
		}
		#endregion

		#region IAP state
		public static bool IsPremiumAccount { get { return _isPremiumAccount; } }
		
		public static void Auth() {
			if (_isPremiumAccount) {
				return;
			}
			
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				if (_instance != null && !_instance._isAuthInProgress) {
					Alvitro.Auth(0, _instance, _instance.OnGetAuthMessage);
					_instance._isAuthInProgress = true;
					_instance.Invoke("ResetAuthState", 5);
				}
			} else if(Application.platform == RuntimePlatform.WindowsEditor) {
				_isPremiumAccount = true;
			}
		}
		
		private void OnGetAuthMessage(string message) {
			Debug.Log("receive alvitro info (auth): " + message);
			AlvitroAuthResult result = AlvitroAuthResult.CreateFromJson(message);
		
			_isPremiumAccount = result.IsPremium();

			if (_isAuthInProgress) {
				_isAuthInProgress = false;
				CancelInvoke("ResetAuthState");
			}
		}
	
		private void ResetAuthState() {
			_isAuthInProgress = false;
		}
		#endregion
	}
}
