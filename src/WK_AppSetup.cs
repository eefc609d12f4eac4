/*
 * On awake, loads the language tables and starts the child protection setup as a coroutine on the
 * helper object, so the coroutine does not depend on this object staying active.
 */
using UnityEngine;

public class WK_AppSetup : MonoBehaviour {

	void Awake() {
		TextLocalization.LoadLanguage(WonderSingletonLazy<WK_Helper>.Instance.GetLanguage());
		WonderSingletonLazy<WK_Helper>.Instance.DisableIOSMuteButton();
		WonderSingletonLazy<WK_Helper>.Instance.StartCoroutine(ChildProtectionSettings.Init());
	}
}
