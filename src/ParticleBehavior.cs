/*
 * Drives a short-lived tk2d sprite effect. On Start it may give an attached Rigidbody2D a single
 * impulse and may turn the sprite to a random angle. It can also arm either or both ways of
 * destroying the object: a timed coroutine, or the animator's clip-completed event.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (tk2dSprite))]
[RequireComponent (typeof (tk2dSpriteAnimator))]
public class ParticleBehavior : MonoBehaviour {
	
	[SerializeField]
	private bool DeathCountdownOnStart = false;
	[SerializeField]
	private int DieAfterXSeconds = 0;
	[SerializeField]
	private bool PulseOnStart = false;
	[SerializeField]
	private bool RandomPulseSpeed = false;
	[SerializeField]
	private Vector2 RandomPulseSpeedRange;
	[SerializeField]
	private bool RandomPulseDirection = false;
	[SerializeField]
	private Vector3 PulseDirection;
	[SerializeField]
	private bool RandomRotation = false;
	[SerializeField]
	private bool DestroyParentOnDeath = false;
	[SerializeField]
	private bool DestroyAfterAnimComplete = true;
	[SerializeField]
	private bool RespectDirection = false;
	
	private bool PhysicsEnabled = false;
	
	private tk2dSprite particlesprite;
	private tk2dSpriteAnimator particlespriteanimator;
	private tk2dSpriteAnimationClip particledeathclip;

	void Start () {

		// PhysicsEnabled is set only here, so a Rigidbody2D added after Start never gets a pulse.
		// Pulse needs that check because it calls AddForce on the component directly.
		if (this.gameObject.GetComponent<Rigidbody2D>() != null)
		{
			PhysicsEnabled = true;
		}

		if (PhysicsEnabled && PulseOnStart)
		{
			Pulse();
		}

		if (RandomRotation)
		{
			SetParticletoRandomRotation();
		}
		
		particlespriteanimator = this.gameObject.GetComponent<tk2dSpriteAnimator>();
		particledeathclip = particlespriteanimator.CurrentClip;
		
		if (DeathCountdownOnStart)
		{
			StartCoroutine("DieAfterATime");
		}

		if (DestroyAfterAnimComplete)
		{
			// Die matches the AnimationCompleted handler signature. If the countdown is also
			// armed, whichever fires first destroys the object.
			particlespriteanimator.AnimationCompleted += Die;
		}

	}
	
	void SetParticletoRandomRotation()
	{
		// The integer overload of Random.Range is used, so the z rotation is a whole number of
		// degrees.
		this.transform.Rotate(new Vector3(0f, 0f, 1f), (float)Random.Range(180, -180));
	}

	void Pulse()
	{
		float PulseVectorX = 0f;
		float PulseVectorY = 0f;
		float PulseVectorMultiplier = 1;
		if (RandomPulseSpeed)
		{
			// The multiplier only scales the random-direction range. A fixed PulseDirection is
			// applied as is.
			PulseVectorMultiplier = Random.Range(RandomPulseSpeedRange.x, RandomPulseSpeedRange.y);
		}
		if (RandomPulseDirection)
		{
			// Each component is drawn from -m to 2m; with multiplier m = 1.5, x and y each fall
			// between -1.5 and 3.
			PulseVectorX = Random.Range(-1f * PulseVectorMultiplier, 2f * PulseVectorMultiplier);
			PulseVectorY = Random.Range(-1f * PulseVectorMultiplier, 2f * PulseVectorMultiplier);
		}
		else if (!RandomPulseDirection)
		{
			PulseVectorX = PulseDirection.x;
			PulseVectorY = PulseDirection.y;
		}
		this.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(PulseVectorX, PulseVectorY), ForceMode2D.Impulse);
	}
	
	IEnumerator DieAfterATime()
	{
		// A value of zero skips the wait, so the object is destroyed in the same frame the
		// coroutine starts.
		if (DieAfterXSeconds != 0)
		{
			yield return new WaitForSeconds((float)DieAfterXSeconds);
		}
		Destroy(this.gameObject);
	}

	void Die (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
		
		if (DestroyParentOnDeath)
		{
			// Destroying the parent also destroys this child. Both destructions complete at the
			// end of the frame.
			Destroy(this.transform.parent.gameObject);
		}
		
		Destroy(this.gameObject);
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
