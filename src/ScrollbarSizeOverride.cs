/*
 * Holds the attached Scrollbar's handle size at zero on load and every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollBarSizeOverride : MonoBehaviour
{
    void Awake()
    {
        GetComponent<Scrollbar>().size = 0;
    }

    void Update()
    {
        GetComponent<Scrollbar>().size = 0;
    }
}
