/*
 * Waits a configured number of seconds after the component starts, then loads the named scene,
 * replacing the current one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScence : MonoBehaviour
{
    [SerializeField]
    private float WaitTime;
    [SerializeField]
    private string ScenceName;
    
    private void Start()
    {
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        // WaitForSeconds uses scaled time, so a time scale of zero stalls the load.
        yield return new WaitForSeconds(WaitTime);
        SceneManager.LoadScene(ScenceName);
    }
}
