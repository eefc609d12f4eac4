/*
 * Hides its GameObject for premium accounts. Start applies AlvitroHelper.IsPremiumAccount at once,
 * then UpdateLock polls it every second and changes visibility only when the value changes.
 */
using UnityEngine;
using AlvitroSDK;

public class ShowOnlyInFreeVersion : MonoBehaviour {
	private bool _isPremium;
	// Use this for initialization
	void Start () {
		_isPremium = AlvitroHelper.IsPremiumAccount;
		if (_isPremium) {
			gameObject.SetActive(false);
		} else {
			gameObject.SetActive(true);
		}
		InvokeRepeating ("UpdateLock", 1.0f, 1f);
	}

	void UpdateLock () {
		bool isPremium = AlvitroHelper.IsPremiumAccount;
		if (isPremium != _isPremium) {
			_isPremium = isPremium;
			if (_isPremium) {
				gameObject.SetActive(false);
			} else {
				gameObject.SetActive(true);
			}
		}
	}
}
