/*
 * Chooses which pre-arranged off-stage layout is active for a theme and an aspect ratio, and
 * returns that layout's transforms. Each of the four arrays holds one root per theme, indexed by
 * the Theme value cast to int, so entries must follow the enum order.
 * GetCurrentOffStageObjectsParent first deactivates every root in all four arrays. It then
 * activates every root of the chosen aspect's array, not only the theme's, and returns all
 * transforms under the theme's root, the root included.
 */
using UnityEngine;
using System.Linq;

public class ThemeOffStageReferences : MonoBehaviour
{
    public GameObject[] _189_Arranged;
    public GameObject[] _1610_Arranged;
    public GameObject[] _169_Arranged;
    public GameObject[] _43_Arranged;

    public Transform[] GetCurrentOffStageObjectsParent(Theme _theme, Aspects _aspect)
    { 
        // Deactivating all roots first leaves at most one aspect's layouts active after the call;
        // null entries are skipped.
        foreach (GameObject currentArranged in _189_Arranged.Concat(_1610_Arranged).Concat(_169_Arranged).Concat(_43_Arranged).ToArray<GameObject>())
        {
            if (currentArranged != null)
                currentArranged.SetActive(false);
        }

        int themeIndex = (int)_theme;

        // The standard theme returns a one-slot array holding null, and every root stays inactive.
        if (_theme == Theme.Standart)
            return new Transform[1];

        switch (_aspect)
        {
            case Aspects._189:
                foreach (GameObject currentArranged in _189_Arranged.ToArray<GameObject>())
                {
                    if (currentArranged != null)
                        currentArranged.SetActive(true);
                }
                return _189_Arranged[themeIndex].GetComponentsInChildren<Transform>();
            case Aspects._1610:
                foreach (GameObject currentArranged in _1610_Arranged.ToArray<GameObject>())
                {
                    if (currentArranged != null)
                        currentArranged.SetActive(true);
                }
                return _1610_Arranged[themeIndex].GetComponentsInChildren<Transform>();
            case Aspects._169:
                foreach (GameObject currentArranged in _169_Arranged.ToArray<GameObject>())
                {
                    if (currentArranged != null)
                        currentArranged.SetActive(true);
                }
                return _169_Arranged[themeIndex].GetComponentsInChildren<Transform>();
            case Aspects._43:
                foreach (GameObject currentArranged in _43_Arranged.ToArray<GameObject>())
                {
                    if (currentArranged != null)
                        currentArranged.SetActive(true);
                }
                return _43_Arranged[themeIndex].GetComponentsInChildren<Transform>();
            // An aspect outside the four cases returns null and leaves every root inactive.
            default:
                return null;
        }
    }
}
