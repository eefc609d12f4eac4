using System;
using System.Collections.Generic;
using AlvitroSDK;
using UnityEngine;

/// <summary>
/// Menu singleton that reads the chapter list, hands the chapter order, stage counts and locked
/// chapters to LevelManager, and fills the parent screen with one tile per chapter of the chosen
/// game type.
/// </summary>
public class ChapterLoadManager : WonderSingleton<ChapterLoadManager>
{
	/// <summary>
	/// Resources path of the chapter list: one chapter a line in play order,
	/// "&lt;name&gt; &lt;stage count&gt; &lt;difficulty 1-4&gt; &lt;free|locked&gt;", e.g. "Forms_1 10 1 free".
	/// Empty lines and lines starting with '#' are skipped.
	/// </summary>
	public const string CHAPTER_LIST_PATH = "ChapterList";

	/// <summary>
	/// A tile with ChapterContent whose Button calls ChapterContent.LoadChapter; copied once per
	/// chapter into chapterButtonsParent.
	/// </summary>
	[SerializeField] GameObject chapterButtonTemplate;
	[SerializeField] Transform chapterButtonsParent;
	/// <summary>
	/// Optional logos by chapter index in the list; a tile without one keeps the template's logo.
	/// </summary>
	[SerializeField] Sprite[] chapterLogos;

	private class ChapterInfo
	{
		public string name;
		public int stageCount;
		public int difficulty;
		public bool free;
	}

	private List<ChapterInfo> chapters = new List<ChapterInfo>();
	private List<ChapterContent> currentButtons = new List<ChapterContent>();
	private List<ChapterInfo> currentButtonInfos = new List<ChapterInfo>();
	private ChapterButtonsType currentType = ChapterButtonsType.none;
	private bool buttonsShown = false;
	private bool isPremium;

	protected override void AwakeSingleton()
	{
		ReadChapterList();
	}

	void Start()
	{
		// Tiles follow a purchase or sign-in within a second, like the menu's buy button.
		isPremium = AlvitroHelper.IsPremiumAccount;
		InvokeRepeating("UpdateLocks", 1.0f, 1.0f);
	}

	/// <summary>
	/// The chapter names of the chapter list, in play order.
	/// </summary>
	public static List<string> ChapterNames()
	{
		return ParseChapterList().ConvertAll(info => info.name);
	}

	private static List<ChapterInfo> ParseChapterList()
	{
		List<ChapterInfo> chapters = new List<ChapterInfo>();
		TextAsset list = Resources.Load<TextAsset>(CHAPTER_LIST_PATH);
		if (list == null)
		{
			Debug.LogError("Chapter list not found in Resources: " + CHAPTER_LIST_PATH);
			return chapters;
		}

		foreach (string rawLine in list.text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}

			string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			ChapterInfo info = new ChapterInfo();
			if (parts.Length < 4 || !int.TryParse(parts[1], out info.stageCount) || !int.TryParse(parts[2], out info.difficulty))
			{
				Debug.LogError("Chapter list line skipped: " + line);
				continue;
			}
			info.name = parts[0];
			info.free = parts[3] == "free";
			chapters.Add(info);
		}
		return chapters;
	}

	private void ReadChapterList()
	{
		chapters = ParseChapterList();
		string[] names = new string[chapters.Count];
		int[] stageCounts = new int[chapters.Count];
		for (int i = 0; i < chapters.Count; i++)
		{
			names[i] = chapters[i].name;
			stageCounts[i] = chapters[i].stageCount;
		}

		LevelManager levelManager = WonderSingletonLazy<LevelManager>.Instance;
		// LevelManager outlives the menu; the locks are handed over once per LevelManager, so menu
		// visits do not add them again.
		bool firstHandOver = levelManager.AllChaptersInOrder == null;
		levelManager.AllChaptersInOrder = names;
		levelManager.MaxStageCounts = stageCounts;

		if (firstHandOver)
		{
			foreach (ChapterInfo info in chapters)
			{
				if (!info.free)
				{
					levelManager.AddLockedChapter(info.name);
				}
			}
		}
	}

	/// <summary>
	/// Replaces the tiles with those of the given type, each showing its saved progress.
	/// </summary>
	public void LoadChapterButtons(ChapterButtonsType type)
	{
		currentType = type;
		FillButtons();
	}

	/// <summary>
	/// Brings back the tiles of the last chosen type after DisappearAllSmoothly; tiles already
	/// shown stay as they are.
	/// </summary>
	public void ShowCurrentChapterButtons()
	{
		if (buttonsShown || currentType == ChapterButtonsType.none)
		{
			return;
		}
		FillButtons();
	}

	public void DisappearAllSmoothly()
	{
		foreach (ChapterContent button in currentButtons)
		{
			if (button != null && button.gameObject.activeInHierarchy)
			{
				button.DisAppearSmoothly();
			}
		}
		buttonsShown = false;
	}

	public string FirstChapterForms()
	{
		return FirstChapterOfType(ChapterButtonsType.forms);
	}

	public string FirstChapterColors()
	{
		return FirstChapterOfType(ChapterButtonsType.colors);
	}

	public string FirstChapterNumbers()
	{
		return FirstChapterOfType(ChapterButtonsType.numbers);
	}

	public string FirstChapterRebuild()
	{
		return FirstChapterOfType(ChapterButtonsType.rebuild);
	}

	/// <summary>
	/// An empty string when the list has no chapter of that type.
	/// </summary>
	private string FirstChapterOfType(ChapterButtonsType type)
	{
		string typeName = TypeName(type);
		if (typeName != null)
		{
			foreach (ChapterInfo info in chapters)
			{
				if (info.name.Contains(typeName))
				{
					return info.name;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// The word chapter names of a type contain, as LevelManager and ChapterContent match them.
	/// </summary>
	private static string TypeName(ChapterButtonsType type)
	{
		switch (type)
		{
		case ChapterButtonsType.forms:
			return "Forms";
		case ChapterButtonsType.colors:
			return "Colors";
		case ChapterButtonsType.numbers:
			return "Numbers";
		case ChapterButtonsType.rebuild:
			return "Rebuild";
		default:
			return null;
		}
	}

	private void FillButtons()
	{
		ClearButtons();

		string typeName = TypeName(currentType);
		if (typeName == null)
		{
			return;
		}

		for (int i = 0; i < chapters.Count; i++)
		{
			ChapterInfo info = chapters[i];
			if (!info.name.Contains(typeName))
			{
				continue;
			}

			GameObject tile = Instantiate(chapterButtonTemplate, chapterButtonsParent);
			tile.name = "ChapterButton_" + info.name;
			tile.SetActive(true);

			// The saved stage is the next stage to play, so stage count over stage count is a
			// finished chapter.
			int stage = PlayerPrefs.GetInt(info.name + "_currentStage", 0);
			float progress = info.stageCount > 0 ? Mathf.Clamp01((float)stage / info.stageCount) : 0.0f;
			bool paid = info.free || AlvitroHelper.IsPremiumAccount;
			bool finished = progress >= 1.0f;
			bool onceFinished = PlayerPrefs.GetInt(info.name + "_onceFinished", 0) == 1;
			Sprite logo = (chapterLogos != null && i < chapterLogos.Length) ? chapterLogos[i] : null;

			ChapterContent content = tile.GetComponent<ChapterContent>();
			content.SetChapterContent(info.name, progress, paid, finished, logo, stage, onceFinished, info.difficulty);

			currentButtons.Add(content);
			currentButtonInfos.Add(info);
		}

		buttonsShown = true;
	}

	private void ClearButtons()
	{
		foreach (ChapterContent button in currentButtons)
		{
			if (button != null)
			{
				button.gameObject.SetActive(false);
				Destroy(button.gameObject);
			}
		}
		currentButtons.Clear();
		currentButtonInfos.Clear();
	}

	private void UpdateLocks()
	{
		bool isPremiumNow = AlvitroHelper.IsPremiumAccount;
		if (isPremiumNow == isPremium)
		{
			return;
		}
		isPremium = isPremiumNow;

		for (int i = 0; i < currentButtons.Count; i++)
		{
			if (currentButtons[i] == null)
			{
				continue;
			}
			if (isPremium)
			{
				currentButtons[i].UnlockButton();
			}
			else if (!currentButtonInfos[i].free)
			{
				currentButtons[i].LockButton();
			}
		}
	}
}
