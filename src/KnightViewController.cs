/*
 * Drives the knight's sprite animation through one of two child views, named "Naked View" and
 * "Armor View", found under the first child. Only one view is active at a time, and the animator
 * property points at that view's Animator, so every call goes to whichever view SetArmorView last
 * chose. Grounded, crouching and poisoned state is kept in fields so it can be replayed onto the
 * new animator when the view switches. Awake must run before Init or any setter, since it finds
 * the views and hashes the parameter names.
 */
using System.Collections;
using UnityEngine;

public class KnightViewController : MonoBehaviour
{
	private GameObject _nakedView;
	private GameObject _armorView;
	/// <summary>
	/// The active view object; TintView and BlinkCoroutine read its SpriteRenderer.
	/// </summary>
	private GameObject _currentView;
	private Animator _armorAnimator;
	private Animator _nakedAnimator;

	private SpriteRenderer _armorRenderer;
	private SpriteRenderer _nakedRenderer;

	private Transform _viewTransform;
	private float _animationSpeed;
	private bool _isPoisoned;
	private Color _poisonedColor;
	private bool _isCrouching;
	/// <summary>
	/// Changed only by SetGrounded; SetArmorView and SetAttacking read it.
	/// </summary>
	private bool _isGrounded;

    /// <summary>
    /// Animator parameter hashes computed once in Awake, so later calls avoid string lookups.
    /// </summary>
    private int _animGrounded;
    private int _animSpeed;
    private int _animJumpProgress;
	private int _animAttackStart;
	private int _animAttackEnd;
	private int _animCrouching;
	private int _animPoisoned;
	private int _animClimbedOffLadder;
	private int _animJumpedOffLadder;
	private int _animLadderLinecast;
	private int _animOnLadder;
	private int _animDead;
    private int _animIdle;
	private int _animBaby;
	private int _animBrave;

	public GameObject viewParentObject { get; private set; }
	public Animator animator { get; private set; }

	/// <summary>
	/// Cached local position of the view parent, so ChangeDirection can mirror x from its stored
	/// value.
	/// </summary>
	private float _x,_y,_z;
    private void Awake()
	{
		_poisonedColor = Color.green;

		// The view parent must be the first child, and the two views are matched by exact object
		// name among its sprite renderers.
		viewParentObject = transform.GetChild(0).gameObject;
		_viewTransform = viewParentObject.transform;
		_x = _viewTransform.localPosition.x;
		_y = _viewTransform.localPosition.y;
		_z = _viewTransform.localPosition.z;

		var renderers = viewParentObject.GetComponentsInChildren<SpriteRenderer>();
		foreach (var renderer in renderers) {
			var go = renderer.gameObject;
			if(go.name == "Naked View"){
				_nakedView = go;
				_nakedRenderer = renderer;
				_nakedAnimator = _nakedView.GetComponent<Animator>();
			} else if(go.name == "Armor View"){
				_armorView = go;
				_armorRenderer = renderer;
				_armorAnimator = _armorView.GetComponent<Animator>();
			}
		}

		if(_nakedView == null || _armorView == null){
			Debug.LogError("Missing Knight view", this.gameObject);	
		}
	
        _animGrounded = Animator.StringToHash("Grounded");
        _animSpeed = Animator.StringToHash("Speed");
        _animJumpProgress = Animator.StringToHash("JumpProgress");
		_animCrouching = Animator.StringToHash("Crouching");
		_animPoisoned = Animator.StringToHash("Poisoned");
		_animAttackStart = Animator.StringToHash("AttackStart");
		_animAttackEnd = Animator.StringToHash("AttackEnd");
		_animDead = Animator.StringToHash("Dead");
		_animIdle = Animator.StringToHash("Idle");
		_animClimbedOffLadder = Animator.StringToHash("ClimbedOffLadder");
		_animJumpedOffLadder = Animator.StringToHash("JumpedOffLadder");
		_animOnLadder = Animator.StringToHash("OnLadder");
		_animLadderLinecast = Animator.StringToHash("LadderLinecast");
		_animBaby = Animator.StringToHash("Baby");
		_animBrave = Animator.StringToHash("Brave");
    }

	/// <summary>
	/// SetArmorView assigns animator before Play uses it, so this order is required.
	/// </summary>
	public void Init(ArmorStatus armor)
	{
		viewParentObject.SetActive(true);
		SetArmorView(armor);
		SetPoisoned(false);
		SetCrouching(false);
		animator.Play(_animIdle);
	}

    public void SetAnimationSpeed(float speed)
    {
        _animationSpeed = speed;
        animator.SetFloat(_animSpeed, _animationSpeed);
		// While poisoned, overall playback also follows movement; for example, speed 0.5 plays
		// every clip at half rate.
		if(_isPoisoned){
			animator.speed = speed;
		}
    }

	/// <summary>
	/// Sets overall playback speed and the ladder blend value without touching the Speed parameter.
	/// </summary>
	public void SetAnimationSpeed(float speed, float ladderLinecastSpeed)
	{
		animator.speed = speed;
		animator.SetFloat(_animLadderLinecast, ladderLinecastSpeed);
	}

	public void SetArmorView(ArmorStatus armor)
	{
		// We need to preserve the jump frame when we switch views
		var frame = -1f;
		// Jump progress is read from the previous animator only when airborne; -1 means there is
		// nothing to restore after the switch.
		if(animator != null && _isGrounded == false){
			frame = animator.GetFloat(_animJumpProgress);
		}

		if (armor == ArmorStatus.Armored){
			_armorView.SetActive(true);
			_nakedView.SetActive(false);
			animator = _armorAnimator;
			_currentView = _armorView;
		} else {
			_armorView.SetActive (false);
			_nakedView.SetActive(true);
			animator = _nakedAnimator;
			_currentView = _nakedView;
		}

        // Replays stored state so the newly active animator matches the one it replaces.
        animator.SetBool(_animGrounded, _isGrounded);
        animator.SetBool(_animCrouching, _isCrouching);
		TintView(_isPoisoned ? _poisonedColor : Color.white);
		
		if(frame > -1f){
			animator.SetFloat(_animJumpProgress, frame);
		}
	}

	public void ClimbOnLadder()
	{
		animator.SetTrigger(_animOnLadder);
	}

	public void ClimbOffLadder(bool shouldTransition)
	{
		// The choice is passed as 1 or 0 through the LadderLinecast float.
		var t = shouldTransition ? 1f : 0f;
		animator.SetFloat(_animLadderLinecast, t);
		animator.SetTrigger(_animClimbedOffLadder);
		animator.speed = 1f;
	}

	public void JumpOffLadder()
	{
		animator.SetTrigger(_animJumpedOffLadder);
		animator.speed = 1f;
	}

	public void Baby()
	{
		animator.speed = 1f;
		animator.SetBool("Brave", false);
		animator.SetBool("Baby", true);
		animator.Play(_animBaby);
	}
	public void Brave()
	{
		animator.speed = 1f;
		animator.SetBool("Baby", false);
		animator.SetBool("Brave", true);
		animator.Play(_animBrave);
	}

	public void ClearBabyBrave()
	{
		animator.SetBool("Brave", false);
		animator.SetBool("Baby", false);
		animator.Play(_animIdle);
		animator.speed = 1f;
	}

	/// <summary>
	/// Sets only the animator parameter; unlike SetGrounded, it leaves _isGrounded unchanged.
	/// </summary>
	private void OnGroundChange(bool grounded)
	{
		animator.SetBool(_animGrounded, grounded);
	}

	public void ChangeDirection()
	{
		// Negating x scale flips the sprite, and negating the cached x offset mirrors an
		// off-center view to the other side.
		var scale = _viewTransform.localScale;
		_viewTransform.localScale = new Vector3(-scale.x, scale.y, scale.z);
		_x = -_x;
		_viewTransform.localPosition = new Vector3(_x, _y, _z);
	}

	public void Kill(GameObject killer, bool isInvincible)
	{
		animator.SetTrigger(_animDead);
		// This resets the Speed parameter to 1 and, while poisoned, overall playback too.
		SetAnimationSpeed(1f);
	}

	public void SetPoisoned(bool isPoisoned)
	{
		_isPoisoned = isPoisoned;
		animator.SetBool(_animPoisoned, _isPoisoned);
		if(isPoisoned){
			TintView(_poisonedColor);
		} else {
			TintView(Color.white);
		}
	}
		
	public void SetAttacking(bool attacking)
	{
		// Attack triggers fire only on the ground; airborne calls change nothing.
		if(_isGrounded){
			animator.speed = 1f;
			if(attacking){
				animator.SetTrigger(_animAttackStart);
			} else {
				animator.SetTrigger(_animAttackEnd);
			}
		}
	}

	public void SetCrouching(bool isCrouching)
	{
		_isCrouching = isCrouching;
		animator.speed = 1f;
		animator.SetBool(_animCrouching, isCrouching);
	}

	public void SetGrounded(bool isGrounded)
	{
		_isGrounded = isGrounded;
		animator.SetBool(_animGrounded, isGrounded);
	}

	public void Blink(float timeToBlink)
	{
		// Stopping by name first restarts the blink, so two calls do not alternate the color
		// together.
		StopCoroutine("BlinkCoroutine");
		StartCoroutine("BlinkCoroutine", timeToBlink);
	}

	IEnumerator BlinkCoroutine(float timeToBlink)
	{
		// The renderer is chosen once when the blink starts.
		SpriteRenderer renderer = _currentView == _nakedView ? _nakedRenderer : _armorRenderer;
		// Each loop pass spends two intervals, giving about ten on/off cycles; for example, 2
		// seconds gives 0.1-second intervals.
		float blinkIntervalTime = timeToBlink / 20f;
		float time = timeToBlink;
		while(time > 0f){
			renderer.color = Color.clear;
			yield return new WaitForSeconds(blinkIntervalTime);
			renderer.color = _isPoisoned ? _poisonedColor : Color.white;
			yield return new WaitForSeconds(blinkIntervalTime);
			time -= (blinkIntervalTime*2);
		}
		// Restores the tint at the end, keeping the green color while poisoned.
		renderer.color = _isPoisoned ? _poisonedColor : Color.white;
	}

	private void TintView(Color viewColor)
	{
		// Only the current view is tinted; SetArmorView re-tints the view it switches to.
		var spriteRenderer = _currentView.GetComponent<SpriteRenderer>();
		spriteRenderer.color = viewColor;
	}


	public void SetJumpProgress(Vector2 velocity)
	{
		// Maps vertical velocity to three jump frames: above 200 is rising (0), above -300 up to
		// 200 is the apex (0.5), and -300 or below is falling (1). For example, y = -100 gives
		// 0.5.
		if(velocity.y > 200f){
			animator.SetFloat(_animJumpProgress, 0f);
		} else if(velocity.y > -300f){
			animator.SetFloat(_animJumpProgress, 0.5f);
		} else {
			animator.SetFloat(_animJumpProgress, 1f);
		}
	}
}
