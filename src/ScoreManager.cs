/*
 * Declares an empty lazily created singleton with no members of its own.
 */
using UnityEngine;

public class ScoreManager : WonderSingletonLazy<ScoreManager>
{
	
}
