using UnityEngine;

// Base of the scene-wide managers: Instance is the cached one or the one found in the scene, null when there is none.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
				instance = (T)FindObjectOfType (typeof(T));
			return instance;
		}
	}

	protected void Awake ()
	{
		if (instance == null)
			instance = this as T;
		Init ();
	}

	protected virtual void Init ()
	{
	}
}
