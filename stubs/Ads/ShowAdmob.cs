// Stand-in for the game's AdMob wrapper: no ad network is reached; every rewarded video counts as watched and pays at once.
using UnityEngine.Events;

public class ShowAdmob
{
    private static ShowAdmob mInstance;

    public static ShowAdmob Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ShowAdmob();
            }
            return mInstance;
        }
    }

    public int rewardedCount;

    public int interstitialCount;

    public void ShowAd(UnityEvent reward)
    {
        rewardedCount++;
        if (reward != null)
        {
            reward.Invoke();
        }
    }

    public void ShowInterstitial()
    {
        interstitialCount++;
    }
}
