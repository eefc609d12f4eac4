/*
 * Keeps scene navigation, chapter progress and shape-unlock state in one lazily created singleton,
 * and stores most of that state in PlayerPrefs. Chapter flow depends on allChaptersInOrder and
 * maxStageCounts, which are parallel arrays assigned through their properties, and on
 * lockedChapters, which AddLockedChapter fills. The AutoLoad methods read a saved chapter, swap a
 * locked one for a free chapter of the same type, and then load its scene. If no free chapter
 * exists, they return the player to LevelSelection with a paywall flag. Achievement shapes are
 * split between an available list and a locked list, built once through SetupAchievements from
 * AwakeSingleton and saved as a semicolon-joined string, while stage theme effects fade in or out
 * only under the Christmas theme.
 */
using System;
using System.Collections.Generic;
using AlvitroSDK;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : WonderSingletonLazy<LevelManager>
{

    public enum GeneralLevel
    {
        LevelSelection
    }

	//CURRENT THEME
	public const string CURRENT_THEME_KEY = "CURRENT_THEME";
	public Theme CurrentTheme
	{
		// Stored as an int under CURRENT_THEME_KEY; when the key is absent GetInt returns 0, so
		// the theme falls back to the enum member with value 0.
		get{ return (Theme)PlayerPrefs.GetInt(CURRENT_THEME_KEY); }
		set{ PlayerPrefs.SetInt(CURRENT_THEME_KEY, (int)value); }
	}

	/// <summary>
	/// Instantiated at most once by LoadThemeAssetsStage; stageThemeControl is that object's
	/// StageThemeControl component and stays null when loading failed.
	/// </summary>
	private GameObject themeAssetsStage;
	private StageThemeControl stageThemeControl;


    //STAGES
    public int currentStage;
    /// <summary>
    /// Set by LoadChapterAtStage(string, int) before a scene load, and reset to 0 by GameFinished,
    /// BackToLevelSelection and ResetProgress.
    /// </summary>
    public int CurrentStage { get { return currentStage; } set { currentStage = value; } }

    private bool comingFromGame = false;
    /// <summary>
    /// Set to true on both routes back to LevelSelection; showPaywallAtSceneStart is true only when
    /// GameFinished ran with FinishReason.notPaid.
    /// </summary>
    public bool ComingFromGame { get { return comingFromGame; } set { comingFromGame = value; } }

    public bool showPaywallAtSceneStart;


    /// <summary>
    /// Indexed by the same positions as AllChaptersInOrder, so both arrays must share order and
    /// length.
    /// </summary>
    public int[] maxStageCounts;
    public int[] MaxStageCounts { get { return maxStageCounts; } set { maxStageCounts = value; } }


    //CHAPTERS
    private string[] allChaptersInOrder;
    /// <summary>
    /// Must be assigned before any chapter lookup: GetNextFreeChapterOfSameType and
    /// LoadChapterPerParentButton index it without a null check, while AutoLoadNextChapter does
    /// nothing when it is null.
    /// </summary>
    public string[] AllChaptersInOrder { get { return allChaptersInOrder; } set { allChaptersInOrder = value; } }

    //Theme
    public GameObject currentStageThemeButton;

    [HideInInspector]
    public GameObject UI;

    private bool alreadyFreeGifted;
    private bool sessionStarted;
    private int stagesCount;


    public void CreateThemeSwitchButton()
    {
        // Each call instantiates fresh copies of both prefabs and replaces the stored references,
        // so earlier instances are no longer reachable from here.
        currentStageThemeButton = Instantiate(Resources.Load("ThemeAssets/ThemeButton", typeof(GameObject))) as GameObject;
        UI = Instantiate(Resources.Load("Singletons/UICanvas", typeof(GameObject))) as GameObject;
    }


    public void HideCurrentStageThemeButton()
    {
        // The null checks let Hide and Show run before CreateThemeSwitchButton has been called, or
        // after the objects were destroyed, without throwing.
        if (currentStageThemeButton != null)
        {
            currentStageThemeButton.GetComponent<ThemeButtonAppearance>().MoveOut();
        }
        if (UI != null)
        {
            UI.GetComponent<AlvitroControlButtonAppearance>().MoveOut();
        }
    }

    public void ShowCurrentStageThemeButton()
    {
        if (currentStageThemeButton != null)
        {
            currentStageThemeButton.GetComponent<ThemeButtonAppearance>().MoveIn(0f);
        }
        if (UI != null)
        {
            UI.GetComponent<AlvitroControlButtonAppearance>().MoveIn();
        }
    }

 	public void LoadThemeAssetsStage() {
		Debug.Log("Loading Theme Assets Stage ----------------------------------------------------------" + CurrentTheme);
		// Returns early once the stage exists, so repeated calls reuse the same instance.
		if(themeAssetsStage != null) return;
		themeAssetsStage = Instantiate(Resources.Load("ThemeAssets/Theme_Assets_Stage", typeof(GameObject))) as GameObject;
		
		if(themeAssetsStage != null){
			stageThemeControl = themeAssetsStage.GetComponent<StageThemeControl>();
		}else{
			Debug.Log("Theme Assets Stage not Loaded or Not Found");
		}
	}
	public void ShowStageThemeAssets(bool showCanvas, bool showForeground, bool useSlowBackgroundSnow = false){
		// Effects fade only when the theme is Christmas and LoadThemeAssetsStage has found a
		// StageThemeControl; in every other case the call does nothing.
		if(stageThemeControl != null && CurrentTheme == Theme.Christmas){

			stageThemeControl.FadeParticlesAlpha(true, showForeground, useSlowBackgroundSnow);
			if(showCanvas) stageThemeControl.FadeCanvas (true);
		}
	}
	/// <summary>
	/// Mirrors ShowStageThemeAssets: here a true showCanvas fades the canvas out rather than in,
	/// and slow background snow is always off.
	/// </summary>
	public void HideStageThemeAssets(bool showCanvas, bool showForeground){
		if(stageThemeControl != null && CurrentTheme == Theme.Christmas){
			stageThemeControl.FadeParticlesAlpha(false, showForeground, false);
			if(showCanvas) 	stageThemeControl.FadeCanvas (false);
		}
	}



    // LoadChapterAtStage() is only called from the different chapter buttons.
    // It loads whatever the name of the scene is.
    public void LoadChapterAtStage(GeneralLevel levelToLoad)
    {
        SceneManager.LoadScene(levelToLoad.ToString());
    }

    // called from chapter loader
    public void LoadChapterAtStage(string levelToLoad, int stage)
    {
        // The stage is recorded on the singleton before the scene load is requested; the routes
        // back to LevelSelection reset it to 0 instead.
        currentStage = stage;
        Debug.Log("Setting CurrentStage At " + stage);
        SceneManager.LoadScene(levelToLoad);
    }


    public void SaveCurrentChapter(string currentChapter)
    {
        // Each keyword is tested separately, so a name containing several keywords is saved under
        // every matching key, and a name containing none of them is not saved at all.
        if (currentChapter.Contains("Forms"))
        {
            PlayerPrefs.SetString("_lastChapterForms", currentChapter);
        }
        if (currentChapter.Contains("Colors"))
        {
            PlayerPrefs.SetString("_lastChapterColors", currentChapter);
        }
        if (currentChapter.Contains("Numbers"))
        {
            PlayerPrefs.SetString("_lastChapterNumbers", currentChapter);
        }
        if (currentChapter.Contains("Rebuild"))
        {
            PlayerPrefs.SetString("_lastChapterRebuild", currentChapter);
        }
    }

    //called from home screen 
    public void AutoLoadLastFormsChapter()
    {

        string name = string.Empty;
        int stage = 0;

        // A name saved by SaveCurrentChapter takes priority; only when no name was ever saved does
        // it fall back to the first Forms chapter from ChapterLoadManager.
        if (PlayerPrefs.HasKey("_lastChapterForms"))
        {
            name = PlayerPrefs.GetString("_lastChapterForms");
        }
        else
        {
            name = ChapterLoadManager.Instance.FirstChapterForms();
            stage = 0;
        }

        // Premium accounts load a locked chapter directly. Other players get the next unlocked
        // chapter of the same type, searched forward and then wrapping to the start, or an empty
        // string when every one is locked.
        if (lockedChapters.Contains(name) && !AlvitroHelper.IsPremiumAccount)
        {
            name = GetNextFreeChapterOfSameType(name);
        }

        // An empty name means no free Forms chapter exists, so instead of loading a scene the
        // player is sent to LevelSelection with the paywall flag.
        if (name.Length == 0)
        {
            Debug.LogError("Error - There is no free level!");
            GameFinished(FinishReason.notPaid);           
            return;
        }

        LoadChapterAtStage(name, stage);
    }

    public void AutoLoadLastColorsChapter()
    {

        string name = string.Empty;
        int stage = 0;

        // Same flow as AutoLoadLastFormsChapter, using the Colors key and ChapterLoadManager's
        // first Colors chapter.
        if (PlayerPrefs.HasKey("_lastChapterColors"))
        {
            name = PlayerPrefs.GetString("_lastChapterColors");
        }
        else
        {
            name = ChapterLoadManager.Instance.FirstChapterColors();
            stage = 0;
        }

        if (lockedChapters.Contains(name) && !AlvitroHelper.IsPremiumAccount)
        {
            name = GetNextFreeChapterOfSameType(name);
        }

        if (name.Length == 0)
        {
            Debug.LogError("Error - There is no free level!");
            GameFinished(FinishReason.notPaid);
            return;
        }

        LoadChapterAtStage(name, stage);
    }

    public void AutoLoadLastNumbersChapter()
    {
        string name = string.Empty;
        int stage = 0;

        // Same flow as AutoLoadLastFormsChapter, using the Numbers key and ChapterLoadManager's
        // first Numbers chapter.
        if (PlayerPrefs.HasKey("_lastChapterNumbers"))
        {
            name = PlayerPrefs.GetString("_lastChapterNumbers");
        }
        else
        {
            name = ChapterLoadManager.Instance.FirstChapterNumbers();
            stage = 0;
        }

        if (lockedChapters.Contains(name) && !AlvitroHelper.IsPremiumAccount)
        {
            name = GetNextFreeChapterOfSameType(name);
        }

        if (name.Length == 0)
        {
            Debug.LogError("Error - There is no free level!");
            GameFinished(FinishReason.notPaid);
            return;
        }

        LoadChapterAtStage(name, stage);
    }

    public void AutoLoadLastRebuildChapter()
    {
        string name = string.Empty;
        int stage = 0;

        // Same flow as AutoLoadLastFormsChapter, using the Rebuild key and ChapterLoadManager's
        // first Rebuild chapter.
        if (PlayerPrefs.HasKey("_lastChapterRebuild"))
        {
            name = PlayerPrefs.GetString("_lastChapterRebuild");
        }
        else
        {
            name = ChapterLoadManager.Instance.FirstChapterRebuild();
            stage = 0;
        }

        if (lockedChapters.Contains(name) && !AlvitroHelper.IsPremiumAccount)
        {
            name = GetNextFreeChapterOfSameType(name);
        }

        if (name.Length == 0)
        {
            Debug.LogError("Error - There is no free level!");
            GameFinished(FinishReason.notPaid);
            return;
        }

        LoadChapterAtStage(name, stage);

    }

	/// <summary>
	/// Filled only through AddLockedChapter; duplicates are allowed and do not change the result of
	/// the Contains checks.
	/// </summary>
	private List<string> lockedChapters = new List<string>();
    
    /// <summary>
    /// Finds another unlocked chapter whose name contains the same type prefix as currentChapter.
    /// The prefix is the text before the first underscore, so a name without one makes Substring
    /// throw. The search runs forward from the current index, then from the start up to and
    /// including the current index, and returns the first unlocked match or an empty string.
    /// Example: with the order Forms_1, Colors_1, Forms_2, Forms_3, where Forms_2 and Forms_3 are
    /// locked and the current chapter is Forms_2, the forward pass finds only the locked Forms_3
    /// and the second pass returns Forms_1.
    /// </summary>
    private string GetNextFreeChapterOfSameType (string currentChapter)
    {
        // If currentChapter is not in the array, IndexOf gives -1, so the forward scan covers the
        // whole array from index 0 and the second pass covers nothing.
        int id = System.Array.IndexOf(allChaptersInOrder, currentChapter);

        string type = currentChapter.Substring(0, currentChapter.IndexOf("_"));
        string name = string.Empty;
        
		//look for free chapter ahead
		for (int i = id + 1 ; i < allChaptersInOrder.Length; i++) {
			if(allChaptersInOrder[i].Contains(type) && !lockedChapters.Contains(allChaptersInOrder[i])){
				name = allChaptersInOrder[i];
				break;
			}
		}

		//look for free chapter backwards - if no chapter ahead found
		if(name.Length == 0){
			for (int i = 0 ; i <= id; i++) {
				if(allChaptersInOrder[i].Contains(type) && !lockedChapters.Contains(allChaptersInOrder[i])){
					name = allChaptersInOrder[i];
					break;
				}
			}
		}

        return name;
    }

    public void SetCurrentAsOnceFinished(string currentChapter)
    {
        // The key is the chapter name plus a fixed suffix; only the value 1 is ever written.
        PlayerPrefs.SetInt(currentChapter + "_onceFinished", 1);
    }

	private bool NextChapterPurchased(string _name){
      
        // The result depends solely on the premium flag; the chapter name has no effect on it.
        if (AlvitroHelper.IsPremiumAccount)
        {
			return true;
         }

        return false;    
	}

    public void AutoLoadNextChapter(string currentChapter)
    {
        

        // Without a chapter order nothing happens and no scene is loaded.
        if (allChaptersInOrder != null)
        {
            // One past the current chapter's index; if currentChapter is missing, IndexOf gives -1
            // and theId becomes 0, so the first chapter is treated as the next one.
            int theId = System.Array.IndexOf(allChaptersInOrder, currentChapter) + 1;

            
           
            // When the last chapter is finished, a free player has the next free chapter of the
            // same type saved as the resume point and goes to the paywall. A premium player
            // instead sees an achievement with a blue circle element and restarts at the first
            // chapter in the order.
            if (theId >= allChaptersInOrder.Length)
            {
                if (!AlvitroHelper.IsPremiumAccount)
                {
                    SaveCurrentChapter(GetNextFreeChapterOfSameType(currentChapter));
                    GameFinished(FinishReason.notPaid);
                }
                else
                {
                    GameObject refObject = PuzzleElementFactory.Instance.GetElement(new PuzzleElementSetup { shape = PuzzleElementSetup.ElementShape.circle }, true);
                    PuzzleElementFactory.Instance.SetChapterSprites(refObject, ChapterButtonsType.forms, 0.3f, 0.5f);
                    PuzzleElementFactory.Instance.SetMaterialValsByColorKey3D(refObject.GetComponentInChildren<MeshRenderer>().material, PuzzleElementSetup.ElementColor.blue);

                    PuzzleSceneManager.Instance.InitiateAchievement(false, refObject, () =>
                    {
                        LoadChapterAtStage(allChaptersInOrder[0], 0);
                    });
                    
                }

                return;
            }

            string nextChapterName = allChaptersInOrder[theId];

            // Because NextChapterPurchased is false for every non-premium account, a free player
            // always ends here when a next chapter exists. That chapter is saved as the resume
            // point for its type before the paywall is shown.
            if (!NextChapterPurchased(nextChapterName))
            {
                SaveCurrentChapter(nextChapterName);
                GameFinished(FinishReason.notPaid);
                return;
            }




            int stage = 0;


            if (PlayerPrefs.HasKey(nextChapterName + "_currentStage"))
            {
                if (PlayerPrefs.GetInt(nextChapterName + "_currentStage") < maxStageCounts[theId])
                {
                    stage = 0;
                }
            }

            // This is the type prefix of the finished chapter; a next chapter that does not
            // contain it starts a new type, and an achievement animation is shown before it loads.
            string _type = currentChapter.Substring(0, currentChapter.IndexOf("_"));

            if (!allChaptersInOrder[theId].Contains(_type))
            {
                ChapterButtonsType typePara = ChapterButtonsType.none;
                PuzzleElementSetup setup = new PuzzleElementSetup { shape = PuzzleElementSetup.ElementShape.circle };

                // The colour and button sprites follow the keyword in the next chapter's name:
                // blue for Forms, orange for Colors, green for Numbers, red for Rebuild. A name
                // with none of these keeps ChapterButtonsType.none and the setup's default colour.
                if (nextChapterName.Contains("Forms"))
                {
                    typePara = ChapterButtonsType.forms;
                    setup.color = PuzzleElementSetup.ElementColor.blue;
                }
                else if (nextChapterName.Contains("Colors"))
                {
                    typePara = ChapterButtonsType.colors;
                    setup.color = PuzzleElementSetup.ElementColor.orange;
                }
                else if (nextChapterName.Contains("Numbers"))
                {
                    typePara = ChapterButtonsType.numbers;
                    setup.color = PuzzleElementSetup.ElementColor.green;
                }
                else if (nextChapterName.Contains("Rebuild"))
                {
                    typePara = ChapterButtonsType.rebuild;
                    setup.color = PuzzleElementSetup.ElementColor.red;
                }
                


                GameObject refObject = PuzzleElementFactory.Instance.GetElement(setup, true);
                PuzzleElementFactory.Instance.SetChapterSprites(refObject, typePara, 0.3f, 0.5f);
              

                // The scene load runs inside the callback handed to InitiateAchievement rather
                // than right away.
                PuzzleSceneManager.Instance.InitiateAchievement(false, refObject, () => 
                {
                    
                    LoadChapterAtStage(nextChapterName, stage);
                });
            }
            else
            {
                LoadChapterAtStage(nextChapterName, stage);
            }

           
        }
    }

    public void UpdateProgress(string currentChapter, int value)
    {
        Debug.Log("Saving Stage Value: " + value);
        // Stored under the chapter name plus "_currentStage", the same key AutoLoadNextChapter
        // checks for the next chapter.
        PlayerPrefs.SetInt(currentChapter + "_currentStage", value);
    }

    public void ResetProgress(string currentChapter)
    {
        Debug.Log("Reset Progress Called");
        CurrentStage = 0;
        PlayerPrefs.SetInt(currentChapter + "_currentStage", 0);
    }

    public void LoadChapterPerParentButton(string _chapterToLoad, int _stageToLoad)
    {
        // The chapter must be in the order array; otherwise iD is -1 and the index on the next
        // line throws.
        int iD = System.Array.IndexOf(allChaptersInOrder, _chapterToLoad);
        LoadChapterAtStage(allChaptersInOrder[iD], _stageToLoad);
    }

    private void GameFinished(FinishReason reason)
    {
        CurrentStage = 0;       
        comingFromGame = true;       
        // Only a notPaid finish requests the paywall; BackToLevelSelection always clears the flag.
        showPaywallAtSceneStart = (reason == FinishReason.notPaid);
        SceneManager.LoadScene("LevelSelection");
    }
    public void BackToLevelSelection()
    {
        CurrentStage = 0;
        comingFromGame = true;
        showPaywallAtSceneStart = false;
        SceneManager.LoadScene("LevelSelection");
    }

    public void AddLockedChapter(string chapterName)
    {
        lockedChapters.Add(chapterName);
    }

    /// <summary>
    /// Counts every call as one finished stage and reports whether that stage grants a shape
    /// achievement. It does so when the count is a multiple of achievementInterval and above 2,
    /// locked shapes remain, and the player is premium or has not yet used the free achievement.
    /// With the interval of 5, the fifth, tenth and fifteenth calls qualify; a free player gets
    /// only the first of these, because the flag is then set to 1. stagesCount is a plain field, so
    /// it starts at 0 for each instance and is not saved.
    /// </summary>
    public bool IsAchievementStage()
    {
        stagesCount++;
        int infoFreeAchievedToday = PlayerPrefs.GetInt(ppFreeAchievement);
        bool achievement = false;
        bool oldSavePoint = (stagesCount % achievementInterval == 0) && stagesCount > 2 && lockedShapes.Count > 0;
        bool achievementAllowed = AlvitroHelper.IsPremiumAccount || infoFreeAchievedToday == 0;

        if (oldSavePoint && achievementAllowed)
        {
            achievement = true;
            if (!AlvitroHelper.IsPremiumAccount) PlayerPrefs.SetInt(ppFreeAchievement, 1);
        }
        return achievement; 
    }


    public PuzzleElementSetup.ElementShape[] LockedShapes
    {
        // ToArray returns a new array, so callers cannot change the locked list through this
        // property.
        get { return lockedShapes.ToArray(); }
    }

    //achievent element mechanic

    private int achievementInterval = 5;
    /// <summary>
    /// shapesAvailable and lockedShapes divide the shapes between them: every move in
    /// AddPlayerAvailableShapes and AddUnlockedShapes removes a shape from one list and adds it to
    /// the other.
    /// </summary>
    private List<PuzzleElementSetup.ElementShape> shapesAvailable = new List<PuzzleElementSetup.ElementShape>();
    private List<PuzzleElementSetup.ElementShape> lockedShapes = new List<PuzzleElementSetup.ElementShape>();

    private string separator = ";";

    /// <summary>
    /// ppAchievement holds the available shapes as enum names, each followed by separator;
    /// ppFreeAchievement holds 0 or 1 for whether a free player's single achievement has been used.
    /// </summary>
    private string ppAchievement = "_unlockedShapes";
    private string ppFreeAchievement = "_achievedOneFreeGift";
    

    protected override void AwakeSingleton()
    {
        SetupAchievements();
    }

    public void SetupAchievements()
    {
        // The guard builds the lists once per instance; without it, a second call would append
        // duplicate shapes to both lists.
        if (!sessionStarted)
        {
            // Order matters: both default lists must exist before AddPlayerAvailableShapes moves
            // saved shapes from locked to available.
            SetupAvailableShapes();
            SetupLockedShapes();
            AddPlayerAvailableShapes();

            if (!PlayerPrefs.HasKey(ppFreeAchievement))
            {
                // The flag is created only when absent, so a free achievement already used stays
                // marked as used.
                PlayerPrefs.SetInt(ppFreeAchievement, 0);
            }


            Debug.Log("Unlocked Shapes: " + PlayerPrefs.GetString(ppAchievement));
            Debug.Log("Session Started");
            sessionStarted = true;
        }
        
    }


    /// <summary>
    /// Rebuilds the default lists of 5 available and 20 locked shapes in memory only; the saved
    /// string in PlayerPrefs is left unchanged, and clearing first keeps the lists from doubling.
    /// </summary>
    public void ResetAchievements()
    {
        shapesAvailable.Clear();
        lockedShapes.Clear();
        SetupAvailableShapes();
        SetupLockedShapes();
    }


    void SetupAvailableShapes()
    {
        // ELEMENTARY
        shapesAvailable.Add(PuzzleElementSetup.ElementShape.square);
        shapesAvailable.Add(PuzzleElementSetup.ElementShape.triangle);
        shapesAvailable.Add(PuzzleElementSetup.ElementShape.ring);
        shapesAvailable.Add(PuzzleElementSetup.ElementShape.star);
        shapesAvailable.Add(PuzzleElementSetup.ElementShape.cube);
    }

    void SetupLockedShapes()
    {
        // ACHIEVEMENTS
        lockedShapes.Add(PuzzleElementSetup.ElementShape.bridge);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.circle);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.cloud);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.corner5);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.moon);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.pyramide);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.heart);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.iceCream);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.xShape);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.cylinder);

        //PREMIUM

        lockedShapes.Add(PuzzleElementSetup.ElementShape.quader);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.square3x1);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.sun);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.triangle90D);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.circleHalf);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.nut);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.cone);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.circleQuarter);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.squareHole);
        lockedShapes.Add(PuzzleElementSetup.ElementShape.ringHalf);
    }

    void AddPlayerAvailableShapes()
    {
        if (PlayerPrefs.HasKey(ppAchievement))
        {
            Debug.Log("reading save line achievements");
            string saveLine = PlayerPrefs.GetString(ppAchievement);
            // Splitting yields an empty last entry after the trailing separator.
            string[] data = saveLine.Split(separator.ToCharArray());

            foreach (string s in data)
            {
                // Entries of two characters or fewer are skipped, which drops the empty last
                // entry; Enum.Parse throws on any name that is not an ElementShape member.
                if (s.Length > 2)
                {
                    PuzzleElementSetup.ElementShape shape = (PuzzleElementSetup.ElementShape)Enum.Parse(typeof(PuzzleElementSetup.ElementShape), s);
                    // Only shapes that are still locked move, so the default shapes stored in the
                    // string and any repeated names are ignored.
                    if (!shapesAvailable.Contains(shape) && lockedShapes.Contains(shape))
                    {
                        shapesAvailable.Add(shape);
                        lockedShapes.Remove(shape);
                    }
                }
            }
        }
        else
        {
            // On first run the default available shapes are saved, giving
            // "square;triangle;ring;star;cube;".
            Debug.Log("creating new save line achievements");
            string saveLine = string.Empty;
            foreach (PuzzleElementSetup.ElementShape shape in shapesAvailable)
            {
                saveLine += shape.ToString() + separator;
            }

            PlayerPrefs.SetString(ppAchievement, saveLine);
        }
    }

    public void AddUnlockedShapes(PuzzleElementSetup.ElementShape shapeToAdd)
    {
        // Unlocking a shape that is already available, or that is in neither list, changes
        // nothing, but the save string is rewritten from shapesAvailable either way. Example:
        // unlocking heart on a fresh save appends "heart;" after "cube;".
        if (!shapesAvailable.Contains(shapeToAdd) && lockedShapes.Contains(shapeToAdd))
        {
            shapesAvailable.Add(shapeToAdd);
            lockedShapes.Remove(shapeToAdd);
        }

        // save current unlocked shapes
        string saveLine = string.Empty;
        foreach (PuzzleElementSetup.ElementShape shape in shapesAvailable)
        {
            saveLine += shape.ToString() + separator;
        }

        PlayerPrefs.SetString(ppAchievement, saveLine);
    }
}
