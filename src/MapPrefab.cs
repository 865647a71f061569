using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A map layout with its spawn points; tweenerP slides it in (TweenShow) and out (TweenHide).
/// </summary>
public class MapPrefab : MonoBehaviour {
    public List<Transform> playerSpawnPosition = new List<Transform>();
    public List<Transform> botSpawnPosition = new List<Transform>();
    public List<Transform> weaponsSpawnPosition = new List<Transform>();
    public int prefabID;
    public int prefabWorld;
    public TweenPosition tweenerP;

    public void TweenShow() {
        tweenerP.PlayForward();
        StartCoroutine(CoroShow());
    }

    IEnumerator CoroShow() {
        yield return new WaitForSeconds(tweenerP.duration);
        GameplayController.instance.OnDoneTweenMap();
    }

    public void TweenHide() {
        tweenerP.PlayReverse();
        Destroy(gameObject, tweenerP.duration);
    }
}
