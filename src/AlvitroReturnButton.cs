/*
 * Makes an exit button that needs two clicks. The first click plays a DOTween pulse that scales up
 * over 0.4 s, holds 1.0 s and scales back over 1.6 s. A second click within those 3 seconds asks
 * PuzzleSceneManager to exit the chapter, which happens only once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AlvitroReturnButton : MonoBehaviour {
	private bool _isInAnim;
	private bool _isExit;
	private Sequence _sequence;

	// Use this for initialization
	void Start () {
		_isInAnim = false;
		_isExit = false;
		Button button = GetComponent<Button> ();
		button.onClick.AddListener (() => {
			if (_isExit) {
				return;
			}
			if (_isInAnim) {
				_isExit = true;
				WonderSingleton<PuzzleSceneManager>.Instance.ExitChapter();
			} else {
				PlayOpenAnimation();
			}
		});
	}
	
	private void PlayOpenAnimation() {
		_isInAnim = true;
		_sequence = DOTween.Sequence ()
			.Append(gameObject.transform.DOScale(1.3f, 0.4f))
			.AppendInterval(1.0f)
			.Append(gameObject.transform.DOScale(1.0f, 1.6f))
			.AppendCallback(() => {
				_isInAnim = false;
				_sequence = null;
			});
		_sequence.Play ();
	}
}
