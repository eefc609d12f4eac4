using UnityEngine;
using UnityEngine.Events;		// -> provides classes (custom events + actions)
using System.Collections.Generic; // -> provides dictionaries + lists

// remarks:
// -> intended for global and simplified event handling (works over all scenes)
// -> usage:
// -> a UnityAction is the function that is called from the UnityEvent => name it pls same as the event name => starts with "On" convention
// -> hint: UnityAction<string> can then set a string as parameter in the triggering event

// options:
// we can create any number of Unity events as required and if you are using some parameter type that is not in-built, you can derive from the UnityEvent class to create you own.

public class WK_ObjectEvent : UnityEvent<object>
{
}

/// <summary>
/// Events live in a static dictionary, so listeners stay registered across scene loads until
/// removed; a listener on a destroyed object must call StopListening.
/// </summary>
public static class WK_EventManager
{
	// dictionary with events (setup via startlistening)
	private static readonly Dictionary<string, WK_ObjectEvent> objectEventDictionary = new Dictionary<string, WK_ObjectEvent>();

	// register for being informed about events
	public static void StartListening(string eventName, UnityAction<object> listener)
	{
		WK_ObjectEvent thisEvent = null;

		// Adding the same listener twice registers it twice, and it is then invoked twice per
		// trigger.
		if (objectEventDictionary.TryGetValue(eventName, out thisEvent))
		{
			//Add listener that was passed as parameter to existing UnityEvent
			thisEvent.AddListener(listener);
		}
		else
		{
			//Create a new event, Add listener to it.
			//Add the event to our dictionary with eventName as key.
			thisEvent = new WK_ObjectEvent();
			thisEvent.AddListener(listener);
			objectEventDictionary.Add(eventName, thisEvent);
		}
	}

	// unregister for being informed about events
	public static void StopListening(string eventName, UnityAction<object> listener)
	{
		//No need to destroy any event. Just make sure it’s removed from the Dictionary.
		WK_ObjectEvent thisEvent = null;

		if(objectEventDictionary.TryGetValue(eventName, out thisEvent))
		{
			//Here System make sure that the event exists then we proceed to removing the listener.
			thisEvent.RemoveListener(listener);
		}
	}

	/// <summary>
	/// Drops every listener for that name but keeps the empty event entry.
	/// </summary>
	public static void StopListening(string eventName)
	{
		//No need to destroy any event. Just make sure it’s removed from the Dictionary.
		WK_ObjectEvent thisEvent = null;
		
		if(objectEventDictionary.TryGetValue(eventName, out thisEvent))
		{
			//Here System make sure that the event exists then we proceed to removing the listener.
			thisEvent.RemoveAllListeners();
		}
	}
	
	/// <summary>
	/// Triggering a name with no listeners does nothing; listeners run synchronously in the order
	/// added.
	/// </summary>
	public static void TriggerEvent(string eventName, object param)
	{
		WK_ObjectEvent thisEvent = null;

		if(objectEventDictionary.TryGetValue(eventName, out thisEvent))
		{
			thisEvent.Invoke(param); //Invoke all functions assigned to thisEvent.
		}
	}

}
