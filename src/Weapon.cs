/*
 * Drives a weapon that can be picked up. When an unowned weapon touches a living stickman, that
 * stickman's holder picks it up. Joint then pins the weapon to the holder's part with a sprung
 * hinge, and DisJoint frees it again. While held, Attack spawns bullets by gun type or enables an
 * attached laser, and Update drains laser rounds over time. A melee weapon deals damage on contact
 * while its holder is attacking. Child object 1 is hidden while the weapon is held and shown after
 * a delay once it is free.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
public class Weapon : MonoBehaviour
{
	#region Properties

	//ID
	public int id = 0;
	
    public WEAPON_TYPE type;

	//Rigidbody
	public Rigidbody rigidBody;

	//Colliders (need update)
	[SerializeField]
	Collider[] cols;

	//joint
	HingeJoint connectingJoint;

	//Bullet attack Speed
	public float attackDelay;
	public float recoilForce;

	//Muzzle
	public Transform muzzleTransform;

	/// <summary>
	/// Counts down from maxRounds; Awake and Init refill it, while Attack and the laser drain in
	/// Update reduce it.
	/// </summary>
	public int currentNumRounds;
	public int maxRounds = 15;

    [SerializeField]
	StickmanHolder holder;

	public bool HasOwner {
		get {
			return holder != null;
		}
	}

	//BULLET
	public Bullet bulletPrefab;
	public int damage;
	public GUN_TYPE gType;

	public int WeaponRank {
		get {
			return (int)type;
		}
	}

	/// <summary>
	/// Degrees around 0 and 180 within which CheckScaleSide keeps the current flip.
	/// </summary>
	private float flipDeadZone = 20f;
	Transform scaler;

	public float preferedRange;

    //Laser
    public Bullet bulletAttach;

	private AudioSource AttackSource;
	public AudioClip AttackClip;

	/// <summary>
	/// The stickman hit within the last 0.18 seconds, set and cleared by coroAttackMelee.
	/// </summary>
	Stickman hitRegisterStickman;

	public Laser laser;

	public GameObject sang;
	#endregion

    //FX
    public ParticleSystem particle;

	public void Awake ()
	{
		rigidBody = GetComponent<Rigidbody> ();
		cols = GetComponentsInChildren<Collider> ();
		AttackSource = GetComponent<AudioSource> ();
		// Child 0 is the transform CheckScaleSide mirrors and child 1 becomes sang, so Awake needs
		// at least two children.
		scaler = transform.GetChild (0);
		rigidBody.maxAngularVelocity = 40;
		currentNumRounds = maxRounds;
		if (laser != null) {
			laser.HideLaser ();
		}

		sang = transform.GetChild (1).gameObject;
		HideSang ();
		// Joint cancels this pending call with CancelInvoke if the weapon is picked up first.
		Invoke ("ShowSang", 8f);

	}

	/// <summary>
	/// Repeats the rigidbody setup and round refill from Awake, without touching colliders, audio
	/// or children.
	/// </summary>
	public void Init ()
	{
		rigidBody = GetComponent<Rigidbody> ();
		rigidBody.maxAngularVelocity = 40;
		currentNumRounds = maxRounds;
	}

	void OnCollisionEnter (Collision collision)
	{
		//Collide stickman
		if (collision.gameObject.CompareTag ("Stickman")) {

			//chưa có chủ
			if (!HasOwner) {

				//pick
				StickmanHolder pickingHolder = collision.gameObject.GetComponent<StickmanPart> ().stickman.Holder;
				// A dead stickman cannot pick the weapon up.
				if (!pickingHolder.part.stickman.isAlive) {
					return;
				}

				pickingHolder.PickUpWeapon (this, false);

			} else {
				//có chủ --> gây damage
				if (HasOwner) {
					if (type == WEAPON_TYPE.Melee) {
						//dang tan cong
						if (holder.part.stickman.movement.attacking) {

							//null check
							if (holder == null) {
								return;
							}

							StickmanPart hitPart = collision.gameObject.GetComponent<StickmanPart> ();
							if (hitPart == null) {
								return;
							}
							//same ally
							if (!hitPart.stickman.isAlive || hitPart.stickman.allyFlag == holder.part.stickman.allyFlag) {
								return;
							}

							//hit 2 similar times
							if (hitRegisterStickman != null && hitRegisterStickman == hitPart.stickman) {
								return;
							}

							// Opens a 0.18 second window in which the check above blocks a second
							// hit on this stickman.
							StartCoroutine (coroAttackMelee (hitPart.stickman));

							//damage
							Vector3 pos = holder.transform.position;
							Vector3 dir = hitPart.transform.position - pos;
							dir.Normalize ();
							// Forcing y to -0.5 after normalizing tilts every hit downward by the
							// same amount.
							dir.y = -0.5f;
							// Damage is scaled by the holder's hitMultiplier, which is reset to 1
							// right after, so a boost lasts one hit; for example, damage 20 with
							// multiplier 1.5 deals 30.
							hitPart.DirectHit (pos, dir, (int)(damage * holder.part.stickman.hitMultiplier), holder.part.stickman);
							holder.part.stickman.hitMultiplier = 1f;

							//Effect						
							float angle = Vector3.Angle (dir, Vector3.right);
							if (angle > 180f) {
								angle -= 360f;
							}
							// The cross product's z equals dir.y, here -0.5, so the angle comes
							// out negative, measured below the x axis.
							angle *= Mathf.Sign (Vector3.Cross (Vector3.right, dir).z);

							GameParticlesManager.instance.ShowHitParticle (pos, angle, hitPart.stickman.startColor);
						}
					}
				}
			}
		} else {
			SupplyBox sup = collision.gameObject.GetComponent<SupplyBox> ();
			// A SupplyBox is damaged on behalf of the holder's stickman only while the weapon is
			// held.
			if (sup != null && holder != null) {
				sup.TakeDamage (holder.part.stickman);
			}
		}
	}

	IEnumerator coroAttackMelee (Stickman s)
	{
		hitRegisterStickman = s;
		yield return new WaitForSeconds (0.18f);
		hitRegisterStickman = null;
	}

	#region public methods

	public void Joint (StickmanHolder holder)
	{
		// An already jointed weapon keeps its current holder.
		if (connectingJoint != null) {
			return;
		}
		
		this.holder = holder;
		// Colliders stay off while the weapon is snapped into place and are switched back on once
		// the joint is set.
		foreach (Collider col in cols) {
			col.enabled = false;
		}
		// Collisions with the holder's own body are ignored until delayRepick restores them after
		// a drop.
		holder.part.stickman.SetIngnoreColliders (cols, true);

		connectingJoint = gameObject.AddComponent<HingeJoint> ();
		connectingJoint.connectedBody = holder.part.RBody;
		
		// Parenting briefly lets holdTransform's local position place the weapon in the holder's
		// frame; the parent is cleared below and the hinge keeps it attached.
		transform.parent = holder.transform;
		transform.localPosition = holder.holdTransform.localPosition;
		transform.localScale = Vector3.one;
		transform.localEulerAngles = Vector3.zero;
		
		connectingJoint.anchor = Vector3.zero;
		connectingJoint.axis = new Vector3 (0, 0, 1);
		connectingJoint.connectedAnchor = Vector3.zero;
		// A spring with target 0 pulls the hinge back to its starting angle about the z axis.
		connectingJoint.spring = new JointSpring{ spring = 2500f, damper = 0f, targetPosition = 0f };
		connectingJoint.useSpring = true;
		
		connectingJoint.enablePreprocessing = false;

		// Gravity is off while held so the weapon does not sag on the joint.
		rigidBody.useGravity = false;
		transform.parent = null;

		foreach (Collider col in cols) {
			col.enabled = true;
		}

        //if laser
        if (gType == GUN_TYPE.LASER)
        {
            bulletAttach.shooter = this.holder.part.stickman;
        }

		if (laser != null) {
			laser.ShowLaser ();
		}

		// Cancels any pending ShowSang so sang stays hidden while the weapon is held.
		CancelInvoke();
		HideSang ();
	}

	public void DisJoint ()
	{
		if (connectingJoint == null)
			return;
		
		// The coroutine receives the holder before the next lines clear it.
		StartCoroutine (delayRepick (holder));
		transform.parent = null;
		holder = null;

		rigidBody.useGravity = true;
		Destroy (connectingJoint);

		if (laser != null) {
			laser.HideLaser ();
		}

		// sang reappears 5 seconds after a drop unless a new Joint cancels it first.
		Invoke ("ShowSang", 5f);
	}

	void ShowSang ()
	{
		sang.SetActive (true);
	}

	void HideSang ()
	{
		sang.SetActive (false);
	}

	#endregion

	public Stickman delayedPickStick;
	/// <summary>
	/// For 2 seconds after a drop, delayedPickStick names the old holder's stickman; after that,
	/// collisions between the weapon and that stickman are restored.
	/// </summary>
	IEnumerator delayRepick (StickmanHolder oldHolder)
	{
		if (oldHolder != null) {
			delayedPickStick = oldHolder.part.stickman;
			yield return new WaitForSeconds (2);
			if (oldHolder != null) {
				oldHolder.part.stickman.SetIngnoreColliders (cols, false);
			}
			
			delayedPickStick = null;
		}
	}

	#region laser

	bool laserAttacking = false;
	float roundTimeLeft = 0;

	// Update is called once per frame
	void Update ()
	{
		// For example, attackDelay 0.1 with 15 rounds leaves 14 after Attack, and the beam then
		// runs about 1.4 seconds before StopAttack.
		if (laserAttacking) {
			roundTimeLeft -= Time.deltaTime;
			if (roundTimeLeft <= 0) {
				currentNumRounds--;
				roundTimeLeft = attackDelay;
				if (currentNumRounds <= 0) {
					StopAttack ();
				}
			}
		}
	}
	#endregion

	#region attacking

	public void Attack ()
	{
		switch (gType) {
		case GUN_TYPE.NORMAL:
			// The bullet faces along the weapon's rotation, and its shooter, velocity and damage
			// are set only when the weapon is held.
			Bullet b = Instantiate (bulletPrefab, muzzleTransform.position, Quaternion.Euler (transform.eulerAngles));
			if (particle != null) {
				particle.Play (true);
			}
			if (holder != null) {
				b.shooter = holder.part.stickman;
				b.SetVelocity ();
				b.damage = damage;
				
			}
			break;
		case GUN_TYPE.SHOTGUN:
			if (particle != null) {
				particle.Play (true);
			}
			// i from 0 to 3 gives offsets of -1, -0.5, 0 and 0.5 units along the weapon's right
			// axis and turns of -20, -10, 0 and 10 degrees.
			for (int i = 0; i < 4; i++) {
				Bullet bullet = Instantiate (bulletPrefab, muzzleTransform.position + transform.right * (i - 2) * 0.5f, Quaternion.Euler (transform.eulerAngles + new Vector3 (0, 0, (i - 2) * 10)));
				bullet.shooter = holder.part.stickman;
				bullet.SetVelocity ();
				bullet.damage = damage;
				
			}
			break;
		case GUN_TYPE.FLAME:
			// With int arguments Random.Range returns 0 to 3, so a flame bullet is offset -1 to
			// 0.5 units sideways and turned -30 to 15 degrees.
			float spread = UnityEngine.Random.Range (0, 4);
			Bullet flameBullet = Instantiate (bulletPrefab, muzzleTransform.position + transform.right * (spread - 2) * 0.5f, Quaternion.Euler (transform.eulerAngles + new Vector3 (0, 0, (spread - 2) * 15)));
			
			if (holder != null) {
				flameBullet.shooter = holder.part.stickman;
				flameBullet.SetVelocity ();
				flameBullet.damage = damage;
				
			}
			break;
		// The laser spawns nothing; it enables the attached bullet and lets Update spend one round
		// every attackDelay seconds.
		case GUN_TYPE.LASER:
			bulletAttach.gameObject.SetActive (true);
			bulletAttach.damage = damage;
			laserAttacking = true;
			roundTimeLeft = attackDelay;
			break;
		}

		PlayAttackSound ();
		// Every attack costs one round, in addition to the laser's timed drain.
		currentNumRounds -= 1;
	}
	#endregion

	#region Utility Functions

	public void PlayAttackSound ()
	{
		// Plays only when the sound setting is above zero, at that setting's volume.
		if (GameConfig.instance.Sound > 0) {
			AttackSource.volume = GameConfig.instance.Sound;
			AttackSource.PlayOneShot (AttackClip);
		}
	}

	public void StopAttack ()
	{
        if (gType == GUN_TYPE.LASER)
        {
            bulletAttach.gameObject.SetActive (false);
			laserAttacking = false;
        }
	}

    /// <summary>
    /// Refreshes cols after child colliders change, since Joint and DisJoint work only on this
    /// cached array.
    /// </summary>
    public void UpdateColliders()
    {
        cols = GetComponentsInChildren<Collider>();
    }

    public void CheckScaleSide()
    {
		if (type == WEAPON_TYPE.Melee) {
			return;
		}
		
		Vector3 scale = scaler.localScale;
		float angleZ = transform.eulerAngles.z;
		if (angleZ > 180) {
			angleZ -= 360;
		}
		// For example, eulerAngles.z 300 becomes -60, which lies inside -160 to -20, so x scale
		// turns negative; 10 or 170 fall in the dead zones and keep the current scale.
		if (angleZ > flipDeadZone && angleZ < 180 - flipDeadZone) {
			scale.x = Mathf.Abs (scale.x);
		} else if (angleZ < -flipDeadZone && angleZ > -(180 - flipDeadZone)) {
			scale.x = Mathf.Abs (scale.x) * -1;
		}
		
		scaler.localScale = scale;
	}
	#endregion
}
