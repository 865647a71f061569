/*
 * Sets up a menu backdrop. On Start it shows one random ground group with a matching sprite, then
 * turns both stickmen into AI bots that fight each other. Each bot gets its own random color and
 * an opposing ally flag. Each has the other as its only target, and the two difficulties always
 * add up to 3.
 */
using UnityEngine;
using System.Collections.Generic;
using AIThongMinhVaiCaLoz;

public class VisualMenu : MonoBehaviour
{
	public GameObject[] visualGroundGroup;

	public Sprite[] sprNen;

	public UI2DSprite nenSprite;
	
	public Stickman stick1, stick2;
	
	void Start ()
	{
		CreateNen ();
	}
	
	public Color[] listColors = new Color[] {
		new Color32 (150, 175, 150, 255),
		new Color32 (166, 68, 53, 255), 
		new Color32 (000, 013, 029, 255), 
		new Color32 (149, 149, 222, 255), 
		new Color32 (140, 153, 137, 255),
		new Color32 (255, 106, 12, 255),
		new Color32 (000, 130, 255, 255),
		new Color32 (003, 174, 128, 255), 
		new Color32 (60, 222, 50, 255),
		new Color32 (255, 225, 139, 255),
		new Color32 (99, 114, 255, 255), 
		new Color32 (251, 53, 53, 255),
		new Color32 (250, 255, 000, 255)
	};
	
	private void CreateNen ()
	{
		// The same random index picks the sprite, so sprNen needs at least as many entries as
		// visualGroundGroup.
		int rand = Random.Range (0, visualGroundGroup.Length);
		nenSprite.sprite2D = sprNen [rand];
		
		foreach (GameObject obj in visualGroundGroup) {
			obj.SetActive (false);
		}
		
		visualGroundGroup [rand].SetActive (true);

		StartStick ();
	}
	
	void StartStick ()
	{
		// Colors are copied so the first pick can be removed, which gives stick2 a different color
		// while listColors stays unchanged.
		List<Color> tempListColor = new List<Color>();
		foreach(Color c in listColors){
			tempListColor.Add(c);
		}

		// The int overload of Random.Range excludes its upper bound, so diff1 is 1 or 2 and diff2
		// is then 2 or 1.
		int diff1 = Random.Range (1, 3);
		int diff2 = 3 - diff1;
		
		//Stickman 1
		Color col1 = tempListColor[Random.Range (0, tempListColor.Count)];
		tempListColor.Remove(col1);

		stick1.startColor = col1;
		stick1.SetColor (col1, col1);
		stick1.dai.gameObject.SetActive (false);
		stick1.name = "Bot1";
		// Weapon skips melee damage between equal allyFlag values, so flags 0 and 1 let the two
		// bots hurt each other.
		stick1.allyFlag = 0;
		stick1.maxHealth = 100;
		
		StickmanAI ai = stick1.gameObject.AddComponent<StickmanAI> ();
		
		ai.head = stick1.head;
		ai.TargetStickman = stick2;
		ai.listTarget = new List<Stickman> ();
		ai.listTarget.Add (stick2);
		ai.readyAttack = true;
		
		ai.SetDifficulty (diff1);
		ai.enabled = true;
		
		ai.attackRate = Random.Range (0.08f, 0.12f);
		ai.weaponAttackRange = Random.Range (4.5f, 5f);
		stick1.demo = true;

		//Stickman 2
		Color col2 = tempListColor[Random.Range (0, tempListColor.Count)];
		tempListColor.Remove(col2);
		
		stick2.startColor = col2;
		stick2.SetColor (col2, col2);
		stick2.dai.gameObject.SetActive (false);
		stick2.name = "Bot2";
		stick2.allyFlag = 1;
		stick2.maxHealth = 100;
		
		ai = stick2.gameObject.AddComponent<StickmanAI> ();
		
		ai.head = stick2.head;
		ai.TargetStickman = stick1;
		ai.listTarget = new List<Stickman> ();
		ai.listTarget.Add (stick1);
		ai.readyAttack = true;
		
		ai.SetDifficulty (diff2);
		ai.enabled = true;
		
		ai.attackRate = Random.Range (0.08f, 0.12f);
		ai.weaponAttackRange = Random.Range (4.5f, 5f);
		stick2.demo = true;
	}
}
