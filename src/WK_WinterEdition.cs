/*
 * Switches seasonal theme objects on and off through named events on WK_EventManager. Unless
 * ignoreGlobalWarming is set, each instance listens for the enable and disable events between
 * Start and OnDestroy and forwards them to MenuManager. OnTouch_ToggleButton flips the state,
 * broadcasting the matching event and invoking the local delegate.
 */
using UnityEngine;

public class WK_WinterEdition : MonoBehaviour
{
	public static string EVENT_DISABLE_WINTER_EDITION = "EVENT_DISABLE_WINTER_EDITION";
	public static string EVENT_ENABLE_WINTER_EDITION = "EVENT_ENABLE_WINTER_EDITION";

	public delegate void OnValueChange();
	public OnValueChange OnEnableWinter;
	public OnValueChange OnDisableWinter;

	/// <summary>
	/// Starts true, so the first toggle sends the disable event.
	/// </summary>
	bool winterActivated = true;

	[SerializeField] private bool ignoreGlobalWarming;

    # region accessors

    public bool IgnoreGlobalWarming
    {
        get { return ignoreGlobalWarming;  }
    }

    #endregion

    # region MonoBehaviour

    void Start() 
	{
		Debug.Log("WinterEdittion", gameObject);

		// register event (if this feature is used)
		if (ignoreGlobalWarming)
			return;
		
		WK_EventManager.StartListening(EVENT_ENABLE_WINTER_EDITION, OnEnableWinterEdition);
		WK_EventManager.StartListening(EVENT_DISABLE_WINTER_EDITION, OnDisableWinterEdition);
	}
	
	/// <summary>
	/// Uses the same condition as Start, so listeners are removed only if they were added.
	/// </summary>
	void OnDestroy() 
	{		
		// remove registered event (if this feature is used)
		if (ignoreGlobalWarming)
			return;	
		
		WK_EventManager.StopListening(EVENT_ENABLE_WINTER_EDITION, OnEnableWinterEdition);
		WK_EventManager.StopListening(EVENT_DISABLE_WINTER_EDITION, OnDisableWinterEdition);
	}
	
    #endregion

    # region callbacks

	public void OnTouch_ToggleButton()
	{
        // for test only -> normally the inapp puchase store will trigger this event
        if (winterActivated)
        {
            WK_EventManager.TriggerEvent(WK_WinterEdition.EVENT_DISABLE_WINTER_EDITION, null);
            if (OnDisableWinter != null)
                OnDisableWinter();
            
        }
		else
        {
            WK_EventManager.TriggerEvent(WK_WinterEdition.EVENT_ENABLE_WINTER_EDITION, null);
            if (OnEnableWinter != null)
                OnEnableWinter();
        }

        // The flag flips after the event fires, so the next press sends the opposite event.
        winterActivated = !winterActivated;
	}

    #endregion

    # region events

    /// <summary>
    /// The event payload is ignored; only which event fired matters.
    /// </summary>
    private void OnEnableWinterEdition(object _param)
    {
        OnToggleWinterEdition(true);
    }

    private void OnDisableWinterEdition(object _param)
    {
        OnToggleWinterEdition(false);
    }

    private void OnToggleWinterEdition(bool _enable)
    {
        if (_enable)
            WonderSingleton<MenuManager>.Instance.ShowThemeObjects();
        else
            WonderSingleton<MenuManager>.Instance.HideThemeObjectsFull();
    }

    #endregion
}
