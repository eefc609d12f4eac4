/*
 * Makes this GameObject a button that opens the SDK market through Alvitro.ShowMarket, adding a
 * Button component if none exists.
 */
using UnityEngine;
using AlvitroSDK;
using UnityEngine.UI;

public class EnterAlvitroMarket : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Button button = GetComponent<Button> ();
		if (button == null) {
			button = gameObject.AddComponent <Button>();
		}
		button.onClick.AddListener (() => {
			Alvitro.ShowMarket();
		});
	}

}
