using DG.Tweening;
using UnityEngine;

/// <summary>
/// A springy scale punch on the object, e.g. when a touch effect bursts on it. Each call starts
/// over from the object's rest size, so quick bursts never let it grow or shrink.
/// </summary>
public class Wobble : MonoBehaviour
{
	public float punchSize = 0.15f;
	public float duration = 0.5f;
	public int vibrato = 10;
	public float elasticity = 1f;

	bool cached;
	Vector3 restScale;
	Tween wobbleTween;

	/// <summary>
	/// Takes the rest size (on the first call), puts the object back to it and punches from there.
	/// </summary>
	public void BaseAnimCalcs() {

		if( !cached ) {
			cached = true;
			restScale = transform.localScale;
		}

		if( wobbleTween != null ) {
			wobbleTween.Kill();
		}

		transform.localScale = restScale;
		wobbleTween = transform.DOPunchScale( Vector3.one * punchSize, duration, vibrato, elasticity );
	}
}
