/*
 * Passes hits on one body part to its Stickman and, during an unarmed attack, turns collisions
 * with a live enemy part into hits.
 */
using UnityEngine;

/// <summary>
/// One body part of a stickman: takes hits for it and lands its unarmed punches.
/// </summary>
public class StickmanPart : MonoBehaviour
{
	public Stickman stickman;
	public Rigidbody RBody;
	public Collider PartCollider;
	public bool canGetHit = true;
	public float hitForce = 20f;

	void Awake ()
	{
		RBody = GetComponent<Rigidbody> ();
		PartCollider = GetComponent<Collider> ();
	}

	public void DirectHit (Vector3 pos, Vector3 dir, int damage, Stickman attacker)
	{
		if (!canGetHit)
			return;
		// Knockback uses the attacker's attackForce, or this part's hitForce when there is no
		// attacker.
		float force = attacker != null ? attacker.movement.attackForce : hitForce;
		RBody.AddForce (dir * force, ForceMode.Impulse);
		stickman.TakeDamage (attacker, damage, this);
	}

	void OnCollisionEnter (Collision collision)
	{
		if (!stickman.isAlive || !stickman.movement.nonWeaponAttack)
			return;
		StickmanPart other = collision.gameObject.GetComponent<StickmanPart> ();
		if (other == null || !other.stickman.isAlive || other.stickman.allyFlag == stickman.allyFlag)
			return;
		Vector3 dir = (other.transform.position - transform.position).normalized;
		// Damage is unarmedAttackDamage times hitMultiplier, truncated, so 5 * 2 = 10. The
		// multiplier then resets to 1, so a special charge doubles only one punch.
		other.DirectHit (transform.position, dir, (int)(stickman.unarmedAttackDamage * stickman.hitMultiplier), stickman);
		stickman.hitMultiplier = 1f;
	}
}
