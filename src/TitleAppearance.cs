using DG.Tweening;
using UnityEngine;

/// <summary>
/// The title lettering: the letters pop in one after another and shrink away again; the title
/// itself swells in and out with them, so it is tweening for the whole show or hide.
/// </summary>
public class TitleAppearance : MonoBehaviour
{
	[SerializeField] float letterAppearTime = 0.5f;
	[SerializeField] float letterAppearInterval = 0.08f;
	[SerializeField] float letterDisappearTime = 0.25f;
	[SerializeField] float letterDisappearInterval = 0.03f;

	const float TITLE_SMALL = 0.85f;

	/// <summary>
	/// The direct children, in reading order.
	/// </summary>
	GameObject[] letters;
	Vector3 titleScale;
	Vector3[] letterScales;



	/// <summary>
	/// A copy of the letters, so a caller may reorder it freely.
	/// </summary>
	public GameObject[] Letters() {
		CacheLetters();
		return (GameObject[])letters.Clone();
	}

	public void StartAppear( float delay ) {

		CacheLetters();
		gameObject.SetActive( true );

		float total = letterAppearTime + Mathf.Max( 0, letters.Length - 1 ) * letterAppearInterval;

		transform.DOKill();
		transform.localScale = titleScale * TITLE_SMALL;
		transform.DOScale( titleScale, total ).SetDelay( delay ).SetEase( Ease.OutBack );

		for( int i = 0; i < letters.Length; i++ ) {

			GameObject letter = letters[ i ];
			letter.SetActive( true );
			letter.transform.DOKill();
			letter.transform.localScale = Vector3.zero;
			letter.transform.DOScale( letterScales[ i ], letterAppearTime ).SetDelay( delay + i * letterAppearInterval ).SetEase( Ease.OutBack );
		}
	}

	/// <summary>
	/// The letters shrink away one after another and are switched off when all are gone.
	/// </summary>
	public void StartDisAppear( float delay ) {

		CacheLetters();

		float total = letterDisappearTime + Mathf.Max( 0, letters.Length - 1 ) * letterDisappearInterval;

		for( int i = 0; i < letters.Length; i++ ) {
			letters[ i ].transform.DOKill();
			letters[ i ].transform.DOScale( Vector3.zero, letterDisappearTime ).SetDelay( delay + i * letterDisappearInterval ).SetEase( Ease.InBack );
		}

		transform.DOKill();
		transform.DOScale( titleScale * TITLE_SMALL, total ).SetDelay( delay ).SetEase( Ease.InQuad ).OnComplete( () => {
			transform.localScale = titleScale;
			foreach( GameObject letter in letters ) {
				letter.SetActive( false );
			}
		});
	}



	/// <summary>
	/// Sizes are taken on the first call, while the title still shows at its designed size.
	/// </summary>
	void CacheLetters() {

		if( letters != null ) return;

		titleScale = transform.localScale;
		letters = new GameObject[ transform.childCount ];
		letterScales = new Vector3[ letters.Length ];
		for( int i = 0; i < letters.Length; i++ ) {
			letters[ i ] = transform.GetChild( i ).gameObject;
			letterScales[ i ] = letters[ i ].transform.localScale;
		}
	}
}
