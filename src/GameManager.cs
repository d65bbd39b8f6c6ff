/*
 * Keeps this object alive across scene loads and initialises HOTween with overwrite management.
 */
using UnityEngine;
using Holoville.HOTween;

public class GameManager : MonoBehaviour {

	void Awake()
	{
        DontDestroyOnLoad(this);
	}

    void Start()
    {
        HOTween.Init(true, false, true);
        HOTween.EnableOverwriteManager(true);
    }
}
