/*
 * Makes this GameObject a button that calls Alvitro.Show, adding a Button component when one is
 * missing.
 */
using UnityEngine;
using AlvitroSDK;
using UnityEngine.UI;

public class EnterAlvitroSDK : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Button button = GetComponent<Button> ();
		if (button == null) {
			button = gameObject.AddComponent <Button>();
		}
		button.onClick.AddListener (() => {
			Alvitro.Show();
		});
	}
}
