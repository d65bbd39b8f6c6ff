/*
 * On Awake, collects managed garbage, waits one frame, then unloads unreferenced Unity assets.
 */
using UnityEngine;
using System.Collections;

public class GarbageCollection : MonoBehaviour
{
	void Awake ()
	{
		// The coroutine is started by name, so renaming DoGarbageCollect stops it from running.
		StartCoroutine ("DoGarbageCollect");
	}

	public IEnumerator DoGarbageCollect()
	{
		System.GC.Collect ();
		yield return null;
		Resources.UnloadUnusedAssets ();
	}
}
