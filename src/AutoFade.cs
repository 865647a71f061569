using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene between a fade out and a fade in, on an object kept across the load.
/// </summary>
public class AutoFade : MonoBehaviour
{
    public string level;
    public float fadeOutTime;
    public float fadeInTime;
    public Color color;

    public static void LoadLevel(string level, float fadeOutTime, float fadeInTime, Color color)
    {
        if (FindObjectOfType<AutoFade>() != null)
        {
            return;
        }
        GameObject go = new GameObject("AutoFade");
        DontDestroyOnLoad(go);
        AutoFade fade = go.AddComponent<AutoFade>();
        fade.level = level;
        fade.fadeOutTime = fadeOutTime;
        fade.fadeInTime = fadeInTime;
        fade.color = color;
    }

    void Start()
    {
        StartCoroutine(Fade());
    }

    IEnumerator Fade()
    {
        yield return new WaitForSecondsRealtime(fadeOutTime);
        SceneManager.LoadScene(level);
        yield return new WaitForSecondsRealtime(fadeInTime);
        Destroy(gameObject);
    }
}
