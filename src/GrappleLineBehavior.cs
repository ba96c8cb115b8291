/*
 * Drives a grapple hook projectile fired by a shooter. Kickoff aims and launches it, and Update
 * measures how far it has moved from its launch point and pulls it back once it is past 2.75
 * units. Trigger contacts either latch it onto a block or drag a hit player toward the point
 * halfway to the shooter. During retraction the hook is moved by hand each frame and destroyed
 * within 1 unit of the launch point or after about a third of a second.
 */
using UnityEngine;
using TKFM;

public class GrappleLineBehavior : MonoBehaviour {
	public GameObject shooter;
	private float distance;
	private Vector3 origin;
	private float Speed = 8;
	/// <summary>
	/// Lifetime budget in seconds, counted down only while retracting.
	/// </summary>
	private float deathTimer = 0.33f;
	private bool retracting = false;
	private bool retractingPlayer = false;
	Vector3 midpoint;

	private void AssignOwner(GameObject owner)
	{
		this.shooter = owner;
	}
	private void Kickoff(Vector3 dir) {
		dir.Normalize();
		origin = this.transform.position;
		
		// side is dir turned 90 degrees, and its dot with right equals -dir.y, so upward shots get
		// a negative sign; e.g. dir (0,1) turns 90 into -90 about Vector3.back, which is +90 about
		// z and points the sprite's right axis up along dir.
		Vector2 side = new Vector2(-dir.y, dir.x);
        float directionalHelper = (Vector2.Dot(side, Vector3.right) < 0.0f ? -1.0f : 1.0f);
		float angle = Vector3.Angle(Vector3.right, dir) * directionalHelper;
		this.transform.rotation = Quaternion.AngleAxis(angle, Vector3.back);
		// Gravity is turned off so the impulse of Speed 8 carries the hook in a straight line.
		this.GetComponent<Rigidbody2D>().gravityScale = 0;
		this.GetComponent<Rigidbody2D>().AddForce(dir * Speed, ForceMode2D.Impulse);
	}

    void Update() {
		// Measured from the launch point, not from the shooter, so the kill checks below end
		// retraction near where the hook started.
		distance = Vector3.Distance(origin, this.transform.position);

		if(retracting) {
			deathTimer -= Time.deltaTime;

			Vector3 heading = Vector3.Normalize(shooter.transform.position - this.transform.position);
			// Moves 0.25 units per frame, regardless of frame time.
			this.transform.position += heading*0.25f;

			if (distance < 1)
				KillHook();
			if (deathTimer < 0)
				KillHook();
		}

		if(retractingPlayer) {
			deathTimer -= Time.deltaTime;

			Vector3 heading = Vector3.Normalize(midpoint - this.transform.position);
			this.transform.position += heading*0.25f;

			if (distance < 1)
				KillHook();
			if (deathTimer < 0)
				KillHook();
		}

		// retractingPlayer does not set retracting, so a hook that is pulling a player can still
		// switch to plain retraction here once it is past 2.75 units.
		if (distance > 2.75f && !retracting)
			RetractHook();
    }

    void OnTriggerEnter2D(Collider2D col) {
		// A tk2dTiledSprite counts as a block: the shooter is told, the hook stops where it is,
		// and a brick destruction sound plays at the block.
		if (col.gameObject.GetComponent<tk2dTiledSprite>() != null)
		{
			shooter.SendMessage("GrappleHookedBlock");
			this.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
			this.GetComponent<Rigidbody2D>().angularVelocity = 0;
			this.GetComponent<Rigidbody2D>().gravityScale = 0;
			FindObjectOfType<audio_blockDestructionManager>().spawnSound(BlockType.Brick, col.gameObject);
		}
		// Any KOpController other than the shooter's own pc counts as a hit player.
		if (col.gameObject.GetComponent<KOpController>() != null && col.gameObject.GetComponent<KOpController>() != shooter.GetComponent<GrappleBehavior>().pc)
		{
			RetractHookedPlayer(col.gameObject);
			col.GetComponent<audio_playerAudioManager>().playHurt();
		}
	}
	private void RetractHook() {
		// Disabling the collider stops further trigger hits on the way back, and the zeroed
		// velocity leaves the motion to Update.
		this.GetComponent<BoxCollider2D> ().enabled = false;
		retracting = true;
		this.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
		this.GetComponent<Rigidbody2D>().angularVelocity = 0;

	}
	private void RetractHookedPlayer(GameObject hookedPlayer) {
		// Halfway point between shooter and hook in x and y, keeping the hook's z; the shooter,
		// the hooked player and the hook all head there.
		midpoint = new Vector3 ((shooter.transform.position.x + this.transform.position.x) / 2, (shooter.transform.position.y + this.transform.position.y) / 2, this.transform.position.z);
		this.GetComponent<BoxCollider2D> ().enabled = false;
		shooter.GetComponent<GrappleBehavior> ().GrappleHookedPlayer(midpoint);
		hookedPlayer.GetComponent<KOpController> ().HookedByGrapple (0.5f, midpoint);
		retractingPlayer = true;
		this.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
		this.GetComponent<Rigidbody2D>().angularVelocity = 0;
		this.GetComponent<Rigidbody2D>().gravityScale = 0;
	}

	private void KillHook() {
		Destroy (this.gameObject);
	}
}
