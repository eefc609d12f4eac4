using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
	struct SavedTransform
	{
		public Vector3 localScale;
		public Vector3 localPosition;
		public Quaternion localRotation;
		public Transform parent;
	}

	/// <summary>
	/// One saved state per transform, by instance id; a new Save overwrites the old one.
	/// </summary>
	static Dictionary<int, SavedTransform> saved = new Dictionary<int, SavedTransform>();

	/// <summary>
	/// Remembers the local scale, local position, local rotation and parent, for Restore.
	/// </summary>
	public static void Save( this Transform t ) {
		SavedTransform s = new SavedTransform();
		s.localScale    = t.localScale;
		s.localPosition = t.localPosition;
		s.localRotation = t.localRotation;
		s.parent        = t.parent;
		saved[ t.GetInstanceID() ] = s;
	}

	/// <summary>
	/// Brings back the chosen parts of the last Save: the size (local scale), the local position,
	/// the local rotation and the parent. The parent comes back first, so the local values apply
	/// under it. Without a Save nothing changes. The saved state is kept for later restores.
	/// </summary>
	public static void Restore( this Transform t, bool scale, bool position, bool rotation, bool parent ) {

		SavedTransform s;
		if( !saved.TryGetValue( t.GetInstanceID(), out s ) ) {
			Debug.LogWarning( "Restore called on " + t.name + " without a saved state" );
			return;
		}

		if( parent ) t.SetParent( s.parent, false );
		if( scale ) t.localScale = s.localScale;
		if( position ) t.localPosition = s.localPosition;
		if( rotation ) t.localRotation = s.localRotation;
	}
}
