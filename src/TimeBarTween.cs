/*
 * Pops the bar in over half a second, scaling up from near zero with overshoot while child widgets
 * brighten to white; hiding does nothing.
 */
using UnityEngine;
using Holoville.HOTween;

public class TimeBarTween : ShowHideTweener
{
	public override void Show()
	{
		Color clearColor = new Color(1, 1, 1, 0.3f);
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
		{
			widget.color = clearColor;
			// The callback is attached per widget, so OnShow is sent once for each child widget.
			HOTween.To(widget, 0.5f, new TweenParms()
			            .Prop("color", Color.white)
			            .OnComplete((p_callbackData) => {SendMessage("OnShow", SendMessageOptions.DontRequireReceiver);})
			           );
		}

		transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}
	
	public override void Hide()
	{
	}
}
