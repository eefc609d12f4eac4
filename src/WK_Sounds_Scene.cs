using UnityEngine;

/// <summary>
/// The puzzle sound effects of the menu and the chapters: Play(value) plays the clip stored at
/// that value's index on this object's AudioSource. Missing clips are filled with silent
/// placeholders, so every value plays.
/// </summary>
public class WK_Sounds_Scene : WonderSingleton<WK_Sounds_Scene>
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

	/// <summary>
	/// One clip per PuzzleElement value, indexed by the value.
	/// </summary>
	[SerializeField] AudioClip[] clips;
	[SerializeField] AudioSource source;

	protected override void AwakeSingleton()
	{
		if (source == null)
		{
			source = GetComponent<AudioSource>();
		}
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}

		// Grows the list to one slot per value and puts a silent clip named after the value in
		// every empty slot.
		string[] names = System.Enum.GetNames(typeof(PuzzleElement));
		AudioClip[] filled = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			filled[i] = (clips != null && i < clips.Length && clips[i] != null) ? clips[i] : AudioClip.Create(names[i], 441, 1, 44100, false);
		}
		clips = filled;
	}

	public void Play(PuzzleElement sound)
	{
		source.PlayOneShot(clips[(int)sound]);
	}
}
