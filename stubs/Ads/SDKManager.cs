// Stand-in for the ad SDK's scene manager: only records ad show requests; no ad network is reached.
using UnityEngine;

public class SDKManager : MonoBehaviour
{
    public SDKType m_SDKType = SDKType.NONE;

    public static int requestCount;

    public static int lastType;

    public static int lastIndex;

    public static string lastPlacement;

    private static SDKManager mInstance;

    public static SDKManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = FindObjectOfType<SDKManager>();
        }
        return mInstance;
    }

    public void AdShowRequest_Unity(int type, int index, string placement)
    {
        requestCount++;
        lastType = type;
        lastIndex = index;
        lastPlacement = placement;
    }
}
