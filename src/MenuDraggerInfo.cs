using UnityEngine;

/// <summary>
/// Added to a menu drag object by MenuManager.RegisterMe; says which game type the object starts
/// when it is dropped on the play button.
/// </summary>
public class MenuDraggerInfo : MonoBehaviour
{
	public ChapterButtonsType Type = ChapterButtonsType.none;
}
