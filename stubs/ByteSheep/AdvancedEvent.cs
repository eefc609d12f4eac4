// Stand-in for ByteSheep's AdvancedEvent (an inspector-configurable event): a UnityEvent without arguments.
using System;
using UnityEngine.Events;

namespace ByteSheep.Events
{
	[Serializable]
	public class AdvancedEvent : UnityEvent
	{
	}
}
