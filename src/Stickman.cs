/*
 * Holds a fighter's health and the hooks other code uses around it. At zero health, a non-bot in
 * endless mode may be handed to the continue panel, frozen but still alive. Otherwise the fighter
 * is marked dead, drops its weapon, freezes and raises OnStickmanDie. Update runs down the
 * special-attack cooldown that StickmanMovement starts. The other methods recolour parts, switch
 * costumes, toggle markers and cast rays against groundLayerMask.
 */
using UnityEngine;
using System.Collections.Generic;
using AIThongMinhVaiCaLoz;

/// <summary>
/// A fighter: health, damage and death, colours and costumes, markers and ground checks.
/// </summary>
public class Stickman : MonoBehaviour
{
	public StickmanHolder Holder;
	public StickmanMovement movement;
	public StickmanAI sAI;

	public bool isAlive = true;
	public bool HasWeapon {
		get {
			return Holder.CurrentWeapon != null;
		}
	}

	public int allyFlag;
	public int maxHealth = 100;
	public int currentHealth = 100;
	public int killCount;
	public bool boosted, isBot, demo;
	public int heroID = -1;

	public Transform torso, hip, head;
	public List<StickmanPart> listStickmanPart = new List<StickmanPart> ();
	public LayerMask groundLayerMask;

	public SpriteRenderer dai;
	public SpriteRenderer maskRenderer;
	public Color startColor = Color.white, hitColor = Color.white;

	public float hitMultiplier = 1f;
	public int unarmedAttackDamage = 5;
	public float specialAttackTime, DelayShoot;

	public GameObject playerMarker;
	public GameObject stickngu, stickthuoc, stickchamthan, claw1, claw2;
	public GameObject[] costumes;
	public GameObject[] heroCostumes;
	public TweenPosition rootTween, spineTween;

	public AudioSource stepSource;
	public AudioClip stepClip;

	public System.Action<Stickman, Vector3> OnStickmaAttack;
	public System.Action<Stickman, Stickman> OnStickmanDie;

	void Update ()
	{
		// Only a non-bot with a special attack counts down and fills the HUD bar as 1 - remaining
		// / total, so 1.5 of 3 seconds left shows 0.5.
		if (isBot || specialAttackTime <= 0f)
			return;
		DelayShoot = Mathf.Max (0f, DelayShoot - Time.deltaTime);
		if (GameplayController.instance != null && GameplayController.instance.ingameUI != null)
			GameplayController.instance.ingameUI.ShowSpecialSKill (1f - DelayShoot / specialAttackTime);
	}

	public void TakeDamage (Stickman attacker, int damage, StickmanPart part = null)
	{
		if (!isAlive)
			return;
		// Health is clamped at zero so the HUD ratio never goes negative.
		currentHealth = Mathf.Max (0, currentHealth - damage);
		ShowHealth ();
		if (currentHealth > 0)
			return;

		// When the controller reports that the continue panel was shown, isAlive stays true at
		// zero health, so a later TakeDamage can still run the death path.
		if (!isBot && GameConfig.instance.SelectingMode == GAME_MODE.ENDLESS
		    && GameplayController.instance != null && GameplayController.instance.ShowContinuEndlessPanel (this)) {
			movement.Freeze ();
			return;
		}

		isAlive = false;
		if (Holder != null)
			Holder.ThrowWeapon ();
		movement.Freeze ();
		if (OnStickmanDie != null)
			OnStickmanDie (this, attacker);
	}

	public void Heal ()
	{
		currentHealth = maxHealth;
		ShowHealth ();
	}

	void ShowHealth ()
	{
		GameplayController gc = GameplayController.instance;
		if (gc == null || gc.ingameUI == null)
			return;
		// Bots show the controller's shared enemy percentage rather than their own health. Players
		// show their own ratio, which is skipped when maxHealth is zero to avoid dividing by it.
		if (isBot)
			gc.ingameUI.ShowEnemyHealth (gc.percentEnemyHealth);
		else if (maxHealth > 0)
			gc.ingameUI.ShowPlayerHealth ((float)currentHealth / maxHealth);
	}

	public void ShowPlayer ()
	{
		playerMarker.SetActive (true);
	}

	public void HidePlayer ()
	{
		playerMarker.SetActive (false);
	}

	public void SetChamThan ()
	{
		stickchamthan.SetActive (true);
		// Cancelling first restarts the timer on repeated calls, so the mark hides 1.5 seconds
		// after the last call.
		CancelInvoke ("HideChamThan");
		Invoke ("HideChamThan", 1.5f);
	}

	void HideChamThan ()
	{
		stickchamthan.SetActive (false);
	}

	public void SetColor (Color body, Color zone)
	{
		foreach (StickmanPart p in listStickmanPart) {
			SpriteRenderer r = p.GetComponent<SpriteRenderer> ();
			if (r != null)
				r.color = body;
		}
		SetMarkerColor (zone);
	}

	public void SetColorSpecial (Color pants, Color torso, Color head, Color mask, Color zone, Color armPart, Color x7)
	{
		foreach (StickmanPart p in listStickmanPart) {
			SpriteRenderer r = p.GetComponent<SpriteRenderer> ();
			if (r == null)
				continue;
			// Parts are coloured by name prefix (leg, arm, head); every other part takes the torso
			// colour.
			if (p.name.StartsWith ("leg"))
				r.color = pants;
			else if (p.name.StartsWith ("arm"))
				r.color = armPart;
			else if (p.name.StartsWith ("head"))
				r.color = head;
			else
				r.color = torso;
		}
		maskRenderer.color = mask;
		dai.color = x7;
		SetMarkerColor (zone);
	}

	void SetMarkerColor (Color zone)
	{
		playerMarker.GetComponent<SpriteRenderer> ().color = zone;
	}

	public void SetCostume (int c)
	{
		ShowOnly (costumes, c);
	}

	public void SetCostumeHero (int id)
	{
		ShowOnly (heroCostumes, id);
	}

	/// <summary>
	/// Activates only the entry at index; an index outside the array, such as -1, hides every
	/// entry.
	/// </summary>
	static void ShowOnly (GameObject[] list, int index)
	{
		for (int i = 0; i < list.Length; i++) {
			list [i].SetActive (i == index);
		}
	}

	public bool CheckWallAhead (float side, float distance)
	{
		// A zero side means no wall. Otherwise only the sign of side is used, and distance is the
		// ray length.
		if (side == 0f)
			return false;
		return Physics.Raycast (torso.position, new Vector3 (Mathf.Sign (side), 0f, 0f), distance, groundLayerMask.value);
	}

	public bool CheckHoleAll (float side, float distance, float ahead)
	{
		// Casts from side * ahead beyond the torso: downward for a positive distance and upward
		// for a negative one. It reports a hole when nothing on groundLayerMask is hit within
		// |distance|.
		Vector3 origin = torso.position + new Vector3 (side * ahead, 0f, 0f);
		Vector3 dir = distance < 0f ? Vector3.up : Vector3.down;
		return !Physics.Raycast (origin, dir, Mathf.Abs (distance), groundLayerMask.value);
	}

	public void PlayStepSound ()
	{
		// Sound also serves as the step volume; zero or less mutes steps.
		if (GameConfig.instance.Sound <= 0)
			return;
		stepSource.volume = GameConfig.instance.Sound;
		stepSource.PlayOneShot (stepClip);
	}

	/// <summary>
	/// Pairs every part collider with every given collider and skips null entries.
	/// </summary>
	public void SetIngnoreColliders (Collider[] cols, bool ignore)
	{
		foreach (StickmanPart p in listStickmanPart) {
			foreach (Collider c in cols) {
				if (c != null)
					Physics.IgnoreCollision (p.PartCollider, c, ignore);
			}
		}
	}
}
