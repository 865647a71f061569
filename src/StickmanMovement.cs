/*
 * Turns input into forces on the hip Rigidbody and into timed flags (attacking, nonWeaponAttack,
 * goingDown) that Update clears. Every action is ignored while frozen or dead. Ranged weapons fire
 * at their attackDelay and are dropped when empty. Melee and unarmed attacks block a repeat until
 * their flag expires. Each attack may start the special cooldown and raises OnStickmaAttack.
 */
using UnityEngine;

/// <summary>
/// Moves, jumps and attacks for a Stickman by recording state and pushing the hip's Rigidbody.
/// </summary>
public class StickmanMovement : MonoBehaviour
{
	public float moveForce = 40f;
	public float jumpForce = 60f;
	public float attackForce = 20f;
	public float attackDuration = 0.4f;
	public float downDuration = 0.5f;
	public MaintainHeight maintainHeight;

	public bool freeze;
	public bool onOutControl;
	public bool attacking;
	public bool nonWeaponAttack;
	public bool goingDown;
	public float lookSide = 1f;

	Stickman stickman;
	Rigidbody hipBody;
	float lastShotTime = -999f;
	float swingLeft, punchLeft, downLeft;

	void Awake ()
	{
		stickman = GetComponent<Stickman> ();
	}

	void Update ()
	{
		float dt = Time.deltaTime;
		// A flag clears on the frame its timer crosses zero, so 0.4 s at 60 fps lasts about 24
		// frames.
		if (swingLeft > 0f && (swingLeft -= dt) <= 0f)
			attacking = false;
		if (punchLeft > 0f && (punchLeft -= dt) <= 0f)
			nonWeaponAttack = false;
		if (downLeft > 0f && (downLeft -= dt) <= 0f)
			goingDown = false;
	}

	/// <summary>
	/// The hip body is fetched on first use and cached.
	/// </summary>
	Rigidbody Body {
		get {
			if (hipBody == null)
				hipBody = stickman.hip.GetComponent<Rigidbody> ();
			return hipBody;
		}
	}

	bool CanAct {
		get {
			return !freeze && stickman.isAlive;
		}
	}

	public void Freeze ()
	{
		freeze = true;
		foreach (StickmanPart p in stickman.listStickmanPart) {
			p.RBody.velocity = Vector3.zero;
			p.RBody.angularVelocity = Vector3.zero;
		}
	}

	public void DeFreeze ()
	{
		freeze = false;
	}

	public void Standing ()
	{
		Vector3 v = Body.velocity;
		v.x = 0f;
		Body.velocity = v;
	}

	public void Move (float dir)
	{
		if (!CanAct || dir == 0f)
			return;
		lookSide = Mathf.Sign (dir);
		Body.AddForce (new Vector3 (lookSide * moveForce, 0f, 0f));
	}

	public void Jump ()
	{
		if (CanAct)
			Body.AddForce (Vector3.up * jumpForce, ForceMode.Impulse);
	}

	public void Down ()
	{
		if (!CanAct)
			return;
		goingDown = true;
		downLeft = downDuration;
	}

	public void aim (Vector3 dir)
	{
		Weapon w = stickman.Holder.CurrentWeapon;
		if (w == null || dir == Vector3.zero)
			return;
		// Rotates the weapon about z to the direction's angle, so (0,1,0) gives 90 degrees.
		w.transform.eulerAngles = new Vector3 (0f, 0f, Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg);
		w.CheckScaleSide ();
	}

	public void Attack (Vector3 dir)
	{
		if (!CanAct)
			return;
		Weapon w = stickman.Holder.CurrentWeapon;
		if (w != null)
			aim (dir);
		if (w != null && w.type != WEAPON_TYPE.MELEE) {
			// lastShotTime starts at -999, so attackDelay never holds back the first shot.
			if (w.currentNumRounds > 0 && Time.time - lastShotTime >= w.attackDelay) {
				lastShotTime = Time.time;
				ChargeSpecial ();
				w.Attack ();
				RaiseAttack (dir);
			}
			// This runs after firing, so the shot that spends the last round also drops the weapon
			// at once.
			if (w.currentNumRounds <= 0) {
				w.StopAttack ();
				stickman.Holder.ThrowWeapon ();
			}
			return;
		}
		if (attacking || nonWeaponAttack)
			return;
		ChargeSpecial ();
		if (w != null) {
			attacking = true;
			swingLeft = attackDuration;
		} else {
			nonWeaponAttack = true;
			punchLeft = attackDuration;
		}
		RaiseAttack (dir);
	}

	void ChargeSpecial ()
	{
		// Doubles the next unarmed hit and restarts the cooldown only when a special attack exists
		// and its cooldown has run out.
		if (stickman.specialAttackTime > 0f && stickman.DelayShoot <= 0f) {
			stickman.hitMultiplier = 2f;
			stickman.DelayShoot = stickman.specialAttackTime;
		}
	}

	void RaiseAttack (Vector3 dir)
	{
		if (stickman.OnStickmaAttack != null)
			stickman.OnStickmaAttack (stickman, dir);
	}

	public void StopAttack ()
	{
		Weapon w = stickman.Holder.CurrentWeapon;
		if (w != null)
			w.StopAttack ();
		attacking = false;
		swingLeft = 0f;
	}
}
