/*
 * Keeps a single selected tab among the GameTypeButton children: Start deselects all of them, and
 * Select tints the top bar and deselects every tab but the given one.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTypeButtonsParent : MonoBehaviour {

    [SerializeField]
    private GameObject windowTopBar;

	void Start () 
    {
        UnsetAll();
	}

    public void Select(GameObject obj)
    {
        // The sound is skipped when no sound singleton exists.
        if (WonderSingleton<WK_Sounds_Scene>.Instance != null)
        {
            WonderSingleton<WK_Sounds_Scene>.Instance.Play(WK_Sounds_Scene.PuzzleElement.StarPlopp);
        }

        windowTopBar.GetComponent<Image>().color = obj.GetComponent<GameTypeButton>().FlagColor;

        // GetComponentsInChildren skips inactive objects, so an inactive tab is neither deselected
        // here nor counted by OneAlreadyActive.
        foreach(GameTypeButton button in GetComponentsInChildren<GameTypeButton>())
        {
            if (button.gameObject.GetInstanceID() != obj.gameObject.GetInstanceID())
            {
                button.DeselectMe();
            }
        }
    }

    void UnsetAll()
    {
        foreach(GameTypeButton button in GetComponentsInChildren<GameTypeButton>())
        {
            button.DeselectMe();
        }
    }

    public bool OneAlreadyActive()
    {
        foreach(GameTypeButton button in GetComponentsInChildren<GameTypeButton>())
        {
            if (button.Selected)
            {
                return true;
            }
        }

        return false;
    }
}
