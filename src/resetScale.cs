/*
 * Copies the object's local scale into the serialized field on Awake, in edit mode too, and writes
 * it back while playing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class resetScale : MonoBehaviour
{
    [SerializeField]
    private Vector3 scale = Vector3.zero;

    void Awake()
    {
        scale = this.transform.localScale;
        if (Application.isPlaying)
        {
            this.transform.localScale = scale;
        }

    }
}
