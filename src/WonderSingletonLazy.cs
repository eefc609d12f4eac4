/*
 * Creates the single instance of a subclass on first access. It instantiates a prefab found under
 * the Singletons resource folder by type name, or adds the component to a new bare GameObject when
 * there is no prefab. Awake then enforces one instance the same way the non-lazy singleton does.
 * Static fields are separate for each closed generic type, so each subclass has its own instance
 * and its own quit flag.
 */
using UnityEngine;

public abstract class WonderSingletonLazy<T> : MonoBehaviour where T : WonderSingletonLazy<T>
{
	private static string singletonPath = "Singletons/";

	[SerializeField]
	private SingletonType singletonType = SingletonType.GameSingleton;
	static private T _i;

	// Static, so it outlives the instance that OnDestroy clears during shutdown.
	protected static bool applicationQuitting = false;

	public static T I { get { return Instance; } }

	public static T Instance
	{
		get
		{

			if(applicationQuitting)
			{
				Debug.LogError(typeof(T) + " was accessed during application quit");
				return null;
			}

			if(_i != null)
				return _i;
			// typeof(T) converts to the full type name, so WK_Helper is looked up at
			// Singletons/WK_Helper.
			string path = singletonPath + typeof(T);
			T prefab = Resources.Load<T>(path);
			if(prefab != null)
			{
				T o = GameObject.Instantiate(prefab);
				_i = o;
				return o;
			}
			T q = new GameObject(typeof(T).ToString()).AddComponent<T>();
			_i = q;

			return q;
		}
	}

	void Awake()
	{
		// When the getter has already stored this object, Awake returns before the persistence and
		// AwakeSingleton steps.
		if(_i == this)
			return;
		
		if(_i != null && _i != this)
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

	protected virtual void OnDestroy()
	{
		if (_i == this)
		{
			_i = null;
		}
	}

	protected virtual void OnApplicationQuit()
	{ 
		applicationQuitting = true;
	}
}
