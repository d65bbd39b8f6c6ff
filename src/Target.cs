/*
 * Moves this object to each left mouse click, placed in the world at z = 0, and passes the same
 * point to the Seek and Arrive agents; either agent may be left unset. Start gives both agents the
 * object's initial position, so they have a target before the first click.
 */
using UnityEngine;
using Steer2D;

public class Target : MonoBehaviour 
{ 
	public Seek AgentSeek;
	public Arrive AgentArrive;
	
	private void Start()
	{
		if(AgentSeek != null){
			AgentSeek.TargetPoint = transform.position;
		}
		
		if(AgentArrive != null){
			AgentArrive.TargetPoint = transform.position;
		}
	}
	
	private void Update () {
		//Only work with the left mouse button
		if (Input.GetMouseButtonDown(0))
		{
			// Save the Touch or Mouse position
			var p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			//Make sure we are still in Z = 0
			p.z = 0;
			
			//Put this object in the position clicked/touched
			transform.position = p;
			
			//Set the target point of the enemy seek agent
			if(AgentSeek != null){
				AgentSeek.TargetPoint = p;
			}
			
			//Set the target position of the enemy arrive agent
			if(AgentArrive != null){
				AgentArrive.TargetPoint = p;
			}
		}
	}
}
