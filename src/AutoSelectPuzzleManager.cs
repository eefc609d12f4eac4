/*
 * Declares an empty component that is marked to run in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoSelectPuzzleManager : MonoBehaviour
{
}
