// Stand-in for the ad SDK's SDKType: which ad flow a scene uses; no ad network is reached. NONE means rewards are granted at once.
public enum SDKType
{
    NONE,
    AD
}
