/*
 * While perched, pins the AC player to target's position every frame. Perch first moves target
 * onto the player, so perching starts without a jump.
 */
using UnityEngine;

public class PicnicBoatPerch : MonoBehaviour {
	
	public Transform boat;
	
	bool perched = false;
	
	public Transform target;
	
	public void Perch(){
		target.position = AC.KickStarter.player.transform.position;
		perched = true;
	}
	
	public void UnPerch(){
		perched = false;
	}
	
	public void Update(){
		if (perched && target != null){
			AC.KickStarter.player.transform.position = target.position;
		}
	}
	
	public void RestoreHeadBob(){
		AC.KickStarter.sysazaFPS.RestoreCameraHeight();
	}
	
}
