using System.Collections;
using UnityEngine;
using SYSAZA.Menu;

// The opening logo: raises LogoEvent as it shows, IntroCompleteEvent when it is over.
public class Intro : MonoBehaviour
{
	public float duration = 4f;

	IEnumerator Start ()
	{
		Events.instance.Raise (new LogoEvent ());
		yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (duration));
		gameObject.SetActive (false);
		Events.instance.Raise (new IntroCompleteEvent ());
	}
}
