// Stand-in for NGUI's UICamera: keeps the screen position of the last UI touch or click.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static Vector2 lastEventPosition;
}
