/// <summary>
/// The four game types of the chapters and of the menu drag objects; none is no type.
/// </summary>
public enum ChapterButtonsType
{
	none,
	forms,
	colors,
	numbers,
	rebuild
}
