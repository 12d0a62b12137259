/*
 * Show scales the object up to full size; Hide plays a two-loop yoyo shrink and then sends OnHide,
 * which hiddenGameObject uses to destroy itself.
 */
using UnityEngine;
using Holoville.HOTween;

public class HOGameTween : ShowHideTweener 
{
	public override void Show()
	{
		HOTween.To(transform,0.5f,new TweenParms().
		Prop("localScale", Vector3.one).
		Ease(EaseType.EaseOutBack));		
	}
	
	public override void Hide()
	{
		HOTween.To(gameObject.transform,0.2f,new TweenParms().
		Prop("localScale",new Vector3(0.005f, 0.005f, 0.005f)).
		Ease(EaseType.EaseOutBack).
		Loops(2, LoopType.YoyoInverse).
		OnComplete(()=>{SendMessage("OnHide", SendMessageOptions.DontRequireReceiver);}));				
	}
}
