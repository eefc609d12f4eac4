/*
 * Moves this object once at Start by a set offset when WK_Helper reports a display that is not
 * widescreen.
 */
using UnityEngine;

public class WK_ObjectPositionOnNonWideScreen : MonoBehaviour
{

    # region State

    [SerializeField] private Vector3 nonWidescreenOffset;

    #endregion

    # region Monobehaviour

    private void Start()
    {
        if (!WonderSingletonLazy<WK_Helper>.Instance.IsWidescreen())
            transform.Translate(nonWidescreenOffset);
    }

    #endregion
}
