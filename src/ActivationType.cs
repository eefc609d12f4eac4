/// <summary>
/// How a touch effect reacts: toggle on each tap, on while held, a burst when a swipe enters
/// the object, a burst on tap.
/// </summary>
public enum ActivationType
{
	toggle,
	hold,
	burstOnSwipe,
	burstOnTap
}
