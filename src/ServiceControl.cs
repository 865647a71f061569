using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-persistent singleton that registers Firebase Remote Config defaults once.
/// </summary>
public class ServiceControl : MonoBehaviour
{
  private static ServiceControl mInstance;

  #region Fields

  public static ServiceControl Instance
  {
    get
    {
      if (mInstance == null)
      {
        mInstance = FindObjectOfType<ServiceControl>();
      }

      return mInstance;
    }
  }
  #endregion

  #region UnityMethods

  private void Start()
  {
    // A later copy destroys itself, so defaults are set only by the first instance. The field may
    // already point here when Instance was read before this Start.
    if (mInstance && mInstance != this)
    {
      Destroy(gameObject);
    }
    else
    {
      mInstance = this;
      FetchData();
      DontDestroyOnLoad(gameObject);
    }
  }

  private void OnApplicationPause(bool isPaused)
  {
  }

  #endregion

  #region FirebaseRemoteConfig

  /// <summary>
  /// Register remote config defaults
  /// </summary>
  public void FetchData()
  {
    // Only defaults are registered here, with every key set to an empty string; no fetch is
    // started.
    Dictionary<string, object> defaults = new Dictionary<string, object>();

    defaults.Add("admobvariableandroid", string.Empty);
    defaults.Add("saleoff", string.Empty);
    defaults.Add("shopcoinstopcountry2", string.Empty);
    defaults.Add("shopcharactertopcountry2", string.Empty);
    defaults.Add("adduration", string.Empty);
    defaults.Add("mostbestprice", string.Empty);

    FirebaseRemoteConfig.SetDefaults(defaults);

    Debug.Log("Fetching data...");
  }
  #endregion

  #region Custom methods

  void Update()
  {

  }
  #endregion
}
