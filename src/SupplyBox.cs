/*
 * Loses one health per hit and rewards once when health reaches zero. A weapon box asks
 * GameplayController for a random weapon for the breaker. A booster box adds one of four boosters
 * to GameData and refreshes the ingame counts. The box is then destroyed.
 */
using UnityEngine;

/// <summary>
/// A dropped crate that gives a random weapon or booster when broken or tapped.
/// </summary>
public class SupplyBox : MonoBehaviour
{
	public SUPPLY_TYPE type;
	public GameObject weaponIcon, boosterIcon;
	public int health = 3;

	bool rewarded;

	public void SetBox (SUPPLY_TYPE t)
	{
		type = t;
		weaponIcon.SetActive (t == SUPPLY_TYPE.WEAPON);
		boosterIcon.SetActive (t == SUPPLY_TYPE.BOOSTER);
	}

	public void TakeDamage (Stickman attacker)
	{
		if (rewarded)
			return;
		health--;
		if (health <= 0)
			Reward (attacker);
	}

	public void Reward (Stickman s)
	{
		if (rewarded)
			return;
		rewarded = true;
		GameplayController gc = GameplayController.instance;
		if (type == SUPPLY_TYPE.WEAPON) {
			if (s != null)
				gc.CreateRandomWeapon (s);
		} else {
			GameData data = GameData.instance;
			// The integer Random.Range excludes 4, so cases 0 to 3 each have a one-in-four chance.
			switch (Random.Range (0, 4)) {
			case 0:
				data.HealBooster += 1;
				break;
			case 1:
				data.ShieldBooster += 1;
				break;
			case 2:
				data.BuffBooster += 1;
				break;
			default:
				data.WeaponBooster += 1;
				break;
			}
			gc.ingameUI.SetBoosters (data.HealBooster, data.ShieldBooster, data.BuffBooster, data.WeaponBooster);
		}
		Destroy (gameObject);
	}
}
