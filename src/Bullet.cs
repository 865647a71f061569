using UnityEngine;

/// <summary>
/// A shot from a gun, or the hit volume of a laser beam (destroyOnHit off), that damages enemies of its shooter.
/// </summary>
public class Bullet : MonoBehaviour
{
	public Stickman shooter;
	public int damage;
	public float speed = 40f;
	public float lifeTime = 2f;
	public bool destroyOnHit = true;

	void Start ()
	{
		if (destroyOnHit)
			Destroy (gameObject, lifeTime);
	}

	public void SetVelocity ()
	{
		GetComponent<Rigidbody> ().velocity = transform.right * speed;
	}

	void OnCollisionEnter (Collision collision)
	{
		StickmanPart part = collision.gameObject.GetComponent<StickmanPart> ();
		if (part != null) {
			if (!part.stickman.isAlive || (shooter != null && part.stickman.allyFlag == shooter.allyFlag))
				return;
			part.DirectHit (transform.position, transform.right, damage, shooter);
			if (destroyOnHit)
				Destroy (gameObject);
			return;
		}
		SupplyBox box = collision.gameObject.GetComponent<SupplyBox> ();
		if (box != null) {
			box.TakeDamage (shooter);
			if (destroyOnHit)
				Destroy (gameObject);
		}
	}
}
