using DG.Tweening;
using UnityEngine;

/// <summary>
/// Makes an element of the drag drawer draggable: a touch (or the mouse) that begins on its
/// collider, cast through the perspective puzzle camera, drags it along in its own depth. In the
/// menu it is one of the four drag objects: it registers with MenuManager, and dropping it onto the
/// play button starts that game type (MenuManager.AutoLoadLastChapter); a drop anywhere else sends
/// it back to its place. Frozen elements cannot be picked up.
/// </summary>
public class PuzzleElementAttachmentHelper : MonoBehaviour
{
	const int MOUSE_ID = -100;

	/// <summary>
	/// The game type of this menu drag object. none registers it in call order (forms, colors,
	/// numbers, rebuild).
	/// </summary>
	[SerializeField] ChapterButtonsType menuType = ChapterButtonsType.none;

	/// <summary>
	/// A drop counts as on the play button when the element's screen point lies within this
	/// fraction of the screen height of the button's screen point.
	/// </summary>
	[SerializeField] float dropRadius = 0.15f;
	[SerializeField] float returnTime = 0.3f;
	[SerializeField] float attachTime = 0.2f;
	[SerializeField] float respawnTime = 0.3f;

	/// <summary>
	/// The element whose drop launched a chapter; no other drop is taken until it is reset. Being a
	/// UnityEngine.Object, it reads as null again once the scene with it is gone.
	/// </summary>
	static PuzzleElementAttachmentHelper launched;

	bool frozen;
	bool attached;

	bool dragging;
	int dragId;
	float dragDepth;
	Vector3 grabOffset;

	bool startCached;
	Vector3 startLocalPos;
	Quaternion startLocalRot;
	Vector3 startLocalScale;

	/// <summary>
	/// True while the element is used up on its target (until reset or respawned).
	/// </summary>
	public bool Attached { get { return attached; } }



	void Start() {

		CacheStart();

		// In the menu the drag objects register themselves, which gives them their type, sprite
		// and colour; chapter scenes have no MenuManager.
		if( MenuManager.Instance != null ) {
			if( menuType == ChapterButtonsType.none ) {
				MenuManager.Instance.RegisterMe( gameObject );
			} else {
				MenuManager.Instance.RegisterMe( gameObject, menuType );
			}
		}
	}

	void Update() {

		if( dragging ) {
			ContinueDrag();
			return;
		}

		if( frozen || attached || launched != null ) return;

		TryBeginDrag();
	}



	/// <summary>
	/// A frozen element cannot be picked up; one being dragged is let go and goes back.
	/// </summary>
	public void FreezeElement( bool freeze ) {
		frozen = freeze;

		if( freeze && dragging ) {
			ReturnHome();
		}
	}

	/// <summary>
	/// Puts the element back at once where it started (local position, rotation and scale) and
	/// ends any drag or use.
	/// </summary>
	public void ResetElementPosition() {

		CacheStart();

		dragging = false;
		attached = false;
		if( launched == this ) launched = null;

		transform.DOKill();
		transform.localPosition = startLocalPos;
		transform.localRotation = startLocalRot;
		transform.localScale    = startLocalScale;
	}

	/// <summary>
	/// Brings a used element back: reset to its place, then it grows in from nothing.
	/// </summary>
	public void Respawn() {
		ResetElementPosition();
		transform.localScale = Vector3.zero;
		transform.DOScale( startLocalScale, respawnTime ).SetEase( Ease.OutBack );
	}



	void CacheStart() {
		if( startCached ) return;
		startCached = true;

		startLocalPos   = transform.localPosition;
		startLocalRot   = transform.localRotation;
		startLocalScale = transform.localScale;
	}

	Camera DragCamera() {
		if( PuzzleSceneManager.Instance == null ) return null;
		return PuzzleSceneManager.Instance.PerspectiveCam;
	}

	void TryBeginDrag() {

		Camera cam = DragCamera();
		if( cam == null ) return;

		if( Input.touchCount > 0 ) {
			foreach( Touch touch in Input.touches ) {
				if( touch.phase == TouchPhase.Began && HitsMe( cam, touch.position ) ) {
					BeginDrag( cam, touch.fingerId, touch.position );
					return;
				}
			}
		} else if( Input.GetMouseButtonDown( 0 ) && HitsMe( cam, Input.mousePosition ) ) {
			// The mouse counts only while no finger touches, so a touch that the engine also
			// reports as a mouse press starts one drag, not two.
			BeginDrag( cam, MOUSE_ID, Input.mousePosition );
		}
	}

	void ContinueDrag() {

		Camera cam = DragCamera();
		if( cam == null ) {
			ReturnHome();
			return;
		}

		if( dragId == MOUSE_ID ) {
			if( Input.GetMouseButtonUp( 0 ) ) {
				Drop( cam, Input.mousePosition );
			} else {
				MoveTo( cam, Input.mousePosition );
			}
			return;
		}

		foreach( Touch touch in Input.touches ) {
			if( touch.fingerId == dragId ) {
				if( touch.phase == TouchPhase.Ended ) {
					Drop( cam, touch.position );
				} else if( touch.phase == TouchPhase.Canceled ) {
					ReturnHome();
				} else {
					MoveTo( cam, touch.position );
				}
				return;
			}
		}

		// The finger is gone without an end phase: treat it as cancelled.
		ReturnHome();
	}

	/// <summary>
	/// True when the ray through the screen point hits a collider on this object or below it.
	/// </summary>
	bool HitsMe( Camera cam, Vector3 screenPos ) {

		Ray ray = cam.ScreenPointToRay( screenPos );
		RaycastHit hit;

		if( !Physics.Raycast( ray.origin, ray.direction, out hit, 100, ~0 ) ) return false;

		for( Transform t = hit.collider.transform; t != null; t = t.parent ) {
			if( t == transform ) return true;
		}
		return false;
	}

	void BeginDrag( Camera cam, int id, Vector3 screenPos ) {

		transform.DOKill();

		dragging  = true;
		dragId    = id;
		// The element keeps its distance from the camera while it follows the finger.
		dragDepth  = cam.WorldToScreenPoint( transform.position ).z;
		grabOffset = transform.position - ScreenToWorld( cam, screenPos );
	}

	void MoveTo( Camera cam, Vector3 screenPos ) {
		transform.position = ScreenToWorld( cam, screenPos ) + grabOffset;
	}

	Vector3 ScreenToWorld( Camera cam, Vector3 screenPos ) {
		return cam.ScreenToWorldPoint( new Vector3( screenPos.x, screenPos.y, dragDepth ) );
	}

	void Drop( Camera cam, Vector3 screenPos ) {

		MoveTo( cam, screenPos );
		dragging = false;

		RebuildElementStartPlaying playButton = PlayButton();
		MenuDraggerInfo info = GetComponent<MenuDraggerInfo>();

		if( playButton != null && info != null && launched == null && MenuManager.Instance != null
			&& IsOver( cam, playButton.transform ) ) {

			launched = this;
			AttachTo( playButton.transform );
			MenuManager.Instance.AutoLoadLastChapter( info.Type );
		} else {
			ReturnHome();
		}
	}

	RebuildElementStartPlaying PlayButton() {
		if( PuzzleSceneManager.Instance == null || PuzzleSceneManager.Instance.PuzzleTemplateParent == null ) return null;
		return PuzzleSceneManager.Instance.PuzzleTemplateParent.GetComponentInChildren<RebuildElementStartPlaying>();
	}

	bool IsOver( Camera cam, Transform target ) {

		Vector3 mine  = cam.WorldToScreenPoint( transform.position );
		Vector3 other = cam.WorldToScreenPoint( target.position );

		// Behind the camera the screen point means nothing.
		if( other.z <= 0 ) return false;

		Vector2 d = new Vector2( mine.x - other.x, mine.y - other.y );
		return d.magnitude <= dropRadius * Screen.height;
	}

	/// <summary>
	/// The element is used up: it flies into the target and shrinks away there.
	/// </summary>
	void AttachTo( Transform target ) {
		attached = true;
		transform.DOKill();
		transform.DOMove( target.position, attachTime ).SetEase( Ease.InQuad );
		transform.DOScale( Vector3.zero, attachTime ).SetEase( Ease.InBack );
	}

	/// <summary>
	/// Ends a drag that was not taken: the element glides back to where it started.
	/// </summary>
	void ReturnHome() {
		dragging = false;
		transform.DOKill();
		transform.DOLocalMove( startLocalPos, returnTime ).SetEase( Ease.OutBack );
	}
}
