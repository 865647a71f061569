// Stand-in for NGUI's UIPanel: the alpha of its widgets and the offset of its clipping area.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;

    public Vector2 clipOffset;
}
