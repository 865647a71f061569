// Stand-in for NGUI's UIWidget: a UI element's colour, alpha and pixel size; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public int width;

    public int height;

    public float alpha
    {
        get { return color.a; }
        set { color = new Color(color.r, color.g, color.b, value); }
    }

    public void MakePixelPerfect()
    {
    }
}
