/*
 * Holds an endless run's map cycle and difficulty, which NextEndless raises by one stage each
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State of an endless run: the map cycle and how bots and weapons grow stage by stage.
/// </summary>
public class EndlessData {
    public List<int> PrefabsIDs;
    public int currentID = 0;
    public MapPrefab usingPrefab;
    public int botStage;
    public int pickUpChance;
    public int weaponPool = 2;
    public int mapStage;
    public int botCount;
    public bool weaponEquip;
    public bool weaponDrop;

    public EndlessData(int mapStage, int botStage, List<int> prefabsIDs, bool weaponEquip, bool weaponDrop) {
        this.mapStage = mapStage;
        this.botStage = botStage;
        // Copied, so cycling never changes the caller's list.
        PrefabsIDs = new List<int>(prefabsIDs);
        this.weaponEquip = weaponEquip;
        this.weaponDrop = weaponDrop;
    }

    public void NextEndless() {
        // The guard avoids a modulo by zero on an empty list.
        if (PrefabsIDs.Count > 0)
            currentID = (currentID + 1) % PrefabsIDs.Count;
        mapStage++;
        botStage = Mathf.Min(botStage + 1, 3);
        weaponEquip = mapStage >= 1;
        // Going from stage 0 to 1 gives pickUpChance 25 and weaponPool 3; chance caps at 100 from
        // stage 4, pool at 5 from stage 3, bots at 3.
        pickUpChance = Mathf.Min(mapStage * 25, 100);
        weaponDrop = true;
        weaponPool = Mathf.Min(2 + mapStage, 5);
    }
}
