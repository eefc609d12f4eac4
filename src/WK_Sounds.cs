using UnityEngine;

/// <summary>
/// A set of sound effects: Play(value) plays the clip stored at that value's index on this
/// object's AudioSource. Missing clips are filled with silent placeholders, so every value plays.
/// </summary>
public abstract class WK_Sounds<T, TSound> : WonderSingleton<T> where T : WK_Sounds<T, TSound> where TSound : System.Enum
{
	/// <summary>
	/// One clip per sound value, indexed by the value.
	/// </summary>
	[SerializeField] AudioClip[] clips;
	AudioSource source;

	protected override void AwakeSingleton()
	{
		source = GetComponent<AudioSource>();
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}

		// Grows the list to one slot per value and puts a silent clip named after the value in
		// every empty slot.
		string[] names = System.Enum.GetNames(typeof(TSound));
		AudioClip[] filled = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			filled[i] = (clips != null && i < clips.Length && clips[i] != null) ? clips[i] : AudioClip.Create(names[i], 441, 1, 44100, false);
		}
		clips = filled;
	}

	public void Play(TSound sound)
	{
		source.PlayOneShot(clips[System.Convert.ToInt32(sound)]);
	}
}
