using UnityEngine;

/// <summary>
/// A "+coins" text that rises from a kill and disappears after a second.
/// </summary>
public class NGUIFlyingText : MonoBehaviour
{
    public UILabel lbCoin;
    public float speed = 100f;

    void Start()
    {
        Destroy(gameObject, 1f);
    }

    public void SetItem(int coin)
    {
        lbCoin.text = "+" + coin;
    }

    void Update()
    {
        Vector3 p = transform.localPosition;
        p.y += speed * Time.deltaTime;
        transform.localPosition = p;
    }
}
