/// <summary>
/// A weapon placed on a campaign map: its weapon id and its spawn point (-1 = random).
/// </summary>
[System.Serializable]
public class MapWeapon {
    public int weaponID;
    public int position;

    public MapWeapon(int weaponID, int position) {
        this.weaponID = weaponID;
        this.position = position;
    }
}
