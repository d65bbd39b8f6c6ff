/*
 * About frameRate times a second, sets the global _Noise to game time plus a random offset between
 * -1 and 1. It can also send the game time as _ScriptTime every step.
 */
using UnityEngine;

public class SetShaderRandom : MonoBehaviour {

	float second;
	public float frameRate = 12f;
	public bool sendScriptTime = false;

	void Start () {
	
	}
	
	void FixedUpdate () {
		second += Time.deltaTime;
		if(second > 1f/frameRate)
		{
			Shader.SetGlobalFloat("_Noise", Random.Range(-1f, 1f) + Time.time);
			second = 0;
		}

		if (sendScriptTime)
		{
			Shader.SetGlobalFloat("_ScriptTime", Time.time);
		}
	}
}
