/*
 * Moves the character up and down a ladder whose collider was given through SetLadderCollider.
 * Jumping, climbing above the top, sinking past the bottom or colliding with a Default-layer
 * object ends the climb through OnJumpedOffLadder or OnClimbedOffLadder.
 */
using UnityEngine;

public class PlayerLadderController2D : PlayerController2D
{
	public delegate void OnLadderClimbHandler(bool transition);
	public event OnLadderClimbHandler OnClimbedOffLadder;
	public delegate void OnLadderHandler();
	public event OnLadderHandler OnJumpedOffLadder;

	public static readonly float LadderVelocityPerSecond = 60f;
	public float ladderLinecast { get; private set; }

	private Collider2D _collider;
	private float _halfHeight;
	private float _verticalInput;

	private Collider2D _ladderCollider;
	private Bounds _ladderBounds;
	private float _ladderTop;
	private float _ladderBottom;

	protected override void OnAwake ()
	{
		_collider = _transform.GetComponent<BoxCollider2D>();
		var size = _collider.bounds.size;
		// Half the box height, used to place the character above the top and to detect the bottom.
		_halfHeight = size.y/2;

		controller2d.onControllerCollidedEvent += OnControllerCollidedEvent;

		Init();
	}

	public override void Init()
	{
		speed = 0f;
		ladderLinecast = 0f;
	}

	private void OnDestroy()
	{
		controller2d.onControllerCollidedEvent -= OnControllerCollidedEvent;
	}

	public void SetLadderCollider(Collider2D col)
	{
		_ladderCollider = col;
		// Bounds are copied once, so the stored edges do not follow a ladder that moves
		// afterwards.
		_ladderBounds = col.bounds;
		_ladderTop = _ladderBounds.max.y;
		_ladderBottom = _ladderBounds.min.y;
	}

	//Check if on top of collider
	private void OnControllerCollidedEvent (RaycastHit2D obj)
	{
		//Exited ladder from the top
		if(obj.collider.gameObject.layer == LayerMask.NameToLayer("Default")){
			OnClimbedOffLadder(false);
		}
	}

	//Reset the position of the sprite when on top of a collider
	public override void UpdateController (CharacterInput input)
	{
		if(!_ladderCollider){
			Debug.LogError("No ladder collider set");
			return;
		}

		_verticalInput = input.y;
		speed = Mathf.Abs(_verticalInput);

		if(input.WasActionRequested(CharacterAction.Jump))
		{
			OnJumpedOffLadder();
			// After this, calls log an error and return until SetLadderCollider is called again.
			_ladderCollider = null;
			return;
		}

		if(_verticalInput != 0f){
			if(_verticalInput > 0){
				if(_ladderBounds.Contains(_transform.position) == false){
					ladderLinecast = 1f;
					Vector3 newPosition = _transform.position;
					// For example, with the top at 10 and a half height of 16, the character is
					// placed at y 26.
					_transform.position = new Vector3(newPosition.x, _ladderTop + _halfHeight, newPosition.z);
					OnClimbedOffLadder(true);
					return;
				} else {
					ladderLinecast = 0f;
				}
			} else if(_verticalInput < 0){
				if(_ladderBounds.Contains(_transform.position) == false){
					ladderLinecast = 1f;
					Vector3 newPosition = _transform.position;
					_transform.position = new Vector3(newPosition.x, _ladderTop, newPosition.z);
				} else {
					ladderLinecast = 0f;

					// Went past bottom of ladder
					if((_transform.position.y - _halfHeight*1.3f) <= _ladderBottom)
					{
						OnClimbedOffLadder(false);
						return;
					}
				}
			}

			// Velocity already includes deltaTime, so move receives a displacement of 60 units per
			// second in the input direction.
			_velocity = new Vector2(0, Mathf.Sign(_verticalInput) * LadderVelocityPerSecond * Time.deltaTime);

			controller2d.move(_velocity);
		}
	}
}
