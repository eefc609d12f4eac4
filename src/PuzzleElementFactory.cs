using UnityEngine;

/// <summary>
/// Builds puzzle elements and gives them their looks: solid colours per ElementColor and the
/// game-type sprite. Created on first use (prefab "Singletons/PuzzleElementFactory" if there is
/// one) and kept across scenes; each scene's SceneArranger sets the scale adjustments for its
/// aspect.
/// </summary>
public class PuzzleElementFactory : WonderSingletonLazy<PuzzleElementFactory>
{
	const string SPRITE_PARENT_NAME = "SpriteParent";

	[Header( "Game type sprites" )]
	[SerializeField] Sprite formsSprite;
	[SerializeField] Sprite colorsSprite;
	[SerializeField] Sprite numbersSprite;
	[SerializeField] Sprite rebuildSprite;

	float stageScaleAdjustment = 1.0f;
	float dragScaleAdjustment = 1.0f;

	/// <summary>
	/// Scale factor for elements placed on the stage; read when an element is made, so elements
	/// made earlier keep their size.
	/// </summary>
	public float StageScaleAdjustment { get { return stageScaleAdjustment; } set { stageScaleAdjustment = value; } }

	/// <summary>
	/// Scale factor for elements in the drag drawer; read when an element is made.
	/// </summary>
	public float DragScaleAdjustment { get { return dragScaleAdjustment; } set { dragScaleAdjustment = value; } }



	/// <summary>
	/// Makes a new element object "PuzzleElement_&lt;shape&gt;" with a PuzzleElement holding a copy
	/// of the setup and a "Mesh_&lt;shape&gt;" child with a MeshRenderer in the setup's colour. A
	/// random shape or colour is resolved to a concrete one here. dragElement picks the drag
	/// drawer's scale adjustment instead of the stage's; the size of the setup scales it too.
	/// </summary>
	public GameObject GetElement( PuzzleElementSetup setup, bool dragElement ) {

		PuzzleElementSetup resolved = new PuzzleElementSetup( setup );

		if( resolved.shape == PuzzleElementSetup.ElementShape.random ) {
			resolved.shape = (PuzzleElementSetup.ElementShape)Random.Range( 1, (int)PuzzleElementSetup.ElementShape.ringHalf + 1 );
		}

		if( resolved.color == PuzzleElementSetup.ElementColor.random ) {
			resolved.color = (PuzzleElementSetup.ElementColor)Random.Range( 1, (int)PuzzleElementSetup.ElementColor.black + 1 );
		}

		GameObject element = new GameObject( "PuzzleElement_" + resolved.shape );
		element.AddComponent<PuzzleElement>().ElementSetup = resolved;

		GameObject body = new GameObject( "Mesh_" + resolved.shape );
		body.transform.SetParent( element.transform, false );
		body.AddComponent<MeshRenderer>();

		SetSolidMaterial( element, resolved.color );

		float adjustment = dragElement ? dragScaleAdjustment : stageScaleAdjustment;
		element.transform.localScale = Vector3.one * SizeScale( resolved.size ) * adjustment;

		return element;
	}

	/// <summary>
	/// Shows the game type's sprite on the element: a "SpriteParent" child (made if missing) with a
	/// SpriteRenderer, scaled to scale and moved to the local height yPos. The type none hides it.
	/// </summary>
	public void SetChapterSprites( GameObject obj, ChapterButtonsType type, float scale, float yPos ) {

		Transform spriteParent = obj.transform.Find( SPRITE_PARENT_NAME );

		if( spriteParent == null ) {
			GameObject sp = new GameObject( SPRITE_PARENT_NAME );
			sp.layer = obj.layer;
			spriteParent = sp.transform;
			spriteParent.SetParent( obj.transform, false );
		}

		Vector3 pos = spriteParent.localPosition;
		pos.y = yPos;
		spriteParent.localPosition = pos;
		spriteParent.localScale = Vector3.one * scale;

		SpriteRenderer sr = spriteParent.GetComponent<SpriteRenderer>();
		if( sr == null ) {
			sr = spriteParent.gameObject.AddComponent<SpriteRenderer>();
		}

		sr.sprite = ChapterSprite( type );
		sr.enabled = type != ChapterButtonsType.none;
	}

	/// <summary>
	/// Puts the colour of the key on a material of a 3D element.
	/// </summary>
	public void SetMaterialValsByColorKey3D( Material mat, PuzzleElementSetup.ElementColor colorKey ) {

		if( mat == null ) return;

		mat.color = ColorOf( colorKey );
	}

	/// <summary>
	/// Gives every mesh renderer of the object, inactive ones included, its own solid material in
	/// the colour of the key.
	/// </summary>
	public void SetSolidMaterial( GameObject obj, PuzzleElementSetup.ElementColor colorKey ) {

		foreach( MeshRenderer r in obj.GetComponentsInChildren<MeshRenderer>( true ) ) {

			// Renderer.material is the renderer's own copy, so other objects keep their colour.
			Material mat = r.material;
			if( mat == null ) {
				mat = new Material( Shader.Find( "Standard" ) );
				r.material = mat;
			}
			SetMaterialValsByColorKey3D( mat, colorKey );
		}
	}



	Sprite ChapterSprite( ChapterButtonsType type ) {
		switch( type ) {
			case ChapterButtonsType.forms:   return formsSprite;
			case ChapterButtonsType.colors:  return colorsSprite;
			case ChapterButtonsType.numbers: return numbersSprite;
			case ChapterButtonsType.rebuild: return rebuildSprite;
		}
		return null;
	}

	/// <summary>
	/// Zero-size elements start invisible (scale 0); small ones are three quarters of casual.
	/// </summary>
	float SizeScale( PuzzleElementSetup.ElementSize size ) {
		switch( size ) {
			case PuzzleElementSetup.ElementSize.small: return 0.75f;
			case PuzzleElementSetup.ElementSize.zero:  return 0.0f;
		}
		return 1.0f;
	}

	/// <summary>
	/// The colour of each key; random has none of its own and reads as white.
	/// </summary>
	static Color ColorOf( PuzzleElementSetup.ElementColor colorKey ) {
		switch( colorKey ) {
			case PuzzleElementSetup.ElementColor.blue:   return new Color( 0.16f, 0.50f, 0.93f, 1f );
			case PuzzleElementSetup.ElementColor.cyan:   return new Color( 0.20f, 0.80f, 0.90f, 1f );
			case PuzzleElementSetup.ElementColor.green:  return new Color( 0.35f, 0.78f, 0.24f, 1f );
			case PuzzleElementSetup.ElementColor.brown:  return new Color( 0.55f, 0.35f, 0.18f, 1f );
			case PuzzleElementSetup.ElementColor.orange: return new Color( 1.00f, 0.58f, 0.10f, 1f );
			case PuzzleElementSetup.ElementColor.violet: return new Color( 0.58f, 0.32f, 0.85f, 1f );
			case PuzzleElementSetup.ElementColor.red:    return new Color( 0.93f, 0.20f, 0.22f, 1f );
			case PuzzleElementSetup.ElementColor.toast:  return new Color( 0.87f, 0.68f, 0.42f, 1f );
			case PuzzleElementSetup.ElementColor.skin:   return new Color( 0.98f, 0.80f, 0.67f, 1f );
			case PuzzleElementSetup.ElementColor.white:  return new Color( 0.96f, 0.96f, 0.96f, 1f );
			case PuzzleElementSetup.ElementColor.black:  return new Color( 0.12f, 0.12f, 0.12f, 1f );
		}
		return Color.white;
	}
}
