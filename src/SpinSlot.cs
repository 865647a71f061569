using UnityEngine;

/// <summary>
/// One slot of the lucky-spin wheel: its light, its place on the wheel, its prize and its share of the rolls.
/// </summary>
[System.Serializable]
public class SpinSlot
{
    public GameObject lightUp;
    public Transform transfrom;
    public SLOT_TYPE sType;
    public int num;
    public int winrate;
}
