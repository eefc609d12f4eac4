using UnityEngine;

/// <summary>
/// A puzzle piece: carries the setup (shape, colour, size, number) it was made from. The menu's
/// play button is one too; PuzzleElementFactory.GetElement builds them in code.
/// </summary>
public class PuzzleElement : MonoBehaviour
{
	[SerializeField] PuzzleElementSetup elementSetup = new PuzzleElementSetup();

	public PuzzleElementSetup ElementSetup
	{
		get { return elementSetup; }
		set { elementSetup = value; }
	}
}
