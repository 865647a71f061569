// Stand-in for NGUI's UICenterOnChild: moves the scroll view above it at once so a child sits at world x = 0.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    private GameObject mCenteredObject;

    public GameObject centeredObject
    {
        get { return mCenteredObject; }
    }

    /// <summary>
    /// The clip offset moves by the scroll view's local shift, which equals the world shift when nothing above is scaled.
    /// </summary>
    public void CenterOn(Transform target)
    {
        UIScrollView view = GetComponentInParent<UIScrollView>();
        if (view != null && target != null)
        {
            Transform t = view.transform;
            float oldLocalX = t.localPosition.x;
            Vector3 p = t.position;
            t.position = new Vector3(p.x - target.position.x, p.y, p.z);
            UIPanel panel = view.panel;
            if (panel != null)
            {
                float shift = t.localPosition.x - oldLocalX;
                panel.clipOffset = new Vector2(panel.clipOffset.x - shift, panel.clipOffset.y);
            }
        }
        mCenteredObject = target != null ? target.gameObject : null;
        if (onCenter != null)
        {
            onCenter(mCenteredObject);
        }
    }
}
