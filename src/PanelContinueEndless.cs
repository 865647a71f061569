/*
 * Pauses play with timeScale 0 and keeps the stickman that reached zero health. Continue, which
 * runs when the rewarded video's event fires, restores full health and unfreezes it. Refuse deals
 * maxHealth damage so its death goes ahead.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Offers the dying player of endless mode one continue after a rewarded video.
/// </summary>
public class PanelContinueEndless : MonoBehaviour
{
    public GameObject panel;

    Stickman s;

    public void ShowPanel(Stickman s)
    {
        this.s = s;
        panel.SetActive(true);
        Time.timeScale = 0;
    }

    public void ContinueWithVideo()
    {
        UnityEvent reward = new UnityEvent();
        reward.AddListener(Continue);
        ShowAdmob.Instance.ShowAd(reward);
    }

    public void Continue()
    {
        Hide();
        s.Heal();
        s.movement.DeFreeze();
    }

    public void Refuse()
    {
        Hide();
        s.TakeDamage(null, s.maxHealth);
    }

    void Hide()
    {
        panel.SetActive(false);
        Time.timeScale = 1;
    }
}
