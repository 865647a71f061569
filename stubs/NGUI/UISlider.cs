// Stand-in for NGUI's UISlider: a value from 0 to 1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public float value;

    public void Set(float val, bool notify = true)
    {
        value = Mathf.Clamp01(val);
    }
}
