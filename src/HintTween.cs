/*
 * Fades every child widget in or out over 0.4 seconds through HOTween, and after hiding sends an
 * OnHide message to this object.
 */
using UnityEngine;
using Holoville.HOTween;

public class HintTween : ShowHideTweener
{
	public override void Show()
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
		{
			// Alpha is zeroed first so the tween starts fully transparent and ends opaque with the
			// widget's own RGB kept.
			widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, 0);
			
			HOTween.To(widget, 0.4f,new TweenParms()
			                                   .Prop("color", new Color(widget.color.r, widget.color.g, widget.color.b, 1.0f))
			                                   .Ease(EaseType.EaseInExpo));
		}
	}

	public override void Hide()
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
		{
			HOTween.To(widget, 0.4f, new TweenParms().Prop("color", new Color(widget.color.r, widget.color.g, widget.color.b, 0f)));
		}

		// Tweening localPosition to its current value moves nothing; it only times 0.4 seconds
		// before OnHide is sent.
		HOTween.To(transform, 0.4f, new TweenParms()
		                            	.Prop("localPosition", transform.localPosition)
		                            	.OnComplete(() => {SendMessage("OnHide", SendMessageOptions.DontRequireReceiver);})
		                            );
	}
} 
