/*
 * Drives one chapter tile in the puzzle menu. It shows the logo, the pay and finished badges, the
 * difficulty dots and a colour theme, animates the progress bar, and starts the chapter when
 * tapped. SetChapterContent fills in the state and ends with AppearSmoothly, and AppearSmoothly is
 * what sets interactable, so LoadChapter ignores taps until then. Tapping an unpaid chapter opens
 * the paywall through MenuManager. Tapping a paid one starts the game at the saved stage, or
 * drains the bar and restarts from stage 0 when progress has reached 1. DisAppearSmoothly fades
 * the tile out and deactivates it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AlvitroSDK;
using DG.Tweening;

/// <summary>
/// Controller handling activation and selection of puzzle chapters. Also holds lots of chapter-puzzles internal data.
/// </summary>
public class ChapterContent : MonoBehaviour {
    [SerializeField] private Image progressBar;
	[SerializeField] private Image finishedLogo;
	[SerializeField] private Image payLogo;
	[SerializeField] private Image levelLogo;
	[SerializeField] private GameObject difficultyDots;
	[SerializeField] private GameObject difficultyText;
	[SerializeField] private Sprite dotFill;
    [SerializeField] private Color blueBright;
    [SerializeField] private Color orangeBright;
    [SerializeField] private Color greenBright;
    [SerializeField] private Color redBright;
    [SerializeField] private Color blueDark;
    [SerializeField] private Color orangeDark;
    [SerializeField] private Color greenDark;
    [SerializeField] private Color redDark;
    [SerializeField] private Sprite blueBar;
    [SerializeField] private Sprite orangeBar;
    [SerializeField] private Sprite greenBar;
    [SerializeField] private Sprite redBar;
    /// <summary>
    /// Write-only; it lets other code allow or block taps directly, outside the fade callbacks.
    /// </summary>
    public bool Interactable { set { interactable = value; } }
    [SerializeField] private GameObject unlockHint;

    private bool interactable = false;
	private bool paid = false;
    private bool unlocked = false;
    private bool finished = false;
    private int currentStage;
	private string chapterName;
	private float progress;

	/// <summary>
	/// Setting up chapter puzzle content values and some internal states.
	/// </summary>
	public void SetChapterContent(string _name, float _progress, bool _paid, bool _finished, Sprite _logoSprite, int _currentStage, bool _onceFinished, int _difficulty){
		// Used as a 0 to 1 fill fraction. A value of 1 or more makes LoadChapter restart the
		// chapter.
		progress = _progress;
		// The pay logo shows only while the chapter is unpaid, and AppearSmoothly may still unlock
		// it for a premium account.
		payLogo.gameObject.SetActive (!_paid);
        finishedLogo.gameObject.SetActive (_onceFinished);
        // A null sprite keeps whatever logo the tile already had.
        if (_logoSprite != null) {
			levelLogo.sprite = _logoSprite;
		}
        chapterName = _name;
		paid = _paid;
		finished = _finished;
        currentStage = _currentStage;
        SetDifficultyDots(_difficulty);
        SetColorValues(_name);
        SetUnlockHintText();

        AppearSmoothly();
	}

    public void UnlockButton() {
        payLogo.gameObject.SetActive(false);
        paid = true;
    }

    public void LockButton() {
        payLogo.gameObject.SetActive(true);
        paid = false;
    }

    /// <summary>
    /// Loads the chapter with all corresponding data.
    /// </summary>
    public void LoadChapter(){
		// Taps are dropped while interactable is false, which holds from DisAppearSmoothly until
		// AppearSmoothly enables it again.
		if (interactable) {
			if (!paid){
                WonderSingleton<MenuManager>.Instance.OpenPaywall();
            }
			else{
                // Punching with a negative vector briefly shrinks the tile by about 20 percent as
                // press feedback.
                transform.DOPunchScale(transform.localScale * -0.2f, 0.2f, 3, 0.02f);
                if (progress >= 1) {
					Debug.Log ("Loading Chapter From Stage 0");
                    // This branch requires progress >= 1, so the ternary always gives 1 second.
                    // The reset and the game start wait in the callback until the bar has drained
                    // to 0.
                    progressBar.DOFillAmount(0f, progress > 0f ? 1f : 0f).SetEase(Ease.InOutQuint).OnComplete(() => {
                        WonderSingletonLazy<LevelManager>.Instance.ResetProgress(chapterName);
                        WonderSingleton<MenuManager>.Instance.FromParentScreen(true);
                        WonderSingleton<MenuManager>.Instance.ToGame(chapterName, 0);
                    });
				} else {
					Debug.Log ("Loading Chapter From Stage " + currentStage);
                    WonderSingleton<MenuManager>.Instance.FromParentScreen(true);
                    WonderSingleton<MenuManager>.Instance.ToGame(chapterName, currentStage);
                }
			}

            
		}
	}

    public void AppearSmoothly() {
        // Premium status is checked first, so the pay-logo test below already sees the updated
        // paid flag.
        CheckPaidStatus();
        progressBar.fillAmount = 0;
        foreach (Image _img in GetComponentsInChildren<Image>()) {
            // An active pay logo on an unpaid chapter is shown at full alpha with no fade, and the
            // tile becomes tappable at once, so taps reach the paywall.
            if (_img.gameObject.GetInstanceID() == payLogo.gameObject.GetInstanceID() && paid == false) {
                _img.color = new Color(_img.color.r, _img.color.g, _img.color.b, 1f);
                interactable = true;
            } else {
                _img.color = new Color(_img.color.r, _img.color.g, _img.color.b, 1f);
                // From() sets the colour to transparent and fades back to full alpha over 0.25
                // seconds, and interactable turns true when any of these fades completes.
                // GetComponentsInChildren also returns this object's own Image.
                _img.DOBlendableColor(new Color(_img.color.r, _img.color.g, _img.color.b, 0f), 0.25f).From().OnComplete(() => {
                    interactable = true;
                });
            }
        }
        foreach (Text _text in GetComponentsInChildren<Text>()) {
            _text.DOFade(1f, 0.25f);
        }
        finishedLogo.GetComponent<RectTransform>().transform.localScale = Vector3.zero;
        // Example: with progress 0.6 the bar fills from 0 to 0.6 between 0.3 and 1.3 seconds. The
        // finished badge, set to zero scale above, then pops to full size with OutBack overshoot
        // 1.5.
        progressBar.DOFillAmount(progress,1f).SetDelay(0.3f).SetEase(Ease.InOutQuint).OnComplete(() => {
            finishedLogo.GetComponent<RectTransform>().DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack, 1.5f);
        });
    }

    public void DisAppearSmoothly() {
        interactable = false;
        foreach (Image _img in GetComponentsInChildren<Image>()) {
            // If the active pay logo is reached, the tile is deactivated at once and the loop
            // stops, while images before it have already started fading. For a paid chapter the
            // pay logo is inactive and not returned, so every image fades.
            if (_img.gameObject.GetInstanceID() == payLogo.gameObject.GetInstanceID()) {
                _img.color = new Color(_img.color.r, _img.color.g, _img.color.b, 1f);
                interactable = false;
                gameObject.SetActive(false);
                break;
            } else {
                // Killing first stops any appear tween on the image, so the fade starts from its
                // current colour.
                DOTween.Kill(_img);
                _img.DOBlendableColor(new Color(_img.color.r, _img.color.g, _img.color.b, 0f), 0.25f).OnComplete(() => {
                    gameObject.SetActive(false);
                });
                
            }
        }
        // Text fades last 0.5 seconds, longer than the 0.25-second image fades, so the tile
        // disappears when the last text fade completes.
        foreach (Text _text in GetComponentsInChildren<Text>()) {
            _text.DOFade(0f, 0.5f).OnComplete(() => {
                gameObject.SetActive(false);
            });
        }
    }

    private void CheckPaidStatus() {
        // A premium account unlocks any unpaid chapter.
        if (!paid && AlvitroHelper.IsPremiumAccount) {
            UnlockButton();
        }
    }

	/// <summary>
	/// A name containing "Rebuild" counts as not a logic puzzle, and any other name counts as one.
	/// </summary>
	private bool IsLogicPuzzle(){
		if (chapterName.Contains ("Rebuild")) {
			return false;
		}
		return true;
	}

	private void SetDifficultyDots(int value){
		// Fills the first value dots by child index, so value must not exceed the child count of
		// difficultyDots. Zero fills none.
		for (int i = 0; i < value; i++) {
			difficultyDots.transform.GetChild (i).GetComponent<Image> ().sprite = dotFill;
		}
		// Values 1 to 4 select a localized label; any other value leaves the text as it was.
		switch (value) {
		case 1:
            difficultyText.GetComponent<Text>().text = TextLocalization.GetText("puzzle.difficulty.easy").ToUpper();
            break;
		case 2:
            difficultyText.GetComponent<Text>().text = TextLocalization.GetText("puzzle.difficulty.fair").ToUpper();
            break;
		case 3:
            difficultyText.GetComponent<Text>().text = TextLocalization.GetText("puzzle.difficulty.tough").ToUpper();
            break;
		case 4:
            difficultyText.GetComponent<Text>().text = TextLocalization.GetText("puzzle.difficulty.hard").ToUpper();
            break;
		}
	}

    private void SetUnlockHintText() {
        unlockHint.GetComponent<Text>().text = TextLocalization.GetText("scene.inapp.title");
    }

    private void SetColorValues(string _name) {
        // The checks are separate ifs, so a name with several keywords takes the colours of the
        // last match, and a name with none keeps its current colours.
        if (_name.Contains("Forms")){
            progressBar.sprite = blueBar;
            GetComponent<Image>().color = blueBright;
            foreach(Image _dot in difficultyDots.GetComponentsInChildren<Image>()) {
                _dot.color = blueDark;
            }
            difficultyText.GetComponent<Text>().color = blueDark;
        }
        if (_name.Contains("Colors")) {
            progressBar.sprite = orangeBar;
            GetComponent<Image>().color = orangeBright;
            foreach(Image _dot in difficultyDots.GetComponentsInChildren<Image>()) {
                _dot.color = orangeDark;
            }
            difficultyText.GetComponent<Text>().color = orangeDark;
        }
        if (_name.Contains("Numbers")) {
            progressBar.sprite = greenBar;
            GetComponent<Image>().color = greenBright;
            foreach (Image _dot in difficultyDots.GetComponentsInChildren<Image>()) {
                _dot.color = greenDark;
            }
            difficultyText.GetComponent<Text>().color = greenDark;
        }
        if (_name.Contains("Rebuild")) {
            progressBar.sprite = redBar;
            GetComponent<Image>().color = redBright;
            foreach (Image _dot in difficultyDots.GetComponentsInChildren<Image>()) {
                _dot.color = redDark;
            }
            difficultyText.GetComponent<Text>().color = redDark;
        }

    }

}
