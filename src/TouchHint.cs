using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pointing hand that shows how to play: made by MenuManager on a free drag object, it fades in,
/// glides to the play button, taps there and fades out, then frees its slot with
/// MenuManager.ClearHintAtPosition and removes itself.
/// </summary>
public class TouchHint : MonoBehaviour
{
	[SerializeField] float fadeInTime = 0.3f;
	[SerializeField] float moveTime = 1.0f;
	[SerializeField] float tapTime = 0.3f;
	[SerializeField] float fadeOutTime = 0.3f;

	int pos = -1;
	Sequence sequence;



	/// <summary>
	/// Starts the hint from where it stands now (the drag object of slot _pos) to target, the play
	/// button.
	/// </summary>
	public void InitSequence( int _pos, Vector3 target ) {

		pos = _pos;

		KillSequence();

		Image[] images = GetComponentsInChildren<Image>( true );
		foreach( Image img in images ) {
			img.color = new Color( img.color.r, img.color.g, img.color.b, 0f );
		}

		Vector3 scale = transform.localScale;
		float tapAt   = fadeInTime + moveTime;
		float fadeAt  = tapAt + tapTime;

		sequence = DOTween.Sequence();

		foreach( Image img in images ) {
			sequence.Insert( 0f, img.DOFade( 1f, fadeInTime ) );
		}

		sequence.Insert( fadeInTime, transform.DOMove( target, moveTime ).SetEase( Ease.InOutSine ) );

		// The tap: a short press down and back up on the button.
		sequence.Insert( tapAt, transform.DOScale( scale * 0.8f, tapTime * 0.5f ).SetEase( Ease.OutQuad ) );
		sequence.Insert( tapAt + tapTime * 0.5f, transform.DOScale( scale, tapTime * 0.5f ).SetEase( Ease.InQuad ) );

		foreach( Image img in images ) {
			sequence.Insert( fadeAt, img.DOFade( 0f, fadeOutTime ) );
		}

		sequence.InsertCallback( fadeAt + fadeOutTime, Finish );
	}

	/// <summary>
	/// Removes the hint at once. Its slot is left to the caller (MenuManager resets all slots).
	/// </summary>
	public void DestroyMe() {
		KillSequence();
		Destroy( gameObject );
	}

	void Finish() {
		sequence = null;

		if( MenuManager.Instance != null ) {
			MenuManager.Instance.ClearHintAtPosition( gameObject, pos );
		}
		Destroy( gameObject );
	}

	void OnDestroy() {
		KillSequence();
	}

	void KillSequence() {
		if( sequence != null ) {
			sequence.Kill();
			sequence = null;
		}
	}
}
