// Stand-in for Firebase Remote Config's static defaults API: keeps the defaults in memory; no Firebase service is reached.
using System.Collections.Generic;

public static class FirebaseRemoteConfig
{
    public static Dictionary<string, object> Defaults = new Dictionary<string, object>();

    public static void SetDefaults(IDictionary<string, object> defaults)
    {
        Defaults = defaults != null ? new Dictionary<string, object>(defaults) : new Dictionary<string, object>();
    }
}
