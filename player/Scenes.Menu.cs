// The menu scene "LevelSelection".
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static void BuildMenu()
		{
			SdkObject();
		}
	}
}
