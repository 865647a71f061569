/*
 * Each LateUpdate, even in edit mode, rounds the float width and height to integers and applies
 * them to a UIWidget here, if one exists.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedWidget : MonoBehaviour
{
	private void OnEnable()
	{
		this.mWidget = base.GetComponent<UIWidget>();
		this.LateUpdate();
	}

	private void LateUpdate()
	{
		if (this.mWidget != null)
		{
			this.mWidget.width = Mathf.RoundToInt(this.width);
			this.mWidget.height = Mathf.RoundToInt(this.height);
		}
	}

	private UIWidget mWidget;

	public float width = 1f;

	public float height = 1f;
}
