/*
 * Moves a rider between parent slots. StartSwitching reparents it to parents[id], and Update then
 * smooth-damps its local pose toward localPositions[id] and localRotations[id], rolling it forward
 * in proportion to speed. When it is neither switching nor riding, it spins in place and floats
 * above the center at a height set by centerElevationScale. When riding, it turns its pitch into a
 * forward or backward lean and passes that to the Animator with the lean from RadiationGame.
 * Parent only sets the riding flag and the idle animation.
 */
using UnityEngine;

public class RadiationJalmera : MonoBehaviour {
	
	private Transform myTransform;
	private Animator animator;
	
	public RadiationGame radGame;
	
	public Transform[] parents;
	public Vector3[] localPositions;
	public Quaternion[] localRotations;
	public int id;
	public bool isRiding;
	public bool isSwitchingParents;
	
	public float centerVertMoveAmp = 0.03f;
	public float centerVertMoveFreq = 3f;
	public float centerRotSpeed = 2.5f;
	public float centerElevation = 3;
	public float centerElevationScale = 1;
	
	private Vector3 floatingPosVel = Vector3.zero;
	
	public Vector2 leanPos = Vector2.zero;
	
	private float targetLeanY;
	
	public float rot = 0;
	
	private Vector3 baseScale;
	
	public float switchMoveSpeed = 0.07f;
	public float switchRotSpeed = 0.07f;
	private Vector3 switchingVel;
	
	public float moveSpeed = 0;
	private Vector3 lastPos;
	
	void Awake()
	{
		myTransform = transform;
		baseScale = myTransform.localScale;
		animator = GetComponent<Animator>();
		
		lastPos = myTransform.position;
	}
	
	public void UpdateJalmeraElevation()
	{
		// E.g. elevation 3 with scale 0.5 targets y 1.5, bobbing ±0.03 at frequency 3.
		var targetPos = new Vector3(0, centerElevation * centerElevationScale + ( Mathf.Sin(Time.time * centerVertMoveFreq) * centerVertMoveAmp ), 0);
		myTransform.localPosition = Vector3.SmoothDamp(myTransform.localPosition, targetPos, ref floatingPosVel, 0.3f);
	}
	
	void Update()
	{
		// Scale 0 shrinks it to 0.01 on every axis; scale 1 restores the scale it had in Awake.
		myTransform.localScale = Vector3.Lerp(Vector3.one * 0.01f, baseScale, centerElevationScale);
		
		if(isSwitchingParents) {
			
			Vector3 targetPos = localPositions[id];
			
			myTransform.localPosition = Vector3.SmoothDamp(myTransform.localPosition, targetPos, ref switchingVel, switchMoveSpeed);
			myTransform.localRotation = Quaternion.Lerp(myTransform.localRotation, localRotations[id], switchRotSpeed);
			
			var lerpDiff = targetPos - myTransform.localPosition;
			// Within 0.01 it snaps exactly to the slot pose and stops switching.
			if(lerpDiff.magnitude < 0.01f) {
				myTransform.localPosition = localPositions[id];
				myTransform.localRotation = localRotations[id];
				isSwitchingParents = false;
			}
			
			// World distance moved this frame times 3000, capped below at 15 degrees, then faded
			// by deltaTime, remaining distance and 10, so the roll dies out near the target.
			moveSpeed = ((myTransform.position - lastPos).magnitude) * 3000f;
			var desiredRotSpeed = Mathf.Min(15, moveSpeed);
			
			desiredRotSpeed = Mathf.Lerp(0, desiredRotSpeed, Time.deltaTime * lerpDiff.magnitude * 10);
			
			myTransform.localRotation *= Quaternion.AngleAxis(desiredRotSpeed, Vector3.right);
		}
		else if (!isRiding) {
			// Turns by centerRotSpeed degrees per frame, with no deltaTime scaling.
			myTransform.Rotate(Vector3.up, centerRotSpeed);
			UpdateJalmeraElevation();
		}
		
		if(isRiding) {
			
			// Pitch values above 270 are nose-up angles. 340 maps to 1, 350 to 0 and 360 to -1,
			// and anything below 340 clamps to 1. At other pitches the previous lean target is
			// kept.
			if(myTransform.eulerAngles.x > 270) {
				targetLeanY = -(Mathf.InverseLerp(340, 360, myTransform.eulerAngles.x) * 2f - 1);
			}
			
			// Moves 20% of the way toward the target lean each frame.
			leanPos.y = Mathf.Lerp(leanPos.y, targetLeanY, 0.2f);
			
			animator.SetFloat("backFront", leanPos.y);
			animator.SetFloat("leftRight", leanPos.x);
		}
		
		lastPos = myTransform.position;
	}
	
	public void StartSwitching(int newID) {
		id = newID;
		// Reparenting keeps the world position, so the move starts from where it already is and
		// heads to a pose local to the new parent.
		myTransform.parent = parents[id];
		isSwitchingParents = true;
		
		Debug.Log("Switching to id "+id);
	}
	
	/// <summary>
	/// Changes only the riding flag and the animation, not the transform parent.
	/// </summary>
	public void Parent(int newID) {
		Debug.Log("parent new id: "+newID);
		
		if(newID == 0) {
			isRiding = false;
			
			animator.SetInteger("idle", 1);
		} else {
			isRiding = true;
			
			animator.SetInteger("idle", 0);
		}
		
	}
	
}
