/*
 * On Start it uses or adds a gravity-free Rigidbody. It gives itself one impulse toward a point
 * offset by half of tumorLaneOffset from the Jalmera animator, plus a random spin. Each frame it
 * grows by growRate. Once dying, it changes size by shrinkRate and is destroyed when its x scale
 * reaches zero. Touching a visible balloon hides that balloon and starts the shrink.
 */
using UnityEngine;

// A tumor of the moon game: drifts along its lane toward Jalmera's balloons, spinning and growing; one it touches pops.
public class TumorAsteroid : MonoBehaviour
{
	public MoonGame moonGame;
	public float force, rotateForce, growRate, shrinkRate;
	public FirstPersonCamera firstPersonCamera;
	public Animator jalmeraMoonAnimator;
	public Transform sceneLighting;
	public Vector3 tumorLaneOffset;
	public bool dying;

	Rigidbody body;

	void Start()
	{
		body = GetComponent<Rigidbody>();
		if (body == null)
		{
			body = gameObject.AddComponent<Rigidbody>();
			body.useGravity = false;
		}
		if (jalmeraMoonAnimator != null)
		{
			Vector3 target = jalmeraMoonAnimator.transform.position + tumorLaneOffset / 2f;
			body.AddForce((target - transform.position).normalized * force, ForceMode.Impulse);
		}
		body.AddTorque(Random.onUnitSphere * rotateForce, ForceMode.Impulse);
	}

	void Update()
	{
		float rate = dying ? shrinkRate : growRate;
		transform.localScale += Vector3.one * rate * Time.deltaTime;
		if (dying && transform.localScale.x <= 0f) Destroy(gameObject);
	}

	void OnTriggerEnter(Collider other) { Touch(other.gameObject); }

	void OnCollisionEnter(Collision collision) { Touch(collision.collider.gameObject); }

	void Touch(GameObject other)
	{
		if (dying || moonGame == null || !moonGame.balloons.Contains(other)) return;
		Renderer r = other.GetComponent<Renderer>();
		// Game over is checked before the balloon is hidden, so once the game is over no further
		// balloon pops.
		if (r == null || !r.enabled || moonGame.CheckGameOver()) return;
		r.enabled = false;
		KillMe();
		moonGame.CheckGameOver();
	}

	public void KillMe()
	{
		dying = true;
		// A non-negative shrinkRate is replaced by a shrink at least as fast as the growth. For
		// example, growRate 0.5 gives −0.5 per second. A negative value set beforehand is kept.
		if (shrinkRate >= 0f) shrinkRate = -Mathf.Max(0.2f, growRate);
	}
}
