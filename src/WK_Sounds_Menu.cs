/// <summary>
/// The menu's sound effects.
/// </summary>
public class WK_Sounds_Menu : WK_Sounds<WK_Sounds_Menu, WK_Sounds_Menu.Menu>
{
	public enum Menu
	{
		ToPlayButton,
		ToTitleButton,
		FoldOpen,
		GroundTock,
		LevelClick,
		StartClick
	}
}
