using UnityEngine;

[System.Serializable]
public class LeverPair
{
	[SerializeField]
	public Lever lever;
	public MonoBehaviour script;
}

public class LeverManager : MonoBehaviour {

	public Lever[] levers;
	// Use this for initialization	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
