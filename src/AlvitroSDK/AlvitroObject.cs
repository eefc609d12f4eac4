/*
 * Plain serializable shapes for the SDK's JSON replies, each read with JsonUtility.
 * AlvitroEventCode reads only the code of a pushed event so the caller can choose which typed
 * AlvitroEvent to parse. AlvitroObject wraps a login reply with an error code, and
 * AlvitroAuthResult carries the auth result.
 */
namespace AlvitroSDK {
	/**
	 * login
	 */
	[System.SerializableAttribute]
	public class AlvitroUser
	{
		public int id = 0;
		public int gender = 0;
		public int type = 0;
		public string name = null;
	}

	/**
	 * doIAP
	 */
	[System.SerializableAttribute]
	public class AlvitroAuthResult
	{
		public int result = -1;

		public static AlvitroAuthResult CreateFromJson(string jsonStr) {
			return UnityEngine.JsonUtility.FromJson<AlvitroAuthResult>(jsonStr);
		}

		/// <summary>
		/// Only result 0 counts as premium, so a reply of {"result":1} gives false.
		/// </summary>
		public bool IsPremium() {
			return result == 0;
		}
	}

	[System.SerializableAttribute]
	public class AlvitroObject<T> {
		public const int NO_ERR = 0;
		
		public const int ERR_LOGIN_FAILED = 1001;
		public const int ERR_LOGIN_CANCELED = 1002;
		
		public const int ERR_EXCEPTION = 10000;
		public const int ERR_UNKNOWN = 10001;
		
		public int errCode = -1;
		public string errMsg = null;
		public T content = default(T);

		public static AlvitroObject<T> CreateFromJson(string jsonStr) {
			return UnityEngine.JsonUtility.FromJson<AlvitroObject<T>>(jsonStr);
		}

		/// <summary>
		/// Any nonzero errCode, such as ERR_LOGIN_CANCELED (1002), makes Success return false.
		/// </summary>
		public bool Success() {
			return errCode == NO_ERR;
		}
	}

	[System.SerializableAttribute]
	public class AlvitroEvent<T> {
		public T data = default (T);
		
		public static AlvitroEvent<T> CreateFromJson(string jsonStr) {
			return UnityEngine.JsonUtility.FromJson<AlvitroEvent<T>>(jsonStr);
		}
	}

	/**
	 * 数字对应的事件类型
	 */
	[System.SerializableAttribute]
	public class AlvitroEventCode {
		/// <summary>
		/// AlvitroHelper acts only on this code and parses its data as AlvitroAuthResult.
		/// </summary>
		public const int EVENT_CHECK_IAP = 100;		//IAP产品状态发生变化

		public int code = 0;
		
		public static AlvitroEventCode CreateFromJson(string jsonStr) {
			return UnityEngine.JsonUtility.FromJson<AlvitroEventCode>(jsonStr);
		}
	}
}
