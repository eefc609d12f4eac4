using System.Collections.Generic;

public static class ListTExtensions
{
	/// <summary>
	/// Shuffles the list or array in place (Fisher-Yates with UnityEngine.Random), so every order
	/// is equally likely. Arrays of structs are reordered element by element.
	/// </summary>
	public static void Shuffle<T>( this IList<T> list ) {

		if( list == null ) return;

		for( int i = list.Count - 1; i > 0; i-- ) {
			// Range with ints excludes the upper bound, so j is in [0, i].
			int j = UnityEngine.Random.Range( 0, i + 1 );
			T tmp = list[ i ];
			list[ i ] = list[ j ];
			list[ j ] = tmp;
		}
	}
}
