/*
 * Spawns balloon prefabs under a spawn point at random intervals while switched on and pushes them
 * out with an impulse. The balloons are kept in a list so that TurnOff can destroy them all and
 * Interact can kick each one upward.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnBalloons : MonoBehaviour {
	public GameObject balloonPrefab;
	public Transform spawnPoint;
	public bool isSpawning;
	
	private float spawnTimer = 0;
	
	private List<GameObject> balloons = new List<GameObject>();
	
	public float spawnForce = 100;
	public float kickForce = 100;
	
	public float minSpawnTime = 5;
	public float maxSpawnTime = 10;
	
	public float maxBalloonCount = 10;
	
	public void TurnOn()
	{
		// Calling TurnOn again while already spawning keeps the current countdown.
		if(!isSpawning)
		{
			isSpawning = true;
			
			ResetSpawnTimer();
		}
	}
	
	public void TurnOff()
	{
		isSpawning = false;
		
		for(int i = 0; i < balloons.Count; i++)
		{
			Destroy(balloons[i]);
		}
		
		balloons = new List<GameObject>();
	}
	
	public void Interact()
	{
		for(int i = 0; i < balloons.Count; i++)
		{
			// Each balloon gets its own random impulse, so kickForce 100 gives between 50 and 150,
			// and the prefab must have a Rigidbody.
			balloons[i].GetComponent<Rigidbody>().AddForce(Vector3.up * Random.Range(kickForce * 0.5f, kickForce * 1.5f), ForceMode.Impulse);
		}
	}
	
	void ResetSpawnTimer()
	{
		spawnTimer = Random.Range(minSpawnTime, maxSpawnTime);
	}
	
	public void Update()
	{
		if(!isSpawning) return;
		
		if(spawnTimer < 0 && balloons.Count < maxBalloonCount)
		{
			GameObject balloon = (GameObject)Instantiate(balloonPrefab);
			
			balloon.transform.parent = spawnPoint;
			balloon.transform.localPosition = Vector3.zero;
			
			balloons.Add(balloon);
			
			balloon.GetComponent<Rigidbody>().AddForce(spawnPoint.forward * spawnForce, ForceMode.Impulse);
			
			ResetSpawnTimer();
		}
		
		spawnTimer = spawnTimer - Time.deltaTime;
	}
}
