/*
 * Places hidden copies of a prefab at random points in a disc around this object, count of them
 * for each animal in radGame. Later it raises every copy in a bob that faces the camera. Start
 * must run before StarRise, because it fills the spawns array.
 */
using UnityEngine;
using System.Collections;

public class SpawnOnCircle : MonoBehaviour {
	
	// Makes things glisten.
	// Ie. stars in Those Without Need of Light or Musical balloons in So Much For Wagon Wheels.
	
	public RadiationGame radGame;
	
	public Transform	prefab;
	public int			count;
	public Transform[]	spawns;
	public Vector3[]	spawnLandingSpot;
	
	public float 		minPrefabScale 	= 0.8f;
	public float		maxPrefabScale	= 1.2f;
	public float		scale			= 1f;
	
	public string		spawnName 		= string.Empty;
	
	public float		zPos			= 0.01f;

	public float		starRiseInSeconds	= 3f;
	public float		riseElevation		= 1f;

	public void Start()
	{
		GameObject proxyObject = new GameObject();
		proxyObject.name = "_" + gameObject.name + "Proxy";
		
		// Slots are grouped by animal: with 3 animals and count 4 there are 12, and star 1 of
		// animal 2 sits at index 2*4+1 = 9. Names use only i, so the stars of different animals
		// share names.
		spawns = new Transform[radGame.animals.Length * count ];
		spawnLandingSpot = new Vector3[radGame.animals.Length * count ];
		
		for( int j = 0; j < radGame.animals.Length; j++)
		{

			for(int i = 0; i < count; i++)
			{
				Vector2 noise = Random.insideUnitCircle * scale;
				
				Transform star = (Transform)Instantiate( prefab ); // Sets the scale w/ regards to the object this is attached to.
				star.name = spawnName + i.ToString();
				
				star.parent = proxyObject.transform;
				star.localScale = Vector3.one;
				// The point is random in the local XY disc of radius scale, at depth zPos, turned
				// into world space.
				star.position = transform.TransformPoint( new Vector3( noise.x, noise.y, zPos ) );
				
				spawns[j*count + i] = star.transform;
				spawnLandingSpot[j*count + i] = star.transform.position;

	
				star.GetComponent<Renderer>().enabled = false;
			}
		}		
	}
	
	void HandleUpdate(Holoville.HOTween.TweenEvent evt) {
		((Transform)(((object[])evt.parms)[0])).LookAt ( Camera.main.transform.position );
	}

	public void StarRise () {


		for( int j = 0; j < radGame.animals.Length; j++) {
			for( int i = 0; i < count; i++ ) {
				StartCoroutine ( "doStarRise", spawns[j*count+i] );
			}
		}
	}
	
	IEnumerator doStarRise ( Transform spawn ) {
				
		float lerpTimer = 0;
		
		var latestRiseElevation = new Holoville.HOTween.TweenVar(zPos, zPos + Random.value * riseElevation, 1, Holoville.HOTween.EaseType.EaseOutSine);
		
		Transform myCam = Camera.main.transform;

		spawn.GetComponent < Renderer > ().enabled = true;
		
		while ( lerpTimer < 1.0f ) {
		
			Vector3 newSpawnPos = spawn.position;
			// The time fed to the tween climbs from 0 to 0.07 at the halfway point and drops back
			// to 0, so the star goes up and comes down again. Its height is measured from this
			// object's y, and the loop lasts starRiseInSeconds seconds.
			newSpawnPos.y = transform.position.y + latestRiseElevation.Update ( Mathf.PingPong( lerpTimer,0.5f ) * 0.14f );
			spawn.position = newSpawnPos;
			
			spawn.LookAt( myCam.position );
			
			lerpTimer += Time.deltaTime / starRiseInSeconds;
			
			yield return null; 
		}
		
		Vector3 newnewSpawnPos = spawn.position;
		newnewSpawnPos.y = transform.position.y + latestRiseElevation.Update ( Mathf.PingPong( 1, 0.5f ) * 0.14f );
		spawn.position = newnewSpawnPos;
		
		spawn.LookAt ( myCam.position );		
		
	}
	

}
