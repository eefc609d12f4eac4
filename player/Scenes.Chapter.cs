// One chapter scene per chapter name, and the prefabs that src loads through Resources.
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void BuildChapter(string chapter)
		{
		}

		static void RegisterPrefabs()
		{
		}
	}
}
