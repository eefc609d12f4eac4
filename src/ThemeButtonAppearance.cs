/*
 * Runs a button that switches LevelManager's theme between Standart and Christmas, showing the
 * snowman while the theme is Standart and the sun otherwise. Start stores the button's rest
 * position and parks it 1000 units along moveInDir; MoveIn slides it back and MoveOut slides it
 * away. Toggles are accepted only between a finished MoveIn and the start of a MoveOut. When a
 * MenuManager exists, Start only sets the sprites and leaves moving in to later MoveIn calls;
 * otherwise it moves in at once.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class ThemeButtonAppearance : MonoBehaviour {

    [SerializeField]
    private RectTransform buttonTransform;

    private Vector3 savedLocalPosition;
    [SerializeField]
    private Vector3 moveInDir = Vector3.right;
    float xDistance = 1000;

    [SerializeField]
    private Image snowmanSprite;
    [SerializeField]
    private Image sunSprite;

    Coroutine changeTheme;
    /// <summary>
    /// False until the first MoveIn completes.
    /// </summary>
    bool interactable;

    void Start () 
    {
        savedLocalPosition = buttonTransform.localPosition;
        buttonTransform.localPosition = savedLocalPosition + (moveInDir * xDistance);

        if (MenuManager.Instance != null)
        {
            if (LevelManager.Instance.CurrentTheme == Theme.Standart)
            {
                snowmanSprite.enabled = true;
                sunSprite.enabled = false;
            }
            else
            {
                snowmanSprite.enabled = false;
                sunSprite.enabled = true;
            }
        }
        else
        {
            SetAppearanceAndMoveIn(LevelManager.Instance.CurrentTheme);
        }
    }

    void SetAppearanceAndMoveIn(Theme currentTheme)
    {
        MoveIn(0);
        OverrideAppearance(currentTheme);
    }

    public void OverrideAppearance(Theme currentTheme)
    {
        if (currentTheme == Theme.Standart)
        {
            snowmanSprite.enabled = true;
            sunSprite.enabled = false;
        }
        else
        {
            snowmanSprite.enabled = false;
            sunSprite.enabled = true;
        }
    }

    public void ToggleThemeButton()
    {
        if (!interactable)
            return;

        // Switching to Christmas plays SoftDone; switching back keeps SoftDoneTwo.
        WK_Sounds_Scene.PuzzleElement toggleSound = WK_Sounds_Scene.PuzzleElement.SoftDoneTwo;

        if (MenuManager.Instance != null)
        {
            if (LevelManager.Instance.CurrentTheme == Theme.Standart)
            {
                toggleSound = WK_Sounds_Scene.PuzzleElement.SoftDone;
                // CurrentTheme is set before the assets are shown here and changed only after they
                // are hidden below, so in both directions those calls run while the theme is
                // Christmas.
                LevelManager.Instance.CurrentTheme = Theme.Christmas;

                snowmanSprite.enabled = false;
                sunSprite.enabled = true;

                LevelManager.Instance.ShowStageThemeAssets(true, true, false);
                MenuManager.Instance.ShowThemeObjects();
            }
            else
            {
                MenuManager.Instance.HideThemeObjectsFull();
                LevelManager.Instance.HideStageThemeAssets(true, false);

                LevelManager.Instance.CurrentTheme = Theme.Standart;

                snowmanSprite.enabled = true;
                sunSprite.enabled = false;
            }
        }
        else
        {
            if (LevelManager.Instance.CurrentTheme == Theme.Standart)
            {
                toggleSound = WK_Sounds_Scene.PuzzleElement.SoftDone;

                LevelManager.Instance.CurrentTheme = Theme.Christmas;
                snowmanSprite.enabled = false;
                sunSprite.enabled = true;

                // Outside the menu the stage assets are shown with different flags, and no menu
                // theme objects are touched.
                LevelManager.Instance.ShowStageThemeAssets(true, false, true);
            }
            else
            {
                LevelManager.Instance.HideStageThemeAssets(true, false);

                LevelManager.Instance.CurrentTheme = Theme.Standart;
                snowmanSprite.enabled = true;
                sunSprite.enabled = false;
            }
        }

        if (WonderSingleton<WK_Sounds_Scene>.Instance != null)
        {
            WonderSingleton<WK_Sounds_Scene>.Instance.Play(toggleSound);
        }
    }

    public void MoveIn(float _baseDelay)
    {
        buttonTransform.DOKill();
        buttonTransform.localPosition = savedLocalPosition + (moveInDir * xDistance);
        // Waits 0.5 s plus _baseDelay, then moves for 0.5 s: MoveIn(0.25) starts at 0.75 s and
        // lands at 1.25 s, when toggling becomes possible.
        buttonTransform.DOLocalMove(savedLocalPosition, 0.5f).SetEase(Ease.OutQuad, 0.5f).SetDelay(0.5f + _baseDelay).OnComplete(()=>
        {
            interactable = true;
        });
    }

    public void MoveOut()
    {
        // Killing first stops a pending MoveIn before its OnComplete runs, so a button sent out
        // early never becomes interactable from it.
        buttonTransform.DOKill();
        buttonTransform.localPosition = savedLocalPosition;
        buttonTransform.DOLocalMove(savedLocalPosition + (moveInDir * xDistance), 0.5f).SetEase(Ease.InQuad, 0.5f).OnStart(()=>
        {
            interactable = false;
        });
    }
}
