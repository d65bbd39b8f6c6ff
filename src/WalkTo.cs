/*
 * Sends this object's NavMeshAgent toward a tapped object's position; the agent never rotates the
 * object itself.
 */
using UnityEngine;

public class WalkTo : MonoBehaviour
{

	protected NavMeshAgent agent;

	void Awake(){
		agent = GetComponent<NavMeshAgent> ();
		agent.updateRotation = false;
	}

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void Hit(GameObject obj)
	{
		Debug.Log ("In WalkTo Hit Method!");
		// Null input is ignored.
		if(obj != null)
		{
			agent.SetDestination (obj.transform.position);
		}
	}


}
