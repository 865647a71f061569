/*
 * Drives a computer-controlled stickman. Update waits out a short start delay and switches
 * readyAttack on when the target, or a hurt or alerted player, comes within 15 units. Every
 * decideMoveRate seconds it then calls DecideNextMove to pick a movement state and a
 * targetMovement transform. ApplyMovement turns that state into Move, Jump, Standing or Down calls
 * on StickmanMovement, while FixedUpdate aims and attacks, firing ranged weapons in bursts. The
 * holder's pickup and drop events reset weaponAttackRange and attackRate, and the target's attack
 * event triggers dodging through OnTargetAttack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace AIThongMinhVaiCaLoz
{
	public class StickmanAI : MonoBehaviour
	{
		public Transform behaviourTarget;
		public Stickman TargetStickman
		{
			get
			{
				return _targetStickman;
			}
			set
			{
				// Each assignment moves the subscription from the old target's attacks to the new
				// target's. OnDestroy unsubscribes from whichever target is current at that time.
				if (_targetStickman != null)
				{
					_targetStickman.OnStickmaAttack -= this.OnTargetAttack;
				}
				_targetStickman = value;
				value.OnStickmaAttack += this.OnTargetAttack;
			}
		}
		private Stickman _targetStickman;
		private Stickman stickman;
		public Transform head;
		private StickmanMovement movement;
		public List<Stickman> listTarget;
		/// <summary>
		/// While false, DecideNextMove returns at once, so the AI keeps the IDLE or PATROL state
		/// chosen in Start.
		/// </summary>
		public bool readyAttack;
		public int moneyKill;
		public int diffculty;
		/// <summary>
		/// Countdown to the next DecideNextMove call; it is reset to decideMoveRate each time it
		/// runs out.
		/// </summary>
		private float decideTimeRun;
		public float decideMoveRate = 0.25f;
		public float weaponAttackRange;
		public float attackRate;
		private float checkDangerRange = 20f;
		private float jumpOffset = 7f;
		/// <summary>
		/// For the first 0.5 s, Update only keeps the stickman standing and does nothing else.
		/// </summary>
		private float delayStartMove = 0.5f;
		private float lagCoolDownDuration = 2f;
		private float lagTimeRun = 1f;
		private float lagFixedDuration = 1.5f;
		/// <summary>
		/// Pause after each ranged burst. InitAI adds 0.1 per difficulty level, so difficulty 3
		/// gives 0.8 s.
		/// </summary>
		private float burstDelay = 0.5f;
		/// <summary>
		/// Patrol direction, +1 or -1; it is flipped only on the rare reversal at a wall or hole.
		/// </summary>
		private float patrolMove = 1f;
		/// <summary>
		/// Distance held from the target while stickScore is negative. InitAI adds the difficulty,
		/// so difficulty 3 gives 15.
		/// </summary>
		private float keepRange = 12f;
		public Transform targetMovement;
		public AI_MOVEMENT_STATE moveState;
		public AI_INTERACT_STATE interactState;

		/// <summary>
		/// Recomputed by CalculateScore on every ApplyMovement call; a negative value makes
		/// TO_TARGET hold keepRange instead of weaponAttackRange.
		/// </summary>
		public float stickScore;

		public float hitandrun;

		public float campingTime;

		/// <summary>
		/// Counted down inside CheckToAttack and set to attackRate after each attack;
		/// CalculateScore also reads it.
		/// </summary>
		public float attackCooldownTime;

		/// <summary>
		/// True when rays cast between this stickman and the target hit the same ground collider,
		/// meaning one platform separates them.
		/// </summary>
		public bool pathFinding;

		/// <summary>
		/// Seconds left of a forced move in direction uMove; while it is positive, TO_TARGET skips
		/// its normal approach logic.
		/// </summary>
		private float unusualMove;

		private float uMove;

		/// <summary>
		/// Weights that CalculateScore adds or subtracts; the total ranges from -11.5 to +7.
		/// </summary>
		private float pointAtScore = 2.5f;

	    private float yCordinateScore = 2f;

		private float weaponScore = 1f;

		private float healthScore = 0.5f;

		private float myCooldownAttackScore = 5f;

		private float enemyCooldownAttackScore = 0.5f;

		/// <summary>
		/// Sets only decideMoveRate, the seconds between decisions. A value of 3 or more behaves
		/// like 2, and a negative value leaves the rate unchanged. It then re-derives range and
		/// rate from the current weapon.
		/// </summary>
		public void SetDifficulty(int diff)
		{
			switch (diff)
			{
				case 0:
                    this.decideMoveRate = 0.3f;
					break;
				case 1:
                    this.decideMoveRate = 0.2f;
					break;
				case 2:
                    this.decideMoveRate = 0.1f;
					break;
				default:
					if (diff >= 3)
					{
                        this.decideMoveRate = 0.1f;
					}
					break;
			}
			// SetDifficulty may run before Start has cached this component.
			if (this.stickman == null)
			{
				this.stickman = base.GetComponent<Stickman>();
			}
			if (this.stickman.HasWeapon)
			{
				this.OnPickupWeapon(this.stickman.Holder.CurrentWeapon);
				return;
			}
			this.OnDropWeapon();
		}

		/// <summary>
		/// Range comes from the weapon's preferedRange and the rate from its attackDelay.
		/// </summary>
		private void OnPickupWeapon(Weapon w)
		{
			this.weaponAttackRange = w.preferedRange;
			if (w.type == WEAPON_TYPE.MELEE)
			{
				this.attackRate = w.attackDelay;
				return;
			}
			this.attackRate = w.attackDelay;
		}

		/// <summary>
		/// Unarmed range is 4. The rate shrinks with difficulty: diffculty 3 gives 0.1–0.2 + 0 +
		/// 0.6, so 0.7–0.8 s between punches, and diffculty 0 gives 1.72–1.82 s.
		/// </summary>
		private void OnDropWeapon()
		{
			this.weaponAttackRange = 4f;
			this.attackRate = UnityEngine.Random.Range(0.1f, 0.2f) + 0.04f * (3 - this.diffculty) + 0.3f * (5 - this.diffculty);
		}

		/// <summary>
		/// Unsubscribes so the target's event no longer holds a reference to this component.
		/// </summary>
		private void OnDestroy()
		{
			if (this._targetStickman != null)
			{
				this._targetStickman.OnStickmaAttack -= this.OnTargetAttack;
			}
		}

		/// <summary>
		/// Time left before the next ranged burst may start.
		/// </summary>
		private float burstCooldown;

		/// <summary>
		/// Shots left in the current burst; refilled with 2, 3 or 4 when it reaches zero.
		/// </summary>
		private float burstCount;

		/// <summary>
		/// Caches components and subscribes to the holder's weapon events. It turns off collisions
		/// with other players that share this allyFlag, gives a not-yet-alerted AI a 50/50 choice
		/// between IDLE and PATROL, and then applies the difficulty scaling once.
		/// </summary>
		private void Start()
		{
			this.stickman = base.GetComponent<Stickman>();
			this.movement = base.GetComponent<StickmanMovement>();
			this.stickman.Holder.OnPickupWeapon += this.OnPickupWeapon;
			this.stickman.Holder.OnDropWeapon += this.OnDropWeapon;
			this.movement.Standing();
			if (GameplayController.instance != null)
			{
				foreach (Stickman player in GameplayController.instance.players)
				{
					if (player != this.stickman && player.allyFlag == this.stickman.allyFlag)
					{
						this.IgnoreCollider(player);
					}
				}
			}
			if (!this.readyAttack)
			{
				if (this._targetStickman != null)
				{
					this.targetMovement = this._targetStickman.torso;
				}
				if (UnityEngine.Random.Range(0, 2) == 0)
				{
                    this.moveState = AI_MOVEMENT_STATE.IDLE;
					this.stickman.stickngu.SetActive(true);
				}
			    else
			    {
                    this.moveState = AI_MOVEMENT_STATE.PATROL;
				}
			}
			this.InitAI(this.diffculty);
		}

		/// <summary>
		/// Calls IgnoreCollision for every pair of part colliders, so n own parts and m ally parts
		/// make n×m calls.
		/// </summary>
		private void IgnoreCollider(Stickman s)
		{
			foreach (StickmanPart ownPart in this.stickman.listStickmanPart)
			{
				foreach (StickmanPart allyPart in s.listStickmanPart)
				{
					Physics.IgnoreCollision(ownPart.PartCollider, allyPart.PartCollider, true);
				}
			}
		}

		/// <summary>
		/// The checks run in order: freeze, start delay, alive, alert, decision, then
		/// out-of-control. Decisions keep updating while movement is out of control, but no
		/// movement is applied.
		/// </summary>
		private void Update()
		{
			if (this.movement.freeze)
			{
				return;
			}
			if (this.delayStartMove > 0f)
			{
				this.delayStartMove -= Time.deltaTime;
				this.movement.Standing();
				return;
			}
			if (!this.stickman.isAlive)
			{
				return;
			}
			// An AI that is not yet alerted turns hostile when its target is within 15 units.
			if (!this.readyAttack && this._targetStickman != null)
			{
				if (Vector3.Distance(this.stickman.torso.position, this._targetStickman.torso.position) < 15f)
				{
					this.readyAttack = true;
					this.stickman.stickthuoc.SetActive(false);

                    this.moveState = AI_MOVEMENT_STATE.IDLE;
					this.stickman.SetChamThan();
				    
				}
			    // Any player within 15 units who is below max health or shows stickchamthan also
			    // alerts this AI, so alerts spread between nearby stickmen.
			    if (GameplayController.instance != null)
			    foreach (Stickman s in GameplayController.instance.players)
			    {
			        if (Vector3.Distance(this.stickman.torso.position, s.torso.position) < 15f)
			        {
			            if (s.currentHealth < s.maxHealth || s.stickchamthan.activeSelf)
			            {
			                this.readyAttack = true;
			                this.stickman.stickthuoc.SetActive(false);
                            this.moveState = AI_MOVEMENT_STATE.IDLE;
			                this.stickman.SetChamThan();
			            }
			        }
			    }
			}
			if (this.decideTimeRun > 0f)
			{
				this.decideTimeRun -= Time.deltaTime;
			}
			else
			{
				this.decideTimeRun = this.decideMoveRate;
				this.DecideNextMove();
			}
			if (this.movement.onOutControl)
			{
				return;
			}
			// A target beyond 50 in x or below -25 in y is dropped and the AI idles until the next
			// decision; demo stickmen skip this check.
			if (!this.stickman.demo && this.targetMovement != null && (Mathf.Abs(this.targetMovement.position.x) > 50f || this.targetMovement.position.y < -25f))
			{
				this.moveState = AI_MOVEMENT_STATE.IDLE;
				this.targetMovement = null;
			}
			else if (this._targetStickman != null && this._targetStickman.isAlive)
			{
				this.ApplyMovement();
			}
			else
			{
				this.movement.Standing();
			}
			// A random integer 0–999 below 5 gives a 0.5% chance per frame of a jump while armed.
			if (UnityEngine.Random.Range(0, 1000) < 5 && this.stickman.HasWeapon)
			{
				this.movement.Jump();
			}
		}

		/// <summary>
		/// Unarmed and melee fighters just try to attack. Ranged fighters aim with ±10 vertical
		/// jitter and then fire: with burstCount 3, three successful shots spaced by attackRate
		/// come before a burstDelay pause.
		/// </summary>
		private void FixedUpdate()
		{
			if (this._targetStickman != null)
			{
				if (!this.stickman.HasWeapon || (this.stickman.HasWeapon && this.stickman.Holder.CurrentWeapon.type == WEAPON_TYPE.MELEE))
				{
					this.CheckToAttack();
					return;
				}
				this.movement.aim(this._targetStickman.torso.position - this.stickman.Holder.transform.position + Vector3.up * UnityEngine.Random.Range(-10f, 10f));
				if (this.burstCooldown > 0f)
				{
					this.burstCooldown -= Time.deltaTime;
					return;
				}
				if (this.burstCount <= 0f)
				{
					this.burstCount = UnityEngine.Random.Range(2, 5);
				}
				// Only shots actually fired reduce the burst, so frames spent cooling down or out
				// of range do not count.
				if (this.CheckToAttack())
				{
					this.burstCount -= 1f;
				}
				if (this.burstCount <= 0f)
				{
					this.burstCooldown = this.burstDelay;
				}
			}
		}

		/// <summary>
		/// Reacts when the target attacks toward this side. Within 4 units it jumps. If a wall or
		/// hole is behind it, it sets a 1 s forced move toward and past the target. Otherwise it
		/// steps away.
		/// </summary>
		private void OnTargetAttack(Stickman target, Vector3 attackVector)
		{
			if (this.movement == null)
			{
				return;
			}
			float offsetX = this.stickman.torso.position.x - target.torso.position.x;
			// The product is non-negative when the attack points toward this side or when either
			// value is zero.
			if (offsetX * attackVector.x >= 0f)
			{
				float distance = Vector3.Distance(this.stickman.torso.position, target.torso.position);
				if (distance < 4f)
				{
					this.movement.Jump();
					return;
				}
				if (this.stickman.CheckWallAhead(Mathf.Sign(offsetX), 2.5f) || this.stickman.CheckHoleAll(Mathf.Sign(offsetX), 10f, 2.5f))
				{
					this.unusualMove = 1f;
					this.uMove = -Mathf.Sign(offsetX);
					return;
				}
				this.movement.Move(Mathf.Sign(offsetX));
				return;
			}
		}

		/// <summary>
		/// Returns true only when an attack is issued. While cooling down it only counts down, and
		/// out of range it stops attacking; the range is 1.4× weaponAttackRange, so 5.6 when
		/// unarmed.
		/// </summary>
		private bool CheckToAttack()
		{
			if (this.attackCooldownTime > 0f)
			{
				this.attackCooldownTime -= Time.deltaTime;
				return false;
			}
			if (Vector3.Distance(this._targetStickman.torso.position, this.stickman.torso.position) < this.weaponAttackRange * 1.4f)
			{
				this.movement.Attack(this._targetStickman.hip.position - this.stickman.Holder.holdTransform.position + Vector3.up * UnityEngine.Random.Range(-5f, 5f));
				this.attackCooldownTime = this.attackRate;
				return true;
			}
			this.movement.StopAttack();
			return false;
		}

		/// <summary>
		/// Finds the nearest weapon to the head that has no owner, within 50.18122 units. It skips
		/// a weapon whose delayedPickStick is this stickman and scans every Weapon in the scene on
		/// each call.
		/// </summary>
		private Transform GetWeaponTarget()
		{
			Weapon[] weapons = UnityEngine.Object.FindObjectsOfType<Weapon>();
			float nearestDistance = 50.18122f;
			Transform result = null;
			for (int i = 0; i < weapons.Length; i++)
			{
				Weapon weapon = weapons[i];
				if (!weapon.HasOwner && weapon.delayedPickStick != this.stickman)
				{
					float distance = Vector3.Distance(this.head.position, weapon.transform.position);
					if (distance < nearestDistance)
					{
						nearestDistance = distance;
						result = weapon.transform;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the first collider tagged "Damage" inside a sphere of checkDangerRange around
		/// the torso.
		/// </summary>
		private Transform GetDangerNearBy(float range)
		{
			Transform result = null;
			Collider[] colliders = Physics.OverlapSphere(this.stickman.torso.position, this.checkDangerRange);
			for (int i = 0; i < colliders.Length; i++)
			{
				Collider collider = colliders[i];
				if (collider.gameObject.CompareTag("Damage"))
				{
					result = collider.transform;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Ranged weapons double the factor: range 10 gives a threshold of 10 × 1.2 × 2 = 24.
		/// </summary>
		private bool checkRange(float range)
		{
			if (this.targetMovement == null)
			{
				return false;
			}
			float rangeFactor = 1f;
			if (this.stickman.HasWeapon && this.stickman.Holder.CurrentWeapon.type == WEAPON_TYPE.RANGED)
			{
				rangeFactor *= 2f;
			}
			float distance = Vector3.Distance(this.stickman.torso.position, this.targetMovement.position);
			return distance < range * 1.2f * rangeFactor;
		}

		/// <summary>
		/// Linecasts horizontally at z = 0 and at the lower of the two heights, against the ground
		/// mask; a hit means ground blocks the straight path, which triggers a jump.
		/// </summary>
		private bool checkWallBetween()
		{
			float y = (this.stickman.torso.position.y >= this.targetMovement.position.y) ? this.targetMovement.position.y : this.stickman.torso.position.y;
			Vector3 from = new Vector3(this.stickman.torso.position.x, y, 0f);
			Vector3 to = new Vector3(this.targetMovement.position.x, y, 0f);
			return Physics.Linecast(from, to, this.stickman.groundLayerMask.value);
		}

		/// <summary>
		/// Returns true when the target is more than jumpOffset (7) above and false when it is more
		/// than 7 below. At similar heights, it returns true only when holes are found both 6 and
		/// 20 units ahead on that side.
		/// </summary>
		private bool HoleJumpOrNot(float side)
		{
			int heightSide;
			if (this.targetMovement.position.y > this.stickman.torso.position.y + this.jumpOffset)
			{
				heightSide = -1;
			}
			else if (this.stickman.torso.position.y > this.targetMovement.position.y + this.jumpOffset)
			{
				heightSide = 1;
			}
			else
			{
				heightSide = 0;
			}
			if (heightSide == 1)
			{
				return false;
			}
			if (heightSide == -1)
			{
				return true;
			}
			bool holeNear = this.stickman.CheckHoleAll(side, 6f, 1f);
			bool holeFar = this.stickman.CheckHoleAll(side, 20f, 1f);
			return holeNear && holeFar;
		}

		/// <summary>
		/// Casts straight up when dir is 1 or straight down when dir is -1, returning the first
		/// entry's collider, or null if nothing is hit.
		/// </summary>
		private Collider CheckCollider(Vector3 position, float dir, float distance)
		{
			RaycastHit[] hits = Physics.RaycastAll(new Ray(position, Vector3.up * dir), distance, this.stickman.groundLayerMask);
			if (hits.Length != 0)
			{
				return hits[0].collider;
			}
			return null;
		}

		/// <summary>
		/// Does nothing during a non-weapon attack. clearAbove gates every jump in TO_TARGET, and
		/// stickScore is refreshed here on every call.
		/// </summary>
		private void ApplyMovement()
		{
			if (this.stickman.movement.nonWeaponAttack)
			{
				return;
			}
			float dirToTarget = 0f;
			if (this.targetMovement == null)
			{
				this.movement.Standing();
				return;
			}
			float probeDistance = 2f;
			bool clearAbove = this.stickman.CheckHoleAll(0f, -1f, 6f);
			this.stickScore = this.CalculateScore(this._targetStickman);
			switch (this.moveState)
			{
			case AI_MOVEMENT_STATE.IDLE:
				this.movement.Standing();
				break;
			case AI_MOVEMENT_STATE.TO_TARGET:
				this.stickman.stickngu.SetActive(false);
				if (this.unusualMove > 0f)
				{
					this.unusualMove -= Time.deltaTime;
					this.movement.Move(this.uMove);
					if (Mathf.Abs(this.targetMovement.position.x - this.stickman.torso.position.x) < 2f && Mathf.Abs(this.targetMovement.position.y - this.stickman.torso.position.y) < this.jumpOffset && clearAbove)
					{
						this.movement.Jump();
					}
					if (this.stickman.CheckWallAhead(this.uMove, probeDistance) || this.stickman.CheckHoleAll(this.uMove, 6f, probeDistance))
					{
						this.movement.Standing();
					}
				}
				else
				{
					// -1 means the target is higher, 1 means it is lower.
					int verticalSide;
					if (this.targetMovement.position.y > this.stickman.torso.position.y)
					{
						verticalSide = -1;
					}
					else if (this.stickman.torso.position.y > this.targetMovement.position.y)
					{
						verticalSide = 1;
					}
					else
					{
						verticalSide = 0;
					}
					Collider targetPlatform = null;
					Collider ownPlatform = null;
					// When the target is higher, the ray goes down from the target and up from
					// this stickman; when it is lower, the directions swap.
					if (verticalSide == -1)
					{
						targetPlatform = this.CheckCollider(this.targetMovement.position, -1f, 15f);
						ownPlatform = this.CheckCollider(this.stickman.torso.position, 1f, 15f);
					}
					else if (verticalSide == 1)
					{
						targetPlatform = this.CheckCollider(this.targetMovement.position, 1f, 15f);
						ownPlatform = this.CheckCollider(this.stickman.torso.position, -1f, 15f);
					}
					if (targetPlatform != null && ownPlatform != null)
					{
						this.pathFinding = (targetPlatform == ownPlatform);
					}
					else
					{
						this.pathFinding = false;
					}
					if (this.pathFinding)
					{
						// Probes for holes toward the target's level; a left hole wins over a
						// right one, and with neither it keeps lookSide. The forced move then
						// lasts 1.2 s.
						bool holeRight = this.stickman.CheckHoleAll(1f, 6f * -verticalSide, 2.5f);
						bool holeLeft = this.stickman.CheckHoleAll(-1f, 6f * -verticalSide, 2.5f);
						this.unusualMove = 1.2f;
						if (holeLeft)
						{
							this.uMove = -1f;
						}
						else if (holeRight)
						{
							this.uMove = 1f;
						}
						else
						{
							this.uMove = this.movement.lookSide;
						}
					}
					else if (this.targetMovement.CompareTag("Stickman") && this._targetStickman.CheckHoleAll(0f, 20f, 0f) && this._targetStickman.movement.goingDown)
					{
						this.movement.Standing();
					}
					else if (this.targetMovement.CompareTag("Stickman"))
					{
						// keepDistanceCheck uses a ±10% band. With keepRange 15, this stickman
						// advances beyond 16.5, backs off under 13.5, and stands between.
						float range = (this.stickScore < 0f) ? this.keepRange : this.weaponAttackRange;
						float keepDistance = this.keepDistanceCheck(range);
						dirToTarget = Mathf.Sign(this.targetMovement.position.x - this.stickman.torso.position.x);
						if (keepDistance == 1f)
						{
							this.movement.Move(dirToTarget);
						}
						else if (keepDistance == -1f)
						{
							// It backs away only if no hole within 20 and no wall lie behind. If
							// blocked and farther than 7.5 it stands; otherwise it jumps over
							// toward the target for 1.5 s.
							if (!this.stickman.CheckHoleAll(-dirToTarget, 20f, probeDistance) && !this.stickman.CheckWallAhead(-dirToTarget, probeDistance))
							{
								this.movement.Move(-dirToTarget);
								if (this._targetStickman.movement.nonWeaponAttack)
								{
									this.movement.Jump();
								}
							}
							else if (Vector3.Distance(this.targetMovement.position, this.stickman.torso.position) > 7.5f)
							{
								this.movement.Standing();
							}
							else
							{
								this.movement.Jump();
								this.unusualMove = 1.5f;
								this.uMove = dirToTarget;
							}
						}
						else
						{
							this.movement.Standing();
						}
					}
					else
					{
						// A non-stickman target, such as a weapon to pick up, is simply walked
						// toward.
						dirToTarget = Mathf.Sign(this.targetMovement.position.x - this.stickman.torso.position.x);
						this.movement.Move(dirToTarget);
					}
				}
				// dirToTarget is still 0 after the override and pathFinding branches, so holes are
				// probed with side 0 there.
				if (clearAbove && (this.HoleJumpOrNot(dirToTarget) || this.checkWallBetween()))
				{
					this.movement.Jump();
				}
				break;
			// Ducks when the danger is above and jumps when it is level or below.
			case AI_MOVEMENT_STATE.EVADE:
                    this.stickman.stickngu.SetActive(false);
				if (this.targetMovement != null)
				{
					if (this.targetMovement.position.y > this.stickman.torso.position.y)
					{
						this.movement.Down();
					}
					else
					{
						this.movement.Jump();
					}
				}
				break;
			case AI_MOVEMENT_STATE.PATROL:
				this.stickman.stickngu.SetActive(false);
				// At a wall or hole, 997 out of 1000 frames stand still with stickthuoc shown;
				// otherwise patrol reverses and moves on.
				if (this.stickman.CheckWallAhead(this.patrolMove, probeDistance) || this.stickman.CheckHoleAll(this.patrolMove, 6f, probeDistance))
				{
					if (UnityEngine.Random.Range(0, 1000) < 997)
					{
						this.stickman.stickthuoc.SetActive(true);
						this.movement.Standing();
						break;
					}
					else
					{
						this.patrolMove *= -1f;
						this.stickman.stickthuoc.SetActive(false);

					}
				}
				this.movement.Move(this.patrolMove);
				break;
			}
		}

		/// <summary>
		/// Starts a 1.5 s forced move toward the target's x position; targetMovement must be set.
		/// </summary>
		public void ChangeAttackSide()
		{
			this.unusualMove = 1.5f;
			this.uMove = Mathf.Sign(this.targetMovement.position.x - this.stickman.torso.position.x);
		}

		/// <summary>
		/// Returns -1 when too close (under 0.9 × range), 1 when too far (over 1.1 × range), and 0
		/// inside the band.
		/// </summary>
		private float keepDistanceCheck(float range)
		{
			float distance = Vector3.Distance(this.targetMovement.position, this.stickman.torso.position);
			if (distance < range * 0.9f)
			{
				return -1f;
			}
			if (distance > 1.1f * range)
			{
				return 1f;
			}
			return 0f;
		}

		/// <summary>
		/// Compares x offsets from the target. It returns this stickman's side sign if some ally
		/// stands on the same side but nearer the target, and 0 otherwise. Its own entry never
		/// matches, since its offset is not greater than itself.
		/// </summary>
		private int checkBehind()
		{
			if (GameplayController.instance == null)
			{
				return 0;
			}
			List<float> allyOffsets = new List<float>();
			foreach (Stickman player in GameplayController.instance.players)
			{
				if (player.allyFlag == this.stickman.allyFlag)
				{
					allyOffsets.Add(player.hip.position.x - this.targetMovement.position.x);
				}
			}
			float offset = this.stickman.hip.position.x - this.targetMovement.position.x;
			foreach (float allyOffset in allyOffsets)
			{
				if (offset * allyOffset > 0f && Mathf.Abs(offset) > Mathf.Abs(allyOffset))
				{
					return (int)Mathf.Sign(offset);
				}
			}
			return 0;
		}

		/// <summary>
		/// Priority runs as follows: no change before readyAttack, then IDLE for a missing or dead
		/// target, EVADE toward nearby danger, the nearest free weapon when unarmed, and otherwise
		/// the target's torso.
		/// </summary>
		private void DecideNextMove()
		{
			if (!this.readyAttack)
			{
				return;
			}
			if (this._targetStickman == null || (this._targetStickman != null && !this._targetStickman.isAlive))
			{
				this.moveState = AI_MOVEMENT_STATE.IDLE;
				return;
			}
			Transform t = this.GetDangerNearBy(this.checkDangerRange);
			if (t != null)
			{
				this.targetMovement = t;
				this.moveState = AI_MOVEMENT_STATE.EVADE;
				return;
			}
			if (!this.stickman.HasWeapon)
			{
				t = this.GetWeaponTarget();
				if (t != null)
				{
					this.targetMovement = t;
				}
				else
				{
					this.targetMovement = this._targetStickman.torso;
				}
				this.moveState = AI_MOVEMENT_STATE.TO_TARGET;
				return;
			}
			this.targetMovement = this._targetStickman.torso;
			this.moveState = AI_MOVEMENT_STATE.TO_TARGET;
		}

		/// <summary>
		/// Scales using the diffculty field and multiplies the movement forces, so it must run
		/// once. Difficulty 3 gives moveForce ×1.0, jumpForce ×0.95, keepRange 15 and
		/// checkDangerRange 23.
		/// </summary>
		private void InitAI(int difficulty)
		{
			this.movement.moveForce *= 0.7f + this.diffculty * 0.1f;
			this.movement.jumpForce *= 0.8f + this.diffculty * 0.05f;
			this.keepRange += this.diffculty;
			this.burstDelay += this.diffculty * 0.1f;
			this.checkDangerRange += this.diffculty;
		}

		/// <summary>
		/// Sums signed weights. Being aimed at within 60° scores -2.5. Height gaps beyond 3.5 score
		/// ±2, damage ±1, health ±0.5 and the enemy's non-weapon attack ±0.5. Its own cooldown
		/// scores -5, or +0.5 when ready.
		/// </summary>
		private float CalculateScore(Stickman s)
		{
			this.stickScore = 0f;
			float pointAngle = Vector3.Angle(-s.Holder.transform.up, this.stickman.torso.position - s.Holder.holdTransform.position);
			if (pointAngle < 60f)
			{
				this.stickScore -= this.pointAtScore;
			}
			else
			{
				this.stickScore += this.pointAtScore;
			}
			if (s.torso.position.y - this.stickman.torso.position.y > this.jumpOffset * 0.5f)
			{
				this.stickScore -= this.yCordinateScore;
			}
			else if (this.stickman.torso.position.y - s.torso.position.y > this.jumpOffset * 0.5f)
			{
				this.stickScore += this.yCordinateScore;
			}
			int ownDamage = this.stickman.HasWeapon ? this.stickman.Holder.CurrentWeapon.damage : this.stickman.unarmedAttackDamage;
			int enemyDamage = s.HasWeapon ? s.Holder.CurrentWeapon.damage : s.unarmedAttackDamage;
			if (ownDamage > enemyDamage)
			{
				this.stickScore += this.weaponScore;
			}
			else if (ownDamage < enemyDamage)
			{
				this.stickScore -= this.weaponScore;
			}
			if (this.stickman.currentHealth < s.currentHealth)
			{
				this.stickScore -= this.healthScore;
			}
			else if (this.stickman.currentHealth > s.currentHealth)
			{
				this.stickScore += this.healthScore;
			}
			if (s.movement.nonWeaponAttack)
			{
				this.stickScore += this.enemyCooldownAttackScore;
			}
			else
			{
				this.stickScore -= this.enemyCooldownAttackScore;
			}
			if (this.attackCooldownTime > 0f)
			{
				this.stickScore -= this.myCooldownAttackScore;
			}
			else
			{
				this.stickScore += this.enemyCooldownAttackScore;
			}
			return this.stickScore;
		}
	}
}
