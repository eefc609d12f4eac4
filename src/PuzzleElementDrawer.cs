using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The drag drawer: two sides (Left, Right) holding the drag elements, which SceneArranger moves
/// for the screen's aspect. While the drawer is shown, a spawn routine brings back elements that
/// were used up (dropped onto their target); StopSpawnRoutine ends it, e.g. when the menu launches
/// a chapter, so the used element stays gone.
/// </summary>
public class PuzzleElementDrawer : MonoBehaviour
{
	[SerializeField] GameObject left;
	[SerializeField] GameObject right;

	/// <summary>
	/// How long a used element stays away before it spawns again.
	/// </summary>
	[SerializeField] float respawnDelay = 1.0f;

	public GameObject Left { get { return left; } }
	public GameObject Right { get { return right; } }

	Coroutine spawnRoutine;



	void OnEnable() {
		// A deactivated object stops its coroutines, so each showing starts the routine anew.
		spawnRoutine = StartCoroutine( SpawnRoutine() );
	}

	void OnDisable() {
		spawnRoutine = null;
	}

	public void StopSpawnRoutine() {
		if( spawnRoutine != null ) {
			StopCoroutine( spawnRoutine );
			spawnRoutine = null;
		}
	}

	IEnumerator SpawnRoutine() {

		// Time each used element has waited so far; it spawns again after respawnDelay.
		Dictionary<PuzzleElementAttachmentHelper, float> waited = new Dictionary<PuzzleElementAttachmentHelper, float>();

		while( true ) {

			yield return null;

			foreach( PuzzleElementAttachmentHelper helper in GetComponentsInChildren<PuzzleElementAttachmentHelper>( true ) ) {

				if( !helper.Attached ) {
					waited.Remove( helper );
					continue;
				}

				float t;
				waited.TryGetValue( helper, out t );
				t += Time.deltaTime;

				if( t >= respawnDelay ) {
					waited.Remove( helper );
					helper.Respawn();
				} else {
					waited[ helper ] = t;
				}
			}
		}
	}
}
