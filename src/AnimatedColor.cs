/*
 * Pushes the color field to the required UIWidget each LateUpdate, even in edit mode, so an
 * animated color reaches it.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class AnimatedColor : MonoBehaviour
{
	private void OnEnable()
	{
		this.mWidget = base.GetComponent<UIWidget>();
		this.LateUpdate();
	}

	private void LateUpdate()
	{
		this.mWidget.color = this.color;
	}

	private UIWidget mWidget;

	public Color color = Color.white;
}
