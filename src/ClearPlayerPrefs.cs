/*
 * Wipes every saved PlayerPrefs key and then resets achievements through the LevelManager
 * singleton.
 */
using UnityEngine;

public class ClearPlayerPrefs : MonoBehaviour {

	public void DeletePlayerPrefsKeys () {
		PlayerPrefs.DeleteAll ();
		WonderSingletonLazy<LevelManager>.Instance.ResetAchievements ();
		Debug.Log ("All Keys Deleted!");
	}
}
