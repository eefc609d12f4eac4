using UnityEngine;

/// <summary>
/// Sits on the root of a chapter's UI canvas (Resources "Singletons/UICanvas"). The back-to-menu
/// delay button asks it to leave the chapter for the menu.
/// </summary>
public class UICanvasHandler : MonoBehaviour
{
	private bool leaving = false;

	public void ForceBackToMenu()
	{
		// The menu is loaded once, however often the button fires before the scene changes.
		if (leaving)
		{
			return;
		}
		leaving = true;

		if (WonderSingleton<PuzzleSceneManager>.Instance != null)
		{
			WonderSingleton<PuzzleSceneManager>.Instance.ExitChapter();
		}
		else
		{
			WonderSingletonLazy<LevelManager>.Instance.BackToLevelSelection();
		}
	}
}
