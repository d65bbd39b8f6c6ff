/*
 * Drives a timed change of an object's position, rotation or scale from Update. The change can
 * head toward fixed vectors, a followed Transform, a BezierPath or a chain of GameObjectPaths
 * nodes. Each Move overload records start and target values and sets which channels change, then
 * calls the base Move, which stamps the start time and clears any earlier path, Bezier or target.
 * Update blends every flagged channel each frame until the time runs out, then snaps to the end or
 * starts the leg to the next node. On the Player, rotation is split: the body takes only yaw and
 * the pitch goes to the first-person camera or sysazaFPS.
 */
using UnityEngine;
using AC;

public class SYSAZAMoveable : MonoBehaviour {

	/// <summary>
	/// Gate for all work in Update; set by the base Move and cleared when the final leg finishes or
	/// when Kill is called.
	/// </summary>
	public bool isMoving { get; set; }
	public Transform myTransform;
	/// <summary>
	/// When following a target, keeps the object's current height so only the horizontal position
	/// changes.
	/// </summary>
	public bool freezeY = false;

	/// <summary>
	/// moveChangeTime is the length of the current leg in seconds, and totalChangeTime keeps the
	/// duration passed to Move so each path leg can take its share of it.
	/// </summary>
	float moveChangeTime;
	float totalChangeTime;
	/// <summary>
	/// Time at which the current leg began; reset for every path leg.
	/// </summary>
	float moveStartTime;
					
	MoveMethod moveMethod;
	
	/// <summary>
	/// Channel flags; the base Move does not reset them, so each overload sets them itself, before
	/// or after calling it.
	/// </summary>
	bool shouldChangePos = false;
	bool shouldChangeRot = false;
	bool shouldChangeScale = false;
	
	/// <summary>
	/// Transform to follow; its position and rotation are read every frame, so a target that moves
	/// is tracked until the move ends. The base Move clears it.
	/// </summary>
	public Transform target;
	public bool allowRoll = true;
	bool shouldFaceTarget = false;
	
	public Transform lookAtTarget;
	public float turnSpeed = 7f;
	/// <summary>
	/// Helper object created on first use, placed at the camera or this object each frame and
	/// pointed at lookAtTarget to obtain the wanted rotation.
	/// </summary>
	Transform lookAtTargetLooker;
	
	Vector3 targetPosVector;
	Vector3 targetRotVector;
	Vector3 targetScaleVector;
	
	Vector3 startPosVector;
	Vector3 startRotVector;
	Vector3 startScaleVector;
	
	/// <summary>
	/// startQuaternion is used when a target is set; the Quaternion overload of Move stores its
	/// rotation in the Euler vectors that the branches without a target read.
	/// </summary>
	Quaternion startQuaternion;
	Quaternion targetQuaternion;
	
	Quaternion targetRot;
	
	BezierPath bezierPath;
	AnimationCurve bezierCurve;
	BezierPath.EaseFunc bezierFunc = null;
	BezierPath.Direction bezierDirection;
	
	/// <summary>
	/// Waypoint sequence being walked, the camera position recorded when it began, and the index of
	/// the node the current leg heads to.
	/// </summary>
	GameObjectPaths activePath;
	Vector3 activePathStartCameraPosition = Vector3.zero;
	int currentPathNode = 0;
	
	Player player = null;
	FirstPersonCamera firstPersonCamera;
	PlayerInput playerInput;
	
	void Awake () {
		// Cached in Awake so Move calls made before Start already have a transform to read.
		myTransform = this.transform;
	}
	
	void Start () {
		// Player is looked up on this object only, so player stays null for ordinary objects and
		// the player-only rotation handling is skipped.
		player = GetComponent<Player>();
		playerInput = KickStarter.playerInput;
		GameObject firstPersonCameraObject = GameObject.FindWithTag ("FirstPersonCamera");
		if (firstPersonCameraObject) {
			firstPersonCamera = firstPersonCameraObject.GetComponent <FirstPersonCamera>();
		}
	}
	
	Vector3 lastPosition = new Vector3();

	
	void Update () {
		if (isMoving == true){
			// Still inside the current leg's time window; the else branch below runs on the first
			// frame after it and finishes the leg.
			if (Time.time < moveStartTime + moveChangeTime) {
				
				if (shouldChangePos) {
					if (bezierPath != null) {
						if (bezierFunc != null) {
							// Linear progress through the leg is remapped by the chosen easing
							// function, and the point reached is stored back in currentLerp.
							bezierPath.currentLerp = bezierPath.LerpPosition(myTransform, bezierFunc(AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Linear, null), 0, 1f, 1f, 0, 0f), bezierDirection); 
						}
						else {
							// With AnimationCurve easing, bezierFunc is null and the curve remaps
							// progress instead; the default curve runs from (0,0) to (1,1).
							float t = AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Linear, null);
							bezierPath.currentLerp = bezierPath.LerpPosition(myTransform, bezierCurve.Evaluate(t), bezierDirection); 
						}
					}
					
					else if (moveMethod == MoveMethod.Linear) {
						if (target != null) {
							// The target position is converted into the parent's space because
							// this branch writes localPosition; with no parent, world and local
							// space are the same.
							if (myTransform.parent != null){
								targetPosVector = myTransform.parent.InverseTransformPoint (target.position);
							}
							else {
								targetPosVector = target.position;
							}
						}

						myTransform.localPosition = Vector3.Lerp (startPosVector, targetPosVector, AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Linear, null));
					}
					
					else if (moveMethod == MoveMethod.Smooth) {
						if (target != null) {
							// Smooth progress, replaced by the easing function's output when Move
							// set one.
							float t = AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Smooth, null);
							
							if (bezierFunc != null) {
								t = bezierFunc(AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Linear, null), 0, 1f, 1f, 0, 0f);
							}
							if (myTransform.parent != null){
								targetPosVector = myTransform.parent.InverseTransformPoint (target.position);
								if (freezeY) {
									targetPosVector.y = myTransform.localPosition.y;
								}	
								myTransform.localPosition = Vector3.Lerp (startPosVector, targetPosVector, t);
							}
							
							else {
								targetPosVector = target.position;
								if (freezeY) {
									targetPosVector.y = myTransform.position.y;
									Debug.Log("Freezing Y: " + myTransform + " to: " + targetPosVector.y);
								}	
								myTransform.position = Vector3.Lerp (startPosVector, targetPosVector, t);
							}
						}
						
						else {
							// With no target, this branch writes localPosition, matching the
							// overloads that take startPosVector from myTransform.localPosition.
							myTransform.localPosition = Vector3.Lerp (startPosVector, targetPosVector, AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Linear, null));
						}
						
					}
					
					else {
						if (target != null) {
							if (myTransform.parent != null){
								targetPosVector = myTransform.parent.InverseTransformPoint (target.position);
							}
							else {
								targetPosVector = target.position;
							}
						}

						// Any other MoveMethod slerps the position vectors, so the motion bends
						// around the origin instead of running straight when their directions
						// differ.
						myTransform.localPosition = Vector3.Slerp (startPosVector, targetPosVector, AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Smooth, null));
						Debug.Log("Setting Target position to: "  + targetPosVector + " for " + myTransform + " pos: " + myTransform.localPosition);
					}
				}
				
				if (shouldChangeRot){
					// finalQ is used only by the eased Bezier branch below; the other branches
					// overwrite or ignore it.
					Quaternion finalQ = Quaternion.identity;

					if (lookAtTarget != null){
						if (lookAtTargetLooker == null){
							lookAtTargetLooker = new GameObject().transform;
							lookAtTargetLooker.localPosition = Vector3.zero;
							if (player) {
								lookAtTargetLooker.rotation = firstPersonCamera.transform.rotation;
							}
							else {
								lookAtTargetLooker.rotation = myTransform.rotation;
							}
							
						}
						if (player) {
							lookAtTargetLooker.position = firstPersonCamera.transform.position;
						}
						else {
							lookAtTargetLooker.position = myTransform.position;
						}
						
						// Pointing the helper at the target gives the full wanted rotation, and
						// the Lerp closes a fraction of the gap each frame. For example, turnSpeed
						// 5 at 0.02 s per frame closes one tenth of the remaining angle.
						lookAtTargetLooker.LookAt(lookAtTarget);
						
						if (player != null){

							finalQ = Quaternion.Lerp(firstPersonCamera.transform.rotation, lookAtTargetLooker.rotation, player.turnSpeed * Time.deltaTime);
						}
						else {
							finalQ = Quaternion.Lerp(myTransform.rotation, lookAtTargetLooker.rotation, turnSpeed * Time.deltaTime);
						}
							
						
						
					}
					
					if (bezierPath != null) {
						if (bezierFunc != null) {
							if (lookAtTarget == null) {
								finalQ = bezierPath.LerpRotation(bezierFunc(AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Linear, null), 0, 1f, 1f, 0, 0f), bezierDirection);
							}
							// For the player, the eased rotation is split: the body turns only
							// about y, while pitch x, plus roll z with sysazaFPS, goes to the camera.
							if (player != null) {
								float rotBreakTime = 1f;
								// In the first second of the move, body and camera blend from
								// where they are toward the path rotation, so a leg that starts
								// facing elsewhere turns in gradually. After that second they take
								// the path rotation directly each frame.
								bool shouldSmooth = (Time.time - moveStartTime < rotBreakTime);
								
								float y = finalQ.eulerAngles.y;
								float z = finalQ.eulerAngles.z;
								float x = finalQ.eulerAngles.x;
									
									if (shouldSmooth) {
										float t = AdvGame.Interpolate (moveStartTime, rotBreakTime, MoveMethod.Smooth, null);
										myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.Euler (0, y, 0), t);
										if (KickStarter.sysazaFPS != null) {
											KickStarter.sysazaFPS.SetCameraRotationX (Quaternion.Lerp(KickStarter.sysazaFPS.transform.rotation, Quaternion.Euler(0, y, 0), t), true);
											KickStarter.sysazaFPS.SetCameraRotationY (Quaternion.Lerp(KickStarter.sysazaFPS.fpCam.transform.rotation, Quaternion.Euler(x, y, 0), t), true);
											KickStarter.sysazaFPS.SetCameraRotationZ (Quaternion.Lerp(KickStarter.sysazaFPS.fpCam.transform.rotation, Quaternion.Euler(x, y, z), t));
										}
										else {
											firstPersonCamera.SetRotationY (Mathf.Lerp(firstPersonCamera.rotationY, x, t));
										}
									}
									else {
										myTransform.rotation = Quaternion.Euler (0, y, 0);

										if (KickStarter.sysazaFPS != null){
											KickStarter.sysazaFPS.SetCameraRotationX (Quaternion.Euler(0, y, 0), true);
											KickStarter.sysazaFPS.SetCameraRotationY (Quaternion.Euler(x, y, 0), true);
											KickStarter.sysazaFPS.SetCameraRotationZ (Quaternion.Euler(x, y, z));
										}
										
										else {
											firstPersonCamera.SetRotationY (x);
										}
										
									}

								
							}
							else {
								myTransform.rotation = finalQ;
							}
						}
						else {
							// With curve easing, LerpRotation writes the transform's rotation
							// itself.
							bezierPath.LerpRotation(myTransform, bezierCurve.Evaluate(AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Linear, null)), bezierDirection);
						}
					}
					
					else if (moveMethod == MoveMethod.Linear) {
						if (target != null) {
							// Slerps toward the target's current rotation each frame, so a turning
							// target is tracked.
							Quaternion rot = Quaternion.Slerp (startQuaternion, target.rotation, AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Linear, null));
							
							myTransform.rotation = rot;
						}
						
						else {
							myTransform.localEulerAngles = Vector3.Lerp (startRotVector, targetRotVector, AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Linear, null));
						}
					}
					
					else if (moveMethod == MoveMethod.Smooth) {	
						float t = AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Smooth, null);
						if (bezierFunc != null) {
							t = bezierFunc(AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Linear, null), 0, 1f, 1f, 0, 0f);
						}
							
						if (target != null) {
							targetRot = target.rotation;
							
							// Facing the target uses a yaw-only look direction. Within 0.05 units
							// the direction would be close to zero, so the current rotation is
							// kept instead.
							if (shouldFaceTarget){
								if (Vector3.Distance(target.position, myTransform.position) > 0.05f){
									Vector3 direction = target.position - myTransform.position;
									direction.y = 0;
									targetRot = Quaternion.LookRotation (direction, Vector3.up);
								}
								else {
									targetRot = myTransform.rotation;
								}
							}
							finalQ = Quaternion.Slerp (startQuaternion, targetRot, t);
							// Same one-second blend-in and body/camera split as in the eased
							// Bezier branch above.
							if (player != null) {
								float rotBreakTime = 1f;
								bool shouldSmooth = (Time.time - moveStartTime < rotBreakTime);
								
								float y = finalQ.eulerAngles.y;
								float z = finalQ.eulerAngles.z;
								float x = finalQ.eulerAngles.x;
									
									if (shouldSmooth) {
										float t2 = AdvGame.Interpolate (moveStartTime, rotBreakTime, MoveMethod.Smooth, null);
										myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.Euler (0, y, 0), t2);
										if (KickStarter.sysazaFPS != null) {
											KickStarter.sysazaFPS.SetCameraRotationX (Quaternion.Lerp(KickStarter.sysazaFPS.transform.rotation, Quaternion.Euler(0, y, 0), t2), true);
											KickStarter.sysazaFPS.SetCameraRotationY (Quaternion.Lerp(KickStarter.sysazaFPS.fpCam.transform.rotation, Quaternion.Euler(x, y, 0), t2), true);
											KickStarter.sysazaFPS.SetCameraRotationZ (Quaternion.Lerp(KickStarter.sysazaFPS.fpCam.transform.rotation, Quaternion.Euler(x, y, z), t2));
										}
										else {
											firstPersonCamera.SetRotationY (Mathf.Lerp(firstPersonCamera.rotationY, x, t2));
										}
									}
									else {
										myTransform.rotation = Quaternion.Euler (0, y, 0);

										if (KickStarter.sysazaFPS != null){
											KickStarter.sysazaFPS.SetCameraRotationX (Quaternion.Euler(0, y, 0), true);
											KickStarter.sysazaFPS.SetCameraRotationY (Quaternion.Euler(x, y, 0), true);
											KickStarter.sysazaFPS.SetCameraRotationZ (Quaternion.Euler(x, y, z));
										}
										
										else {
											firstPersonCamera.SetRotationY (x);
										}
										
									}

								
							}
							else {
								myTransform.rotation = finalQ;
							}
							
						}
						
						else {
							myTransform.localRotation = Quaternion.Slerp (Quaternion.Euler (startRotVector), Quaternion.Euler (targetRotVector), AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Smooth, null));
						}
					}
					
					else {
						if (target != null) {
							Quaternion rot = Quaternion.Slerp (startQuaternion, target.rotation, AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Smooth, null));

							myTransform.rotation = rot;
						}
						
						else {
							myTransform.localEulerAngles = Vector3.Slerp (startRotVector, targetRotVector, AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Smooth, null));
						}
					}
				}
				
				// Scale follows the same Linear, Smooth and other split as position, always from
				// startScaleVector to targetScaleVector.
				if (shouldChangeScale) {
					if (moveMethod == MoveMethod.Linear) {
						myTransform.localScale = Vector3.Lerp (startScaleVector, targetScaleVector, AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Linear, null));
					}
					
					else if (moveMethod == MoveMethod.Smooth) {
						myTransform.localScale = Vector3.Lerp (startScaleVector, targetScaleVector, AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Smooth, null));
					}
					
					else {
						myTransform.localScale = Vector3.Slerp (startScaleVector, targetScaleVector, AdvGame.Interpolate (moveStartTime, moveChangeTime, MoveMethod.Smooth, null));				
					}
				}
				
			} else {
				// Final frame of the leg. Bezier moves are set at the path's end and target moves
				// land exactly on the target, so the last position does not depend on how short of
				// the end the previous frame fell.
				if (shouldChangePos) {
					if (bezierPath != null) {
						if (bezierFunc != null) {
							bezierPath.currentLerp = bezierPath.LerpPosition(myTransform, 1f, bezierDirection); 
						}
						else {
							
							bezierPath.currentLerp = bezierPath.LerpPosition(myTransform, 1f, bezierDirection); 
						}
					}
					
					else if (target != null) {
						float t = 1f;
						
						if (myTransform.parent != null){
							targetPosVector = myTransform.parent.InverseTransformPoint (target.position);
							if (freezeY) {
								targetPosVector.y = myTransform.localPosition.y;
							}	
							myTransform.localPosition = Vector3.Lerp (startPosVector, targetPosVector, t);
						}
						
						else {
							targetPosVector = target.position;
							if (freezeY) {
								targetPosVector.y = myTransform.position.y;
								Debug.Log("Freezing Y: " + myTransform + " to: " + targetPosVector.y);
							}	
							myTransform.position = Vector3.Lerp (startPosVector, targetPosVector, t);
						}
					}
					
					else {
						myTransform.localPosition = targetPosVector;
					}
				}
				
				if (shouldChangeRot && bezierPath == null && target == null) {
					myTransform.localEulerAngles = targetRotVector;
				}
				
				if (shouldChangeScale && target == null) {
					myTransform.localScale = targetScaleVector;
				}
				
				// Path legs chain here: the next leg gets its duration from CalculateNextMove and
				// a fresh start time. With three nodes, legs run to indexes 0, 1 and 2, and the
				// move stops when the index reaches 3.
				if (activePath) {
					currentPathNode ++;
					
					if (currentPathNode > (activePath.nodes.Count - 1)) {
						isMoving = false;
					}
					
					else {
						CalculateNextMove ();
						moveStartTime = Time.time;
					}
				}
				
				else {
					isMoving = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Shared start for every timed move: clears the path, Bezier and target of any earlier move,
	/// caches the camera if it is not yet known, and stamps the duration and start time. It leaves
	/// the channel flags and the start and target vectors untouched.
	/// </summary>
	public void Move(MoveMethod _moveMethod, float _transitionTime) {
		isMoving = true;
		
		activePath = null;
		bezierPath = null;
		target = null;
		shouldFaceTarget = false;

		if (firstPersonCamera == null && GameObject.FindWithTag ("FirstPersonCamera") 
			&& GameObject.FindWithTag ("FirstPersonCamera").GetComponent <FirstPersonCamera>()) {
			firstPersonCamera = GameObject.FindWithTag ("FirstPersonCamera").GetComponent <FirstPersonCamera>();
		}
		
		moveMethod = _moveMethod;
		moveChangeTime = _transitionTime;
		totalChangeTime = _transitionTime;
		moveStartTime = Time.time;
	}
	
	/// <summary>
	/// Follows a BezierPath with linear easing, moving and rotating, after InitLerp prepares the
	/// path.
	/// </summary>
	public void Move (BezierPath _path, float _transitionTime){
		isMoving = true;

		if (firstPersonCamera == null && GameObject.FindWithTag ("FirstPersonCamera") 
			&& GameObject.FindWithTag ("FirstPersonCamera").GetComponent <FirstPersonCamera>()) {
			firstPersonCamera = GameObject.FindWithTag ("FirstPersonCamera").GetComponent <FirstPersonCamera>();
		}
		
		moveChangeTime = _transitionTime;
		totalChangeTime = _transitionTime;
		moveStartTime = Time.time;
		bezierPath = _path;
		bezierDirection = BezierPath.Direction.Forward;
		bezierFunc = BezierPath.GetEasingFunc(BezierPath.EaseType.Linear);
		
		shouldChangePos = true;
		shouldChangeRot = true;
		shouldChangeScale = false;
		
		bezierPath.InitLerp();
	}
	
	/// <summary>
	/// EaseType.AnimationCurve leaves bezierFunc null, so Update reads bezierCurve, which defaults
	/// to a straight line from (0,0) to (1,1).
	/// </summary>
	public void Move (BezierPath _path, float _transitionTime, BezierPath.EaseType _easeType){
		Move (_path, _transitionTime);
		
		bezierDirection = BezierPath.Direction.Forward;
		bezierFunc = null;
		if (_easeType != BezierPath.EaseType.AnimationCurve) {
			bezierFunc = BezierPath.GetEasingFunc(_easeType);
		}
		bezierCurve = new AnimationCurve ();
		bezierCurve.AddKey(0f, 0f);
		bezierCurve.AddKey(1f, 1f);
	}
	
	/// <summary>
	/// Sets the direction and replaces the default curve with the caller's curve, which Update uses
	/// only when the ease type is AnimationCurve.
	/// </summary>
	public void Move (BezierPath _path, float _transitionTime, BezierPath.EaseType _easeType, BezierPath.Direction _direction, AnimationCurve _curve){
		Move (_path, _transitionTime, _easeType);
		
		bezierDirection = _direction;
		bezierCurve = _curve;
	}
	
	/// <summary>
	/// Same as the previous overload, with rotation along the path optional.
	/// </summary>
	public void Move (BezierPath _path, float _transitionTime, BezierPath.EaseType _easeType, BezierPath.Direction _direction, bool _shouldChangeRot, AnimationCurve _curve){
		Move (_path, _transitionTime, _easeType, _direction, _curve);
		
		shouldChangeRot = _shouldChangeRot;
	}
	
	/// <summary>
	/// Walks the waypoint nodes one leg at a time from node 0. The camera position recorded here is
	/// passed to GetNodeDistanceNormalized for every leg.
	/// </summary>
	public void Move (GameObjectPaths _newPath, MoveMethod _moveMethod, float _transitionTime, TransformType transformType){
		Move (_moveMethod, _transitionTime);
		activePath = _newPath;
		bezierPath = null;
		this.currentPathNode = 0;
		
		if (firstPersonCamera == null && GameObject.FindWithTag ("FirstPersonCamera") 
			&& GameObject.FindWithTag ("FirstPersonCamera").GetComponent <FirstPersonCamera>()) {
			firstPersonCamera = GameObject.FindWithTag ("FirstPersonCamera").GetComponent <FirstPersonCamera>();
		}
		activePathStartCameraPosition = firstPersonCamera.transform.position;


		
		CalculateNextMove ();
	}
	
	/// <summary>
	/// Prepares the leg toward activePath.nodes[currentPathNode]: a position target in parent
	/// space, a rotation target from the node's forward direction, and a duration that is this
	/// leg's share of the total. Needs activePath and a valid node index.
	/// </summary>
	void CalculateNextMove () {
		Transform currentNodeTransform = activePath.nodes[currentPathNode];
		
		if (myTransform.parent != null){
			targetPosVector = myTransform.parent.InverseTransformPoint (currentNodeTransform.position);
		}
		else {
			targetPosVector = currentNodeTransform.position;
		}
		
		startPosVector = myTransform.localPosition;
		
		// The wanted local rotation is read by briefly turning the object to look along the node's
		// forward and restoring it in the same call, so the angles come out relative to the
		// parent.
		Quaternion origRot = myTransform.rotation;
		
		startRotVector = myTransform.localEulerAngles;
		Vector3 direction = currentNodeTransform.forward;
		myTransform.rotation = Quaternion.LookRotation(direction);
		targetRotVector = myTransform.localEulerAngles;
		myTransform.rotation = origRot;

		if (GameObject.FindWithTag ("FirstPersonCamera") && GameObject.FindWithTag ("FirstPersonCamera").GetComponent <FirstPersonCamera>()) {
			firstPersonCamera = GameObject.FindWithTag ("FirstPersonCamera").GetComponent <FirstPersonCamera>();
		}
		Debug.Log("Calculate rotation: " + targetRotVector + " start: " + startRotVector);
		
		shouldChangePos = true;
		shouldChangeRot = true;
		
		// Duration is the total scaled by the fraction GetNodeDistanceNormalized returns; with a 4
		// s total and 0.25 for this node, the leg lasts 1 s.
		float nodeDistance = this.activePath.GetNodeDistanceNormalized(this.currentPathNode, this.activePathStartCameraPosition);
		Debug.Log("Segment Length: " + nodeDistance);
		moveChangeTime = this.totalChangeTime * nodeDistance;
	}
	
	/// <summary>
	/// Follows a Transform on one channel. For Rotate on the player, the start keeps the body's yaw
	/// and roll but takes x from the camera's rotationY, the axis that the rotation code later
	/// writes back with SetRotationY.
	/// </summary>
	public void Move(Transform _newTransform, MoveMethod _moveMethod, float _transitionTime, TransformType transformType){
		Debug.Log("Moving: " + _newTransform + " to target");
		Move (_moveMethod, _transitionTime);
		
		shouldChangePos = false;
		shouldChangeRot = false;
		shouldChangeScale = false;
		
		if (transformType == TransformType.Position){
			shouldChangePos = true;
			Debug.Log ("No Rotation");
			target = _newTransform;
			startPosVector = myTransform.localPosition;
			targetPosVector = startPosVector;
		}
		
		else if (transformType == TransformType.Rotate){
			shouldChangeRot = true;
			target = _newTransform;
			targetRot = target.rotation;
			startQuaternion = myTransform.rotation;
			
			if (player != null) {
				Quaternion origRot = myTransform.rotation;
				Vector3 startRotEuler = origRot.eulerAngles;
				startRotEuler.x = firstPersonCamera.rotationY;
				startQuaternion = Quaternion.Euler (startRotEuler);
			}
		}
		
		else if (transformType == TransformType.Scale){
			shouldChangeScale = true;
			target = _newTransform;
			startScaleVector = myTransform.localScale;
		}
	}
	
	/// <summary>
	/// Sets the flags and targets first, which works because the base Move called last resets only
	/// the path, Bezier and target.
	/// </summary>
	public void Move (Vector3 _newVector, MoveMethod _moveMethod, float _transitionTime, TransformType transformType){
		shouldChangePos = false;
		shouldChangeRot = false;
		shouldChangeScale = false;
		
		if (transformType == TransformType.Position){
			shouldChangePos = true;
			targetPosVector = _newVector;
			startPosVector = myTransform.localPosition;
		}
		
		else if (transformType == TransformType.Rotate){
			shouldChangeRot = true;
			targetRotVector = _newVector;
			startRotVector = myTransform.localEulerAngles;
		}
		
		else if (transformType == TransformType.Scale){
			shouldChangeScale = true;
			targetScaleVector = _newVector;
			startScaleVector = myTransform.localScale;
		}
		
		Move (_moveMethod, _transitionTime);
	}
	
	/// <summary>
	/// Moves toward and turns to a Transform, or only turns when onlyRotate is set. AnimationCurve
	/// easing leaves bezierFunc null, so plain Smooth progress is used. faceTarget makes the object
	/// look at the target's position instead of copying its rotation.
	/// </summary>
	public void Move (Transform _newTransform, Vector3 _newRotVector, MoveMethod _moveMethod, float _transitionTime, bool onlyRotate, bool faceTarget, BezierPath.EaseType easing){
	
		Move(_moveMethod, _transitionTime);
		
		if (!onlyRotate) {
			shouldChangePos = true;
		}
		else {
			shouldChangePos = false;
		}
		
		shouldChangeRot = true;
		shouldChangeScale = false;
		shouldFaceTarget = faceTarget;
		
		bezierFunc = null;
		if (easing != BezierPath.EaseType.AnimationCurve) {
			bezierFunc = BezierPath.GetEasingFunc(easing);
		}
		
		startQuaternion = myTransform.rotation;
		
		if (player != null) {
			Quaternion origRot = myTransform.rotation;
			Vector3 startRotEuler = origRot.eulerAngles;
			startRotEuler.x = firstPersonCamera.rotationY;
			startQuaternion = Quaternion.Euler (startRotEuler);
		}
		startPosVector = myTransform.localPosition;
		target = _newTransform;
		targetRot = target.rotation;

	}
	
	
	public void Move (Vector3 _newPosVector, Vector3 _newRotVector, MoveMethod _moveMethod, float _transitionTime){
		
		Move(_moveMethod, _transitionTime);
		shouldChangePos = true;
		shouldChangeRot = true;
		shouldChangeScale = false;
		
		targetPosVector = _newPosVector;
		targetRotVector = _newRotVector;
		startPosVector = myTransform.localPosition;
		startRotVector = myTransform.localEulerAngles;
		
		// Target angles above 180 are made negative before the Euler lerp; for example, 350
		// becomes -10.
		if (targetRotVector.x > 180f){
			targetRotVector.x = -(360f - targetRotVector.x);
		}
		if (targetRotVector.y > 180f){
			targetRotVector.y = -(360f - targetRotVector.y);
		}
		if (targetRotVector.z > 180f){
			targetRotVector.z = -(360f - targetRotVector.z);
		}
		targetRotVector.x = startRotVector.x + Mathf.DeltaAngle (startRotVector.x, targetRotVector.x);
		targetRotVector.y = startRotVector.y + Mathf.DeltaAngle (startRotVector.y, targetRotVector.y);
		targetRotVector.z = startRotVector.z + Mathf.DeltaAngle (startRotVector.z, targetRotVector.z);
		
		// For the player, only yaw stays in the target; x and z are zeroed.
		if (GetComponent<Player>() != null) {
			Debug.Log("SYSAZAMoveable: Moving player, rotate camera instead");
			if (firstPersonCamera == null && GameObject.FindWithTag ("FirstPersonCamera") 
				&& GameObject.FindWithTag ("FirstPersonCamera").GetComponent <FirstPersonCamera>()) {
				firstPersonCamera = GameObject.FindWithTag ("FirstPersonCamera").GetComponent <FirstPersonCamera>();
			}
			targetRotVector.x = 0f;
			targetRotVector.z = 0f;
		}
	}
	
	/// <summary>
	/// The rotation is also stored as local Euler vectors, which every move method reads when no
	/// target is set.
	/// </summary>
	public void Move (Vector3 _newPosVector, Quaternion _newRotQuaternion, MoveMethod _moveMethod, float _transitionTime){
		
		Move(_moveMethod, _transitionTime);
		shouldChangePos = true;
		shouldChangeRot = true;
		shouldChangeScale = false;
		
		targetPosVector = myTransform.parent != null ? myTransform.parent.InverseTransformPoint (_newPosVector) : _newPosVector;
		startPosVector = myTransform.localPosition;
		startRotVector = myTransform.localEulerAngles;
		targetRotVector = (myTransform.parent != null ? Quaternion.Inverse (myTransform.parent.rotation) * _newRotQuaternion : _newRotQuaternion).eulerAngles;
		
		if (GetComponent<Player>() != null) {
			Debug.Log("SYSAZAMoveable: Moving player, rotate camera instead");
			targetRotVector.x = 0f;
			targetRotVector.z = 0f;
		}
	}
	
	public void Move(Vector3 _newPosVector, Vector3 _newRotVector, Vector3 _newScaleVector, MoveMethod _moveMethod, float _transitionTime){
		shouldChangePos = true;
		shouldChangeRot = true;
		shouldChangeScale = true;
		
		targetPosVector = _newPosVector;
		targetRotVector = _newRotVector;
		targetScaleVector = _newScaleVector;
		startPosVector = myTransform.localPosition;
		startRotVector = myTransform.localEulerAngles;
		startScaleVector = myTransform.localScale;
		
		Move (_moveMethod, _transitionTime);
	}
	
	/// <summary>
	/// Stops Update from the next frame on; the object stays where it is, and flags and targets
	/// remain until the next Move.
	/// </summary>
	public void Kill () {
		Debug.Log("Kill SYSAZAMoveable");
		isMoving = false;
	}
}
