using UnityEngine;

/// <summary>
/// Sits on the root of a chapter's UI canvas (Resources "Singletons/UICanvas", made by the chapter's
/// PuzzleSceneManager). The back-to-menu delay button asks it to leave the chapter for the menu.
/// </summary>
public class UICanvasHandler : MonoBehaviour
{
	public void ForceBackToMenu()
	{
		// ExitChapter loads the menu once, however often the button fires before the scene changes.
		WonderSingleton<PuzzleSceneManager>.Instance.ExitChapter();
	}
}
