using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the delay buttons. A press (OnClick, wired to the Button) is taken only when no other
/// delay button was pressed within the last second (MenuManager.AllowedToTrigger), shows the press
/// overlays and runs TMinusZero once pressDelay has passed. Without a MenuManager, as in a chapter,
/// every press is taken.
/// </summary>
public abstract class UIButtonPressDelay : MonoBehaviour
{
	[SerializeField] protected float pressDelay = 0.2f;
	/// <summary>
	/// Shown from the press until TMinusZero has run; hidden again then unless
	/// KeepOverlaysDisplayed was called.
	/// </summary>
	[SerializeField] protected GameObject[] overlays;

	private bool counting = false;
	private bool keepOverlays = false;

	public void OnClick()
	{
		// A running countdown swallows further presses of this button.
		if (counting)
		{
			return;
		}

		MenuManager menu = WonderSingleton<MenuManager>.Instance;
		if (menu != null)
		{
			if (!menu.AllowedToTrigger())
			{
				return;
			}
			menu.SetLastDelayButton(gameObject);
		}

		DisableInputForASec inputBlock = GetComponent<DisableInputForASec>();
		if (inputBlock != null)
		{
			inputBlock.DisableForASecond();
		}

		StartCoroutine(PressRoutine());
	}

	private IEnumerator PressRoutine()
	{
		counting = true;
		keepOverlays = false;
		SetOverlays(true);

		yield return new WaitForSeconds(pressDelay);

		counting = false;
		TMinusZero();

		if (!keepOverlays)
		{
			SetOverlays(false);
		}
	}

	/// <summary>
	/// A button hidden during its countdown loses the coroutine; it takes presses again when
	/// shown the next time.
	/// </summary>
	private void OnDisable()
	{
		if (counting)
		{
			counting = false;
			SetOverlays(false);
		}
	}

	/// <summary>
	/// The button's action, run when the press delay has passed.
	/// </summary>
	protected abstract void TMinusZero();

	/// <summary>
	/// Called from TMinusZero when the button leaves the scene: the press overlays stay shown.
	/// </summary>
	protected void KeepOverlaysDisplayed()
	{
		keepOverlays = true;
		SetOverlays(true);
	}

	private void SetOverlays(bool show)
	{
		if (overlays == null)
		{
			return;
		}
		foreach (GameObject overlay in overlays)
		{
			if (overlay != null)
			{
				overlay.SetActive(show);
			}
		}
	}
}
