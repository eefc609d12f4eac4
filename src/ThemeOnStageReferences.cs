/*
 * Chooses the on-stage layout for a theme and an aspect ratio, activates that aspect's
 * pre-arranged roots and returns the transforms under the theme's root, with the root itself
 * first. Each aspect array holds one root per theme, indexed by the Theme value cast to int, so
 * entries must follow the enum order. All roots of all aspects are deactivated before any are
 * activated. It also exposes the stage's Christmas sprites, which ThemeControl caches and fades.
 */
using UnityEngine;
using System.Linq;

public class ThemeOnStageReferences : MonoBehaviour
{
    public GameObject[] _189_Arranged;
    public GameObject[] _1610_Arranged;
    public GameObject[] _169_Arranged;
    public GameObject[] _43_Arranged;

    public SpriteRenderer[] _christmasSprites;

    public Transform[] GetCurrentOnStageObjectsParent(Theme _theme, Aspects _aspect)
    {
        foreach(GameObject currentArranged in _189_Arranged.Concat(_1610_Arranged).Concat(_169_Arranged).Concat(_43_Arranged).ToArray<GameObject>())
        {
            if (currentArranged != null)
                currentArranged.SetActive(false);
        }

        int themeIndex = (int)_theme;

        // The standard theme returns a single null slot, which callers trimming the first element turn
        // into an empty set; no roots are activated.
        if (_theme == Theme.Standart)
            return new Transform[1];

        switch(_aspect)
        {
            case Aspects._189:
                foreach (GameObject currentArranged in _189_Arranged.ToArray<GameObject>())
                {
                    if (currentArranged != null)
                        currentArranged.SetActive(true);
                }
                // Every root of this aspect is activated, so the layouts of other themes for this
                // aspect become active too; only the theme's own root supplies the returned
                // transforms.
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
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns the serialized array itself, not a copy, so changes made through the result are seen
    /// here as well.
    /// </summary>
    public SpriteRenderer[] GetCurrentOnStageSpritesChristmas()
    {
        return _christmasSprites;
    }
}
