// Stand-in for the game's in-app purchase handler: no store is reached and purchases always come back unpaid.
using UnityEngine.Events;

public class PurchaseInappHandler
{
    public static PurchaseInappHandler mInstance = new PurchaseInappHandler();

    public int requestCount;

    public float lastPrice;

    /// <summary>
    /// Records the request; onSuccess is never invoked, since no purchase is ever paid.
    /// </summary>
    public void PurchaseCharacter(UnityEvent onSuccess, float price)
    {
        requestCount++;
        lastPrice = price;
    }
}
