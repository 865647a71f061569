/*
 * Keeps a stickman's single current weapon. PickUpWeapon joins a weapon to this hand, replacing
 * one already held only when forced. ThrowWeapon disjoins and clears it. Both raise their events
 * and, for the controlled stickman, notify the ingame UI.
 */
using UnityEngine;

/// <summary>
/// The hand that holds a stickman's weapon: picks weapons up and throws them away.
/// </summary>
public class StickmanHolder : MonoBehaviour
{
	public StickmanPart part;
	public Transform holdTransform;
	public Weapon CurrentWeapon;

	public System.Action<Weapon> OnPickupWeapon;
	public System.Action OnDropWeapon;

	bool IsPlayer {
		get {
			GameplayController gc = GameplayController.instance;
			return gc != null && gc.ingameUI != null && part != null && part.stickman == gc.controlStickman;
		}
	}

	public void PickUpWeapon (Weapon w, bool force)
	{
		if (w == null)
			return;
		if (CurrentWeapon != null) {
			if (!force)
				return;
			// A forced pick-up throws first, so the drop events for the old weapon fire before the
			// pick-up events of the new one.
			ThrowWeapon ();
		}
		CurrentWeapon = w;
		w.Joint (this);
		if (OnPickupWeapon != null)
			OnPickupWeapon (w);
		if (IsPlayer)
			GameplayController.instance.ingameUI.OnPickUpWeapon ();
	}

	public void ThrowWeapon ()
	{
		Weapon w = CurrentWeapon;
		if (w == null)
			return;
		w.DisJoint ();
		CurrentWeapon = null;
		if (OnDropWeapon != null)
			OnDropWeapon ();
		if (IsPlayer)
			GameplayController.instance.ingameUI.OnDropWeapon ();
	}
}
