/// <summary>
/// Look of the menu and the chapters. Standart is 0, the theme of a fresh install (an absent
/// CURRENT_THEME key reads as 0); Christmas is index 1 in the theme references.
/// </summary>
public enum Theme
{
	Standart = 0,
	Christmas
}
