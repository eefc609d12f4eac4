/// <summary>
/// Puzzle element setup as consists of shape, color and size of a puzzle element.
/// </summary>
using System;

[System.Serializable]
public class PuzzleElementSetup {
	public enum ElementShape {
		random = 0,	// Used for assembling random shapes. Only neccessary, if it is used together with predefined shapes.
		square = 1,
		triangle = 2,
		circle = 3,
		star = 4,
		ring = 5,
		cube = 6,
		cylinder = 7,
		triangle90D = 8,
		square4x1 = 9,
		square3x1 = 10,
		iceCream = 11,
		corner5 = 12,
		quader = 13,
		bridge = 14,
		pyramide = 15,
		sun = 16,
		moon = 17,
		cloud = 18,
		xShape = 19,
		heart = 20,
		nut = 21,
		squareHole = 22,
		circleHalf = 23,
		circleQuarter = 24,
		cone = 25,
		ringHalf = 26,
	};

	public enum ElementColor {
		random = 0,
		blue = 1,
		cyan = 2,
		green = 3,
		brown = 4,
		orange = 5,
		violet = 6,
		red = 7,
		toast = 8,
		skin = 9,
		white = 10,
		black = 11,
	};

	public enum ElementSize {
		casual = 0,
		small = 1,
		zero = 2,
		rebuild = 3,
	};

	public ElementShape shape;
	public ElementColor color;
	public ElementSize size;

	/// <summary>
	/// No range is enforced here; zero or negative values pass through as given.
	/// </summary>
	public int number;

	
	/// <summary>
	/// Unity serialization needs a parameterless constructor; fields start at random, random,
	/// casual and 0.
	/// </summary>
	public PuzzleElementSetup() {

	}
	
	/// <summary>
	/// Copies all four fields, including number; a copy compares and prints the same as its source.
	/// A null argument throws NullReferenceException.
	/// </summary>
	public PuzzleElementSetup (PuzzleElementSetup p) {
		shape = p.shape;
		color = p.color;
		size = p.size;
		number = p.number;
	}


	/// <summary>
	/// Leaves out number, so two setups that differ only in count print the same text.
	/// </summary>
	public override string ToString() {
		return string.Format("[PuzzleElementSetup: shape={0}, color={1}, size={2}]", shape, color, size);
	}

}
