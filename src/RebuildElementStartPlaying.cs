using DG.Tweening;
using UnityEngine;

/// <summary>
/// The play button on the menu stage (a rebuild element with a PuzzleElement). It has a title
/// look (on the title screen) and a play look (the target the drag objects are dropped on); the
/// Trans* calls turn it once around its up axis and switch the look halfway. SetSprites gives it
/// the look of the game type dropped on it.
/// </summary>
public class RebuildElementStartPlaying : MonoBehaviour
{
	[SerializeField] SpriteRenderer icon;
	[SerializeField] Sprite titleSprite;
	[SerializeField] Sprite playSprite;
	[SerializeField] PuzzleElementSetup.ElementColor titleColor = PuzzleElementSetup.ElementColor.red;
	[SerializeField] PuzzleElementSetup.ElementColor playColor = PuzzleElementSetup.ElementColor.white;

	/// <summary>
	/// Length of one turn between the looks.
	/// </summary>
	[SerializeField] float transTime = 0.5f;

	Tween pendingSwap;



	public void SetTitleButton() {
		SetSprites( titleSprite, titleColor );
	}

	public void SetPlayButton() {
		SetSprites( playSprite, playColor );
	}

	public void TransToTitleScreen() {
		Turn( true );
	}

	public void TransToPlayScreen() {
		Turn( false );
	}

	/// <summary>
	/// Shows the sprite on the button and colours it.
	/// </summary>
	public void SetSprites( Sprite sprite, PuzzleElementSetup.ElementColor color ) {

		KillPendingSwap();

		if( icon == null ) {
			icon = GetComponentInChildren<SpriteRenderer>( true );
		}

		if( icon != null ) {
			icon.sprite = sprite;
		}

		WonderSingletonLazy<PuzzleElementFactory>.Instance.SetSolidMaterial( gameObject, color );
	}



	void Turn( bool toTitle ) {

		KillPendingSwap();

		// Completing first ends any earlier turn or idle, so the turns never stack.
		transform.DOComplete();
		transform.DOBlendableLocalRotateBy( new Vector3( 0, 360, 0 ), transTime, RotateMode.LocalAxisAdd ).SetEase( Ease.InOutQuad );

		// The look switches when the button shows its edge, halfway through the turn.
		pendingSwap = DOVirtual.DelayedCall( transTime * 0.5f, () => {
			pendingSwap = null;
			if( this == null ) return;
			if( toTitle ) {
				SetTitleButton();
			} else {
				SetPlayButton();
			}
		}, true );
	}

	void KillPendingSwap() {
		if( pendingSwap != null ) {
			pendingSwap.Kill();
			pendingSwap = null;
		}
	}
}
