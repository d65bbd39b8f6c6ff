/*
 * Loops idle animation for Amy, Jalmera and a chair. All three are set rocking at Start, and Amy
 * looks around at random intervals. While Amy's animator reports Rocking 2, a shared stroke plays
 * on all three at random intervals. The stroking flag blocks further strokes until StrokeEnd is
 * called.
 */
using UnityEngine;

public class AmyTerminalHallwayBehavior : MonoBehaviour {
	public Animator amyAnim;
	public Animator jalmeraAnim;

	public Animator chairAnim;

    public float amyLookTime = 22;
    public float strokeInterval = 10;

	private float amyLookTimer = 0;

    private float _amyLookTime = 0;
    private float _strokeInterval = 0;

	public float strokeTimer = 0;
	private bool stroking = false;

	int rocking = 1;
	
	// Use this for initialization
	void Start ()
	{
        _amyLookTime = amyLookTime;
        _strokeInterval = strokeInterval;
	

		ChairRock();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Rocking is read back from Amy's animator each frame, so whatever changes that parameter
		// also gates the stroke timer.
		rocking = amyAnim.GetInteger("Rocking");
		float deltaTime = Time.deltaTime;

		amyLookTimer += deltaTime;

		if (amyLookTimer > amyLookTime) {
			AmyLook();
		}

		if(rocking == 2 && !stroking) // rocking
		{
			chairAnim.SetInteger("Rocking", 2);

			strokeTimer += deltaTime;

			if (strokeTimer > strokeInterval) {
				Stroke();
			}
		}
	}

	void StrokeEnd()
	{
		stroking = false;
	}

	void Stroke()
	{
		stroking = true;
		strokeTimer = 0;
		// The next interval is random between the base and double it: a base of 10 gives 10 to 20
		// seconds. The timer resumes only after StrokeEnd.
		strokeInterval = UnityEngine.Random.Range(_strokeInterval,_strokeInterval*2);
		
		amyAnim.SetBool("Stroke", true);
		jalmeraAnim.SetBool("Stroke", true);
		chairAnim.SetBool("Stroke", true);
	}

	public void ChairRock(){
		chairAnim.SetInteger("Rocking", 2);
		amyAnim.SetInteger("Rocking", 2);
		jalmeraAnim.SetInteger("Rocking", 2);
	}

	
	void AmyLook()
	{
		amyLookTimer = 0;
		// With the default 22, the next look comes 22 to 66 seconds later, and the Invoke below
		// ends this look after 3 to 6 seconds.
		amyLookTime = UnityEngine.Random.Range(_amyLookTime,_amyLookTime*3);
		amyAnim.SetInteger("look", 1);

		Invoke("AmyStopLook", UnityEngine.Random.Range(3f,6f));
	}
	
	void AmyStopLook()
	{
		amyAnim.SetInteger("look", 0);
	}
}
