/*
 * Holds one hero's upgrade levels and shop pricing. ToString writes the levels as
 * "id:health:damage" and the string constructor reads that form back. A per-hero count of watched
 * videos is kept in PlayerPrefs, and upgrade costs grow linearly with the current level.
 */
using UnityEngine;

public class HeroData {
	public int id;
	public int healthLevel;
	public int damageLevel;

    
    
    public int coinPrice;
    public float basePrice;
    public float realInappPrice;
    public int videoPrice;
    
    private int healthUpgrade;
    private int healthUpgradeInc;
    private int damageUpgrade;
    private int damageUpgradeInc;
    
    public int baseHealth;
    public int maxHealth;
    public int baseDamage;
    public int maxDamage;


    public HeroData(int id){
		this.id=id;
		healthLevel = 0;
		damageLevel = 0;
	}
	/// <summary>
	/// A null or empty string leaves id and both levels at zero.
	/// </summary>
	public HeroData(string s){
		if(string.IsNullOrEmpty(s)==false)
		{
			// Expects at least three colon-separated integers, such as "3:2:5". Fewer parts throw
			// IndexOutOfRangeException, and non-numeric parts throw FormatException.
			this.id=int.Parse(s.Split(':')[0]);
			this.healthLevel=int.Parse(s.Split(':')[1]);
			this.damageLevel=int.Parse(s.Split(':')[2]);
		}
	}
    
    public HeroData(int id, int coin, float inapp, int video, 
                    int healthUp, int healthUpInc, int damageUp, int damageUpInc, 
                    int baseH, int maxH, int baseDmg, int maxDmg)
    {
        this.id = id;
        coinPrice = coin;
        basePrice = inapp;
        videoPrice = video;
        healthUpgrade = healthUp;
        healthUpgradeInc = healthUpInc;
        damageUpgrade = damageUp;
        damageUpgradeInc = damageUpInc;
        baseHealth = baseH;
        maxHealth = maxH;
        baseDamage = baseDmg;
        maxDamage = maxDmg;
    }
    
    private string key
    {
        get
        {
            // The key is unique per hero, so id 4 reads and writes "VideoBuyHero4".
            return "VideoBuyHero" + id;
        }
    }
    public int videoWatched
    {
        get
        {
            return PlayerPrefs.GetInt(key, 0);
            
        }
        set
        {
            PlayerPrefs.SetInt(key, value);
        }
    }

    public int HealthUpgradeCost
    {
        get
        {
            // For example, with a base of 100, an increment of 50 and level 2, the cost is 100 + 2
            // * 50 = 200.
            return (healthUpgrade + healthLevel * healthUpgradeInc);
        }
    }
    public int DamageUpgradeCost
    {
        get
        {
            return (damageUpgrade + damageLevel * damageUpgradeInc);
        }
    }
    public override string ToString()
    {
        return string.Format("{0}:{1}:{2}",id,healthLevel,damageLevel);
    }
}
