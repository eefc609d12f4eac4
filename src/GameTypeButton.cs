/*
 * Drives one chapter-type tab that switches between a small-flag look and a selected big-flag
 * look. LoadMyChapterButtons asks ChapterLoadManager for the buttons of this type and then selects
 * the tab. Selecting goes through the parent GameTypeButtonsParent, which calls DeselectMe on
 * every other active sibling. Both looks snap the chapter icon back to its InitialRectVals values,
 * and only selecting then animates it.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class GameTypeButton : MonoBehaviour 
{
    [SerializeField]
    private GameObject smallFlag;

    [SerializeField]
    private GameObject bigFlag_FG;
    [SerializeField]
    private GameObject bigFlag_BG;

    [SerializeField]
    private GameObject chapterIcon;
    [SerializeField]
    private GameObject myTitle;

    [SerializeField]
    private Text blindTextSelectedFont;
    [SerializeField]
    private Text blindTextUnselectedFont;

    Vector3 pos = new Vector3 (0, 23, 0);
    Vector3 goalScaleIcon = new Vector3(1.1f, 1.1f, 1.1f);

    bool selected = false;

    [SerializeField]
    public ChapterButtonsType type;

    /// <summary>
    /// The parent copies this small-flag Image colour onto the window's top bar when this tab is
    /// selected.
    /// </summary>
    [HideInInspector]
    public Color FlagColor {
        get {
            return smallFlag.GetComponent<Image>().color;
        }
    }

    public bool Selected
    {
        get
        {
            return selected;
        }
    }

    void Start () 
    {
        LocalizeTitle();
    }

    public void LoadMyChapterButtons()
    {
        ChapterLoadManager.Instance.LoadChapterButtons(type);
        SelectMe();
    }

    void SelectMe()
    {
        // The direct parent must carry GameTypeButtonsParent, or this line throws; that call plays
        // the select sound, tints the top bar and deselects the other tabs.
        transform.parent.GetComponent<GameTypeButtonsParent>().Select(gameObject);

        smallFlag.SetActive(false);
        bigFlag_BG.SetActive(true);
        bigFlag_FG.SetActive(true);

        // Killing running icon tweens and snapping back to the stored rect makes repeated selects
        // animate from rest, up to local y 23 and scale 1.1 in 0.25 s.
        chapterIcon.GetComponent<RectTransform>().DOKill();

        chapterIcon.GetComponent<InitialRectVals>().ResetElement();
        chapterIcon.GetComponent<RectTransform>().DOLocalMoveY(23, 0.25f).SetEase(Ease.OutQuint);
        chapterIcon.GetComponent<RectTransform>().DOScale(goalScaleIcon, 0.25f).SetEase(Ease.OutBack);

        // The hidden Text fields serve only as font holders: the title takes the selected font
        // here and the unselected one in DeselectMe.
        myTitle.GetComponent<Text>().font = blindTextSelectedFont.font;
        selected = true;
    }

    void LocalizeTitle()
    {
        // Any other type keeps the authored title, while the four listed types get upper-cased
        // localized strings.
        switch (type)
        {
        case ChapterButtonsType.forms:
            myTitle.GetComponent<Text>().text = TextLocalization.GetText("puzzle.gametype.shapes").ToUpper ();
            break;
        case ChapterButtonsType.colors:
            myTitle.GetComponent<Text>().text = TextLocalization.GetText("puzzle.gametype.colors").ToUpper ();
            break;
        case ChapterButtonsType.numbers:
            myTitle.GetComponent<Text>().text = TextLocalization.GetText("puzzle.gametype.count").ToUpper ();
            break;
        case ChapterButtonsType.rebuild:
            myTitle.GetComponent<Text>().text = TextLocalization.GetText("puzzle.gametype.rebuild").ToUpper ();
            break;
        default:
            break;
        }
    }

    public void DeselectMe()
    {
        smallFlag.SetActive(true);
        bigFlag_BG.SetActive(false);
        bigFlag_FG.SetActive(false);

        chapterIcon.GetComponent<RectTransform>().DOKill();

        chapterIcon.GetComponent<InitialRectVals>().ResetElement();

        myTitle.GetComponent<Text>().font = blindTextUnselectedFont.font;
        selected = false;
    }
}
