/*
 * Swings its object about z by a sine offset from the angles taken when StartSwing first runs.
 * While swinging, it damages any live stickman part it hits.
 */
using UnityEngine;

/// <summary>
/// A swinging spiked trap that hurts any stickman it touches once the fight starts.
/// </summary>
public class CauGai : MonoBehaviour
{
	public int damage = 20;
	public float amplitude = 45f;
	public float swingSpeed = 2f;

	bool swinging;
	float swingTime;
	Vector3 startAngles;

	public void StartSwing ()
	{
		if (swinging)
			return;
		swinging = true;
		swingTime = 0f;
		startAngles = transform.localEulerAngles;
	}

	void Update ()
	{
		if (!swinging)
			return;
		swingTime += Time.deltaTime;
		// The offset is amplitude × sin(t × swingSpeed); with 45 and 2 it sweeps ±45 degrees, one
		// full swing about every 3.14 seconds.
		transform.localEulerAngles = startAngles + new Vector3 (0f, 0f, amplitude * Mathf.Sin (swingTime * swingSpeed));
	}

	void OnCollisionEnter (Collision collision)
	{
		// Contacts before StartSwing deal no damage.
		if (!swinging)
			return;
		StickmanPart part = collision.gameObject.GetComponent<StickmanPart> ();
		if (part == null || !part.stickman.isAlive)
			return;
		Vector3 dir = (part.transform.position - transform.position).normalized;
		part.DirectHit (part.transform.position, dir, damage, null);
	}
}
