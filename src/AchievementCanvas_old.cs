/*
 * Plays a reward-crate animation on a UI canvas and tells the puzzle scene manager when it has
 * finished. Init deactivates every part. ShowCrate activates the parts at zero alpha, fades them
 * in and pops the box up, and only then lets the crate take raycasts. OpenCrate is meant to follow
 * ShowCrate: it lifts the cap away and chains into HideCrate, which fades and shrinks everything,
 * resets and deactivates all parts, and calls AchievementDone. Each step starts from a tween
 * completion callback, so the steps run in that order without any flag tracking the current stage.
 */
using UnityEngine;
using UnityEngine.UI;
using AlvitroSDK;
using DG.Tweening;
using MoreMountains.NiceVibrations;

public class AchievementCanvas_old : MonoBehaviour {

    [SerializeField] private GameObject achievementBox;
    [SerializeField] private GameObject boxBG;
    [SerializeField] private GameObject boxFG;
    [SerializeField] private GameObject boxCap;
    [SerializeField] private GameObject background;
    [SerializeField] private GameObject topSpot;
    [SerializeField] private GameObject[] lightTrails;
    private Vector3 lightTrailMaxScaling = new Vector3(1.5f, 1.5f, 1.0f);

    /// <summary>
    /// Scales the durations: with BOX_FADE_TIME of 1, most tweens here last 0.5 seconds.
    /// </summary>
    private const float TIME_MULT = 0.5f;
    private const float BOX_FADE_TIME = 1f;

    public void Init() {
        HideAndResetAllObjects();
    }

    public void ShowCrate() {
        // Elements are activated and set to zero alpha first, so the fades below start from
        // invisible.
        ActivateAndHideElement(boxBG);
        ActivateAndHideElement(boxFG);
        ActivateAndHideElement(boxCap);
        ActivateAndHideElement(background);
        ActivateAndHideElement(topSpot);
        ActivateAndHideElement(lightTrails);
        ActivateAndHideElement(achievementBox);
        boxBG.GetComponentInChildren<Image>().DOFade(1f, BOX_FADE_TIME * TIME_MULT).SetEase(Ease.InOutCirc);
        boxFG.GetComponentInChildren<Image>().DOFade(1f, BOX_FADE_TIME * TIME_MULT).SetEase(Ease.InOutCirc);
        boxCap.GetComponentInChildren<Image>().DOFade(1f, BOX_FADE_TIME * TIME_MULT).SetEase(Ease.InOutCirc);
        // The background stops at half alpha, so whatever lies behind the canvas stays visible.
        background.GetComponentInChildren<Image>().DOFade(0.5f, BOX_FADE_TIME * TIME_MULT).SetEase(Ease.InOutCirc);
        // From() makes the box grow from zero to the scale it has now, overshooting a little with
        // OutBack over 0.5 seconds.
        achievementBox.GetComponent<RectTransform>().DOScale(Vector3.zero, BOX_FADE_TIME * TIME_MULT).From().SetEase(Ease.OutBack).OnComplete(() => {
            // Raycasts are enabled only after the pop-in completes, so the crate parts do not
            // react to touch while they are still growing.
            MakeElementInteractive(boxFG);
            MakeElementInteractive(boxBG);
            MakeElementInteractive(boxCap);
            foreach (GameObject _childLightTrail in lightTrails) {
                // The light trails start fading in only after the box has finished popping in.
                _childLightTrail.GetComponentInChildren<Image>().DOFade(1f, BOX_FADE_TIME * TIME_MULT).SetEase(Ease.InOutCirc);
                // The light-trail spin takes BOX_FADE_TIME without TIME_MULT, so it outlasts the
                // 0.5 second fade.
                _childLightTrail.GetComponent<RectTransform>().DOLocalRotate(Vector3.zero, BOX_FADE_TIME, RotateMode.Fast).From().SetEase(Ease.OutCirc);
            }
        }); 
    }

    public void OpenCrate() {
        // Raycasts are switched off first, so the crate no longer takes input while it opens.
        UndoElementInteractive(boxFG);
        UndoElementInteractive(boxBG);
        UndoElementInteractive(boxCap);
        topSpot.GetComponentInChildren<Image>().DOFade(0.75f, BOX_FADE_TIME * TIME_MULT);
        // DOMoveY works in world space: the spot drops from world y = 5 to where it sits now over
        // 0.5 seconds.
        topSpot.GetComponent<RectTransform>().DOMoveY(5f, BOX_FADE_TIME * TIME_MULT).From().SetEase(Ease.OutCirc);
        // The cap rises to world y = 10 with a small InBack wind-up (overshoot 0.25). The cap is
        // deactivated and the hide sequence starts only once it arrives.
        boxCap.GetComponent<RectTransform>().DOMoveY(10f, BOX_FADE_TIME * TIME_MULT).SetEase(Ease.InBack, 0.25f).OnComplete(() => {
            DeactivateAndResetElement(boxCap);
            HideCrate();
        });
    }

    private void HideCrate() {
        background.GetComponentInChildren<Image>().DOFade(0f, BOX_FADE_TIME * TIME_MULT);
        foreach (GameObject _childLightTrail in lightTrails) {
            _childLightTrail.GetComponentInChildren<Image>().DOFade(0f, BOX_FADE_TIME * TIME_MULT).SetEase(Ease.InOutCirc);
            // Scaling back takes half the fade time, 0.25 seconds, while rotating back takes 0.5
            // seconds. Both targets come from InitialRectVals, which every light trail must carry.
            _childLightTrail.GetComponent<RectTransform>().DOScale(_childLightTrail.GetComponent<InitialRectVals>().StartScale(), BOX_FADE_TIME * TIME_MULT * 0.5f).SetEase(Ease.InCirc);
            _childLightTrail.GetComponent<RectTransform>().DOLocalRotate(_childLightTrail.GetComponent<InitialRectVals>().EulerStartRot(), BOX_FADE_TIME * TIME_MULT, RotateMode.Fast).SetEase(Ease.InCirc);
        }
        topSpot.GetComponentInChildren<Image>().DOFade(0, BOX_FADE_TIME * TIME_MULT);
        // The box waits 0.5 seconds for the other fades, then shrinks for 0.5 seconds. The reset
        // and the AchievementDone call therefore come about 1 second after HideCrate starts.
        achievementBox.GetComponent<RectTransform>().DOScale(Vector3.zero, BOX_FADE_TIME * TIME_MULT).SetDelay(BOX_FADE_TIME * TIME_MULT).SetEase(Ease.InBack).OnComplete(() => {
            HideAndResetAllObjects();
            WonderSingleton<PuzzleSceneManager>.Instance.AchievementDone();
        });
    }

    #region MenuManagement

    private void ActivateAndHideElement(GameObject _g) {
        // Activation has to come before hiding. GetComponentsInChildren without includeInactive
        // skips inactive objects, so hiding an inactive element would change nothing.
        _g.SetActive(true);
        HideElement(_g);
    }

    private void ActivateAndHideElement(GameObject[] _gs) {
        foreach (GameObject _g in _gs) {
            ActivateAndHideElement(_g);
        }
    }

    private void ActivateAndShowElement(GameObject _g) {
        _g.SetActive(true);
        ShowElement(_g);
    }

    private void ActivateAndShowElement(GameObject[] _gs) {
        foreach (GameObject _g in _gs) {
            ActivateAndShowElement(_g);
        }
    }

    private void HideAndResetAllObjects() {
        // Returns every part to its stored start state, with raycasts off and the object inactive.
        // Init uses it, and so does the end of HideCrate.
        DeactivateAndResetElement(boxBG);
        DeactivateAndResetElement(boxFG);
        DeactivateAndResetElement(boxCap);
        DeactivateAndResetElement(background);
        DeactivateAndResetElement(topSpot);
        DeactivateAndResetElement(lightTrails);
        DeactivateAndResetElement(achievementBox);
    }

    private void ShowElement(GameObject _g) {
        // Sets alpha to 1 on every active SpriteRenderer and Image under the object and keeps
        // their RGB.
        foreach (SpriteRenderer _graphic in _g.GetComponentsInChildren<SpriteRenderer>()) {
            _graphic.color = new Color(_graphic.color.r, _graphic.color.g, _graphic.color.b, 1f);
        }
        foreach (Image _graphic in _g.GetComponentsInChildren<Image>()) {
            _graphic.color = new Color(_graphic.color.r, _graphic.color.g, _graphic.color.b, 1f);
        }
    }

    private void ShowElement(GameObject[] _gs) {
        foreach (GameObject _g in _gs) {
            ShowElement(_g);
        }
    }

    private void MakeElementInteractive(GameObject _g) {
        foreach (Image _graphic in _g.GetComponentsInChildren<Image>()) {
            // Images receive pointer input only while raycastTarget is true.
            _graphic.raycastTarget = true;
        }
    }

    private void MakeElementInteractive(GameObject[] _gs) {
        foreach (GameObject _g in _gs) {
            MakeElementInteractive(_g);
        }
    }

    private void UndoElementInteractive(GameObject _g) {
        foreach (Image _graphic in _g.GetComponentsInChildren<Image>()) {
            _graphic.raycastTarget = false;
        }
    }

    private void UndoElementInteractive(GameObject[] _gs) {
        foreach (GameObject _g in _gs) {
            UndoElementInteractive(_g);
        }
    }

    private void HideElement(GameObject _g) {
        // Works like ShowElement but sets alpha 0. RGB is kept so a later fade changes only
        // transparency.
        foreach (SpriteRenderer _graphic in _g.GetComponentsInChildren<SpriteRenderer>()) {
            _graphic.color = new Color(_graphic.color.r, _graphic.color.g, _graphic.color.b, 0f);
        }
        foreach (Image _graphic in _g.GetComponentsInChildren<Image>()) {
            _graphic.color = new Color(_graphic.color.r, _graphic.color.g, _graphic.color.b, 0f);
        }
    }

    private void HideElement(GameObject[] _gs) {
        foreach (GameObject _g in _gs) {
            HideElement(_g);
        }
    }

    private void DeactivateAndResetElement(GameObject _g) {
        // Resetting and disabling raycasts must happen before SetActive(false). After
        // deactivation, GetComponentsInChildren would find none of the children.
        foreach (InitialRectVals _rectVals in _g.GetComponentsInChildren<InitialRectVals>()) {
            _rectVals.ResetElement();
        }
        UndoElementInteractive(_g);
        _g.SetActive(false);
    }

    private void DeactivateAndResetElement(GameObject[] _gs) {
        foreach (GameObject _g in _gs) {
            DeactivateAndResetElement(_g);
        }
    }

    #endregion

}
