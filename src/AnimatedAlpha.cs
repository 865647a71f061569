/*
 * Copies the alpha field each LateUpdate, even in edit mode, onto any UIWidget and UIPanel on this
 * object, so animating alpha drives them.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedAlpha : MonoBehaviour
{
	private void OnEnable()
	{
		this.mWidget = base.GetComponent<UIWidget>();
		this.mPanel = base.GetComponent<UIPanel>();
		this.LateUpdate();
	}

	private void LateUpdate()
	{
		if (this.mWidget != null)
		{
			this.mWidget.alpha = this.alpha;
		}
		if (this.mPanel != null)
		{
			this.mPanel.alpha = this.alpha;
		}
	}

	private UIWidget mWidget;

	private UIPanel mPanel;

	[Range(0f, 1f)]
	public float alpha = 1f;
}
