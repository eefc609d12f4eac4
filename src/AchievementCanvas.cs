/*
 * Drives a full-screen achievement reveal. ShowCrate turns on the background, top spot, light
 * trails and box with alpha zero and fades or scales them in, while the reward object stays
 * hidden. OpenCrate must come next: it moves the reward under contentTransform, shrinks the box
 * away with confetti, then starts ShapeAchievement or GameTypeAchievement, chosen by the flag
 * ShowCrate stored. Both sequences spin and lift the reward, call FadeOutLights, destroy the
 * reward and call HideCrate, which fades out, resets every element and runs the stored done
 * action. The fields content, onDoneAction and shapeAchievement carry state across these calls.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class AchievementCanvas : MonoBehaviour
{
    [SerializeField]
    private GameObject achievementBox;
    [SerializeField]
    private GameObject background;

    [SerializeField]
    private GameObject topSpot;
    [SerializeField]
    private GameObject[] lightTrails;
    [SerializeField]
    private ParticleSystem confetti;
    [SerializeField]
    private Transform contentTransform;
    /// <summary>
    /// Shortens the fades: with BOX_FADE_TIME of 1, each fade built from both lasts 0.5 seconds.
    /// </summary>
    private const float TIME_MULT = 0.5f;

    private const float BOX_FADE_TIME = 1f;

    private Vector3 lightTrailMaxScaling = new Vector3(1.5f, 1.5f, 1f);

    private GameObject content;
    /// <summary>
    /// Set by each ShowCrate call and run by HideCrate once the crate has been reset and
    /// deactivated.
    /// </summary>
    private Action onDoneAction;
    private bool shapeAchievement;

    /// <summary>
    /// Deactivates and resets every element, so the canvas stays hidden until ShowCrate.
    /// </summary>
    public void Init()
    {
        HideAndResetAllObjects();
    }

    public void ShowCrate(bool _shapeAchievement, GameObject content, Action onDoneAction = null)
    {
        gameObject.SetActive(true);

        shapeAchievement = _shapeAchievement;

        this.content = content;
        // Stays inactive until OpenCrate, which checks this active state to tell whether the crate
        // has already been opened.
        content.SetActive(false);

        this.onDoneAction = onDoneAction;

        // Each element is turned on with all child SpriteRenderer and Image alphas at zero, so the
        // DOFade calls below tween up from fully transparent.
        ActivateAndHideElement(background);
        ActivateAndHideElement(topSpot);

        ActivateAndHideElement(lightTrails);

        ActivateAndHideElement(achievementBox);

        //Fade In
        background.GetComponentInChildren<Image>().DOFade(0.5f, BOX_FADE_TIME * TIME_MULT).SetEase(Ease.InOutCirc);

        if (WK_Sounds_Scene.Instance != null)
        {
            WK_Sounds_Scene.Instance.Play(WK_Sounds_Scene.PuzzleElement.AchAppear);
        }

        // From() makes the box grow from zero to its current scale, with a slight overshoot from
        // OutBack.
        achievementBox.transform.DOScale(Vector3.zero, BOX_FADE_TIME * TIME_MULT).From().SetEase(Ease.OutBack);

        foreach (GameObject lightTrail in lightTrails)
        {
            lightTrail.GetComponentInChildren<Image>().DOFade(1f, BOX_FADE_TIME * TIME_MULT).SetEase(Ease.InOutCirc);
            // Each trail turns from zero to its current local rotation over the full second, while
            // its image fades to opaque in half that time.
            lightTrail.GetComponent<RectTransform>().DOLocalRotate(Vector3.zero, BOX_FADE_TIME, RotateMode.Fast).From().SetEase(Ease.OutCirc);
        }
    }

    public void OpenCrate()
    {
        // Returns when the reward is already shown, so a second call before the reveal ends does
        // nothing.
        if (content.activeSelf)
            return;

        //Fade In
        topSpot.GetComponentInChildren<Image>().DOFade(0.75f, BOX_FADE_TIME * TIME_MULT);
        // From() starts the spot at world y 5 and moves it to where it is now.
        topSpot.GetComponent<RectTransform>().DOMoveY(5, BOX_FADE_TIME * TIME_MULT).From().SetEase(Ease.OutCirc);

        // Saved here so the callback after the shrink can restore the box transform before the box
        // is reset.
        achievementBox.transform.Save();

        foreach (Transform child in content.GetComponentsInChildren<Transform>(true))
        {
            // The true argument includes inactive children, so every part of the reward ends up on
            // the named layer.
            child.gameObject.layer = LayerMask.NameToLayer("AchievementLayer");
        }

        content.transform.SetParent(contentTransform);
        content.transform.localPosition = Vector3.zero;
        // Zero scale keeps the reward invisible until the scale-up that opens both reveal
        // sequences.
        content.transform.localScale = Vector3.zero;
        
        // The six shapes listed here get a fixed -15 degree tilt on x and y below; any other shape
        // keeps a zero rotation.
        bool isSymmetricShape = content.GetComponent<PuzzleElement>().ElementSetup.shape == PuzzleElementSetup.ElementShape.cube
            || content.GetComponent<PuzzleElement>().ElementSetup.shape == PuzzleElementSetup.ElementShape.quader
            || content.GetComponent<PuzzleElement>().ElementSetup.shape == PuzzleElementSetup.ElementShape.bridge
            || content.GetComponent<PuzzleElement>().ElementSetup.shape == PuzzleElementSetup.ElementShape.cylinder
            || content.GetComponent<PuzzleElement>().ElementSetup.shape == PuzzleElementSetup.ElementShape.pyramide
            || content.GetComponent<PuzzleElement>().ElementSetup.shape == PuzzleElementSetup.ElementShape.cone;

        if(isSymmetricShape)
        {
            content.transform.localRotation = Quaternion.Euler(new Vector3(-15f, -15f, 0));
        }
        else
        {
            content.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        content.SetActive(true);

        if (WK_Sounds_Scene.Instance != null)
        {
            WK_Sounds_Scene.Instance.Play(WK_Sounds_Scene.PuzzleElement.Bing05);
        }
        // The box shrinks to zero in 0.3 seconds with a strong overshoot. Confetti, sounds, the
        // restore and the reset follow, and 0.05 seconds later the reveal chosen by
        // shapeAchievement starts.
        DOTween.Sequence()
            .Append(achievementBox.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack, 5))
            .AppendCallback(() =>
            {
                confetti.Play();
                achievementBox.gameObject.SetActive(false);
                if (WK_Sounds_Scene.Instance != null)
                {
                    WK_Sounds_Scene.Instance.Play(WK_Sounds_Scene.PuzzleElement.StarPlopp);
                }

                if (WK_Sounds_Scene.Instance != null)
                {
                    WK_Sounds_Scene.Instance.Play(WK_Sounds_Scene.PuzzleElement.SoftDoneTwo);
                }

                achievementBox.transform.Restore(true, false, false, false);
                DeactivateAndResetElement(achievementBox);
            })
            .AppendInterval(0.05f)
            .AppendCallback(() =>
            {
                if (shapeAchievement)
                {
                    ShapeAchievement();
                }
                else
                {
                    GameTypeAchievement();
                }
            });
    }

    /// <summary>
    /// Timeline from the call: the scale-up ends at 0.5 s with a sound and the 360 degree spin ends
    /// at 1.75 s. The lights then fade, the reward rises to world y 10 by 2.25 s, and at 2.5 s it
    /// is destroyed and HideCrate starts.
    /// </summary>
    private void ShapeAchievement()
    {
        Debug.Log("Calling Shape Achievement");

        DOTween.Sequence()
        .Append(content.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBack))
        .AppendCallback(() =>
        {
            if (WK_Sounds_Scene.Instance != null)
            {
                WK_Sounds_Scene.Instance.Play(WK_Sounds_Scene.PuzzleElement.SoftDone);
            }
        })
        .Append(content.transform.DOBlendableRotateBy(Vector3.up * 360f, 1.25f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutBack))
        .AppendCallback(() =>
        {
            FadeOutLights();
        })
        .Append(content.transform.DOMoveY(10f, 0.5f).SetEase(Ease.InBack, 2))
        .AppendInterval(0.25f)
        .AppendCallback(() => {
            Destroy(content);
            HideCrate();
        });
    }

    /// <summary>
    /// Unlike ShapeAchievement, after the spin this enlarges the reward to 1.25 and lowers it to
    /// world y -2.25, with a sound midway, before the lights fade.
    /// </summary>
    private void GameTypeAchievement()
    {
        Debug.Log("Calling Game Type Achievement");

        Sequence sequence = DOTween.Sequence();
        sequence
        .Append(content.transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBack))
        .Append(content.transform.DOBlendableRotateBy(Vector3.up * 360f, 1.25f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutBack));
        // The scale-up, move and sound follow the spin; the play position is still zero while building.
        float spinEnd = sequence.Duration();
        // With spinEnd at 1.75, the inserted tweens end at 2.5 and the sound fires at 2.25. The
        // steps appended after them therefore start at 2.5: the lights fade, the rise sound is
        // queued at 3.0 to play at 3.15, the rise ends at 3.5, and destruction follows at 3.75.
        sequence
        .Insert(spinEnd, content.transform.DOScale(Vector3.one * 1.25f, 0.75f).SetEase(Ease.OutBack))
        .Insert(spinEnd, 
        content.transform.DOMoveY(-2.25f, 0.75f))
        .InsertCallback(spinEnd + 0.5f, () =>
        {
            if (WK_Sounds_Scene.Instance != null)
            {
                WK_Sounds_Scene.Instance.Play(WK_Sounds_Scene.PuzzleElement.SoftDone);
            }
        })
        .AppendCallback(() =>
        {
            FadeOutLights();
        })
        .AppendInterval(0.5f)
        .AppendCallback(() =>
        {
            if (WK_Sounds_Scene.Instance != null)
            {
                // Scheduled only when the sound scene exists at the time of this callback; the
                // delayed call plays the sound 0.15 seconds later.
                DOVirtual.DelayedCall(0.15f, () =>
                {
                    WK_Sounds_Scene.Instance.Play(WK_Sounds_Scene.PuzzleElement.AchRiseUp);
                });

            }
        })
        .Append(content.transform.DOMoveY(10f, 0.5f).SetEase(Ease.InBack, 2))
        .AppendInterval(0.25f)
        .AppendCallback(() => {
            Destroy(content);
            HideCrate();
        });
    }

    /// <summary>
    /// Each trail's image fades to transparent in 0.5 s, the trail shrinks to zero in 0.25 s, and
    /// it turns back to the rotation its InitialRectVals reports.
    /// </summary>
    private void FadeOutLights()
    {
        foreach (GameObject lightTrail in lightTrails)
        {
            lightTrail.GetComponentInChildren<Image>().DOFade(0f, BOX_FADE_TIME * TIME_MULT).SetEase(Ease.InOutCirc);
            lightTrail.GetComponent<RectTransform>().DOScale(0f, BOX_FADE_TIME * 0.5f * TIME_MULT).SetEase(Ease.InCirc);
            lightTrail.GetComponent<RectTransform>().DOLocalRotate(lightTrail.GetComponent<InitialRectVals>().EulerStartRot(), BOX_FADE_TIME * TIME_MULT, RotateMode.Fast).SetEase(Ease.InCirc);
        }

        // The game-type sequence plays this sound itself after a delay, so here it is limited to
        // shape achievements.
        if (shapeAchievement && WK_Sounds_Scene.Instance != null)
        {
            WK_Sounds_Scene.Instance.Play(WK_Sounds_Scene.PuzzleElement.AchRiseUp);
        }
    }

    private void HideCrate()
    {
        //Fade Out
        background.GetComponentInChildren<Image>().DOFade(0f, BOX_FADE_TIME * TIME_MULT);

        topSpot.GetComponentInChildren<Image>().DOFade(0f, BOX_FADE_TIME * TIME_MULT);

        // Waits for the fades to finish before deactivating; the done action is cleared before its
        // call so it runs only once, and a crate that it shows keeps its own done action.
        DOVirtual.DelayedCall(BOX_FADE_TIME * TIME_MULT, delegate
         {
             HideAndResetAllObjects();
             gameObject.SetActive(false);

             if(onDoneAction!=null)
             {
                 Action done = onDoneAction;
                 onDoneAction = null;
                 done();
             }
         });  
    }

    /// <summary>
    /// Turns an object on and zeroes the alpha of its child renderers so it can be faded in.
    /// </summary>
    private void ActivateAndHideElement(GameObject g)
    {
        g.SetActive(true);
        HideElement(g);
    }
    private void ActivateAndHideElement(GameObject[] gs)
    {
        foreach (var g in gs)
        {
            ActivateAndHideElement(g);
        }
    }

    private void ActivateAndShowElement(GameObject g)
    {
        g.SetActive(true);
        ShowElement(g);
    }
    private void ActivateAndShowElement(GameObject[] gs)
    {
        foreach (var g in gs)
        {
            ActivateAndShowElement(g);
        }
    }

    /// <summary>
    /// Used by Init and by HideCrate, so every crate starts from the values InitialRectVals
    /// restores, with raycasts off and everything inactive.
    /// </summary>
    private void HideAndResetAllObjects()
    {
        DeactivateAndResetElement(background);
        DeactivateAndResetElement(topSpot);

        DeactivateAndResetElement(lightTrails);
        
        DeactivateAndResetElement(achievementBox);
    }

    /// <summary>
    /// Keeps each color's RGB and sets only the alpha to 1, for SpriteRenderers and UI Images in
    /// active children.
    /// </summary>
    private void ShowElement(GameObject g)
    {
        foreach (SpriteRenderer v in g.GetComponentsInChildren<SpriteRenderer>())
        {
            v.color = new Color(v.color.r, v.color.g, v.color.b, 1f);
        }
        foreach (Image v in g.GetComponentsInChildren<Image>())
        {
            v.color = new Color(v.color.r, v.color.g, v.color.b, 1f);
        }
    }
    private void ShowElement(GameObject[] gs)
    {
        foreach (var g in gs)
        {
            ShowElement(g);
        }
    }

    /// <summary>
    /// Turns on raycast hits for child Images so they receive pointer input; UndoElementInteractive
    /// turns them off again.
    /// </summary>
    private void MakeElementInteractive(GameObject g)
    {
        foreach (Image v in g.GetComponentsInChildren<Image>())
        {
            v.raycastTarget = true;
        }
    }
    private void MakeElementInteractive(GameObject[] gs)
    {
        foreach (var g in gs)
        {
            MakeElementInteractive(g);
        }
    }

    private void UndoElementInteractive(GameObject g)
    {
        foreach (Image v in g.GetComponentsInChildren<Image>())
        {
            v.raycastTarget = false;
        }
    }
    private void UndoElementInteractive(GameObject[] gs)
    {
        foreach (var g in gs)
        {
            UndoElementInteractive(g);
        }
    }

    private void HideElement(GameObject g)
    {
        foreach (SpriteRenderer v in g.GetComponentsInChildren<SpriteRenderer>()) {
            v.color = new Color(v.color.r, v.color.g, v.color.b, 0f);
        }
        foreach (Image v in g.GetComponentsInChildren<Image>()) {
			v.color = new Color(v.color.r, v.color.g, v.color.b, 0f);
		}
    }
    private void HideElement(GameObject[] gs)
    {
        foreach (var g in gs)
        {
            HideElement(g);
        }
    }

    /// <summary>
    /// Resets each InitialRectVals found in active children, then turns off raycasts and
    /// deactivates the object.
    /// </summary>
    private void DeactivateAndResetElement(GameObject g)
    {
        foreach (var initialRectVals in g.GetComponentsInChildren<InitialRectVals>())
        {
            initialRectVals.ResetElement();
        }
        UndoElementInteractive(g);
        g.SetActive(false);
    }
    private void DeactivateAndResetElement(GameObject[] gs)
    {
        foreach (var g in gs)
        {
            DeactivateAndResetElement(g);
        }
    }
}
