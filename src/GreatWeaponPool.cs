/*
 * Exposes an Inspector-set array of integer IDs; Start and Update are empty.
 */
using UnityEngine;

public class GreatWeaponPool : MonoBehaviour {
	public int[] weaponIDs;
	void Start () {
	}
	
	void Update () {
	
	}
}
