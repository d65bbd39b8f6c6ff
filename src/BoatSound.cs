using UnityEngine;

// The boat's rowing sound: BoatStatus(true) loops it while the player is in the boat, false stops it.
public class BoatSound : MonoBehaviour
{
	public AudioSource rowing;
	public bool inBoat;

	void Awake()
	{
		if (rowing == null) rowing = GetComponent<AudioSource>();
	}

	public void BoatStatus(bool inBoat)
	{
		this.inBoat = inBoat;
		if (rowing == null) return;
		if (inBoat)
		{
			rowing.loop = true;
			if (!rowing.isPlaying) rowing.Play();
		}
		else rowing.Stop();
	}
}
