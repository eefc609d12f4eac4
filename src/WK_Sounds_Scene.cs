/// <summary>
/// The puzzle sound effects of the menu and the chapters.
/// </summary>
public class WK_Sounds_Scene : WK_Sounds<WK_Sounds_Scene, WK_Sounds_Scene.PuzzleElement>
{
	public enum PuzzleElement
	{
		AchAppear,
		AchRiseUp,
		Bing05,
		CasualStageDone,
		ChapterFinish,
		SoftDone,
		SoftDoneTwo,
		SoftRise,
		StarPlopp
	}
}
