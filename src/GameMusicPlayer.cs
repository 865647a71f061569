/*
 * Plays looping background music and one-shot menu sounds, keeping one instance alive across scene
 * loads.
 */
using UnityEngine;

/// <summary>
/// Persistent player for the background music and the menu sound effects.
/// </summary>
public class GameMusicPlayer : MonoBehaviour
{
    public static GameMusicPlayer instance;

    public AudioSource music;
    public AudioSource sfx;
    public AudioClip[] clips;
    public AudioClip dragClip;
    public AudioClip spinRewardClip;

    int clipIndex = -1;

    void Awake()
    {
        // The first instance survives loads; a later copy, such as the next scene's own player,
        // destroys itself.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void NextClip()
    {
        if (clips == null || clips.Length == 0)
        {
            return;
        }
        // Starting from −1 makes the first call play clips[0]; after the last clip it wraps
        // around.
        clipIndex = (clipIndex + 1) % clips.Length;
        music.clip = clips[clipIndex];
        music.loop = true;
        music.volume = GameConfig.instance.Music;
        music.Play();
    }

    public void PlayDragSound()
    {
        PlaySound(dragClip);
    }

    public void PlaySpinReward()
    {
        PlaySound(spinRewardClip);
    }

    void PlaySound(AudioClip clip)
    {
        // A Sound setting of 0 skips effects entirely.
        if (GameConfig.instance.Sound > 0)
        {
            sfx.volume = GameConfig.instance.Sound;
            sfx.PlayOneShot(clip);
        }
    }
}
