/*
 * Turns off clicks on this object's Image and Button, and on those of each listed object, for
 * `time` seconds, then turns them back on. DisableForASecond does the blocking and starts the
 * Countdown coroutine, whose wait ends in EnableAgain. Awake also calls EnableAgain, so everything
 * starts clickable, even an Image authored with raycastTarget off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DisableInputForASec : MonoBehaviour
{
	public GameObject[] otherElementsToDisable;

	public float time = 1.0f; 

	Coroutine countdown;

	void Awake()
	{
		EnableAgain();
	}

	public void DisableForASecond()
	{
		// StartCoroutine fails on an object that is inactive in the hierarchy, so such an object
		// leaves everything untouched.
		if (!this.gameObject.activeInHierarchy)
			return;

		if (GetComponent<Image>())
		{
			GetComponent<Image>().raycastTarget = false;
		}

		if (GetComponent<Button>())
		{
			GetComponent<Button>().interactable = false;
		}

		foreach (GameObject obj in otherElementsToDisable)
		{
			if (
				obj != null &&
				obj.GetComponent<Image>())
			{
				obj.GetComponent<Image>().raycastTarget = false;
			}


			if (
				obj != null &&
				obj.GetComponent<Button>())
			{
				obj.GetComponent<Button>().interactable = false;
			}
		}

		// Calls restart the wait rather than stack: with time 1, calls at 0 s and 0.6 s re-enable
		// at 1.6 s. Deactivating the object stops the coroutine, which leaves everything disabled
		// until the next call.
		StartCountdown();
	}

	void StartCountdown()
	{
		if (countdown != null)
		{
			StopCoroutine(countdown);
		}
		
		countdown = StartCoroutine(Countdown());
	}

	void StopCountdown()
	{
		if (countdown != null)
		{
			StopCoroutine(countdown);
		}
	}

	public void EnableAgain()
	{
		if (GetComponent<Image>())
		{
			GetComponent<Image>().raycastTarget = true;
		}

		if (GetComponent<Button>())
		{
			GetComponent<Button>().interactable = true;
		}

		foreach (GameObject obj in otherElementsToDisable)
		{
			if (obj != null &&
				obj.GetComponent<Image>())
			{
				obj.GetComponent<Image>().raycastTarget = true;
			}
			if (obj != null &&
				obj.GetComponent<Button>())
			{
				obj.GetComponent<Button>().interactable = true;
			}
		}
	}

	IEnumerator Countdown()
	{
		yield return new WaitForSeconds(time);

		EnableAgain();
	}
}
