/*
 * Keeps one instance per subclass, set in Awake. Later copies destroy their whole GameObject, a
 * GameSingleton survives scene loads, and OnDestroy clears the reference. Instance stays null
 * until an object has awoken, so callers check it for null.
 */
using UnityEngine;

public enum SingletonType
{
	SceneSingleton,
	GameSingleton,
}

public abstract class WonderSingleton<T> : MonoBehaviour where T : WonderSingleton<T>
{
	[SerializeField]
	private SingletonType singletonType;
	static private T _i;
	public static bool AccessDesired = false;

	public static T Instance { get { return _i; } }

	void Awake()
	{
		if (_i != null && _i != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			_i = this as T;
			switch(singletonType)
			{
			case SingletonType.GameSingleton:
				DontDestroyOnLoad(this.gameObject);
				break;
			}
			AwakeSingleton();
		}
	}

	protected virtual void AwakeSingleton() {}

	/// <summary>
	/// Overrides must call this base method, or Instance keeps pointing at a destroyed object.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (_i == this)
		{
			_i = null;
		}
	}
}
