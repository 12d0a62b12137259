/*
 * Animates a window in and out by spinning and scaling two containers. It also manages the shared
 * dark background through GUID.currentWindow: the first window shown turns it on, and only the
 * current window fades and clears it. Hide keeps its tweens so a later Show can stop them, and it
 * sends OnHide to the window once the frame has shrunk.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class LUWindowTween : ShowHideTweener {
	
	public Transform RotateContainer;
	public Transform FrameContainer;
	
	private List<Tweener> HideTweeners = new List<Tweener>();
	
	public override void Show () {
		// Stopping unfinished hide tweens keeps their completion from sending OnHide to a window
		// that is being shown again.
		foreach(Tweener v in HideTweeners) {
			if (!v.isComplete)
				v.Kill();
		}
		if (!GUID.currentWindow) {
			UIFilledSprite BgFill = GUID.instance.BgFill;
			BgFill.gameObject.SetActive(true);
			GUID.instance.blackScreen = true;
		}
		GUID.currentWindow = gameObject;
		// Starts from a twisted, nearly zero-sized state so the tweens below spin and grow it back
		// to identity and full scale; the frame follows 0.15 s later.
		RotateContainer.Rotate(new Vector3(50.0f, 250.0f, 180.0f), Space.Self);
		RotateContainer.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		FrameContainer.Rotate(new Vector3(50.0f, 250.0f, 180.0f), Space.Self);
		FrameContainer.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		HOTween.To(RotateContainer, 0.7f, new TweenParms().Prop("localRotation", Quaternion.identity).Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		HOTween.To(FrameContainer, 0.6f, new TweenParms().Prop("localRotation", Quaternion.identity).Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).Delay(0.15f));
	}
	
	public override void Hide () {
		HideTweeners.Clear();
		if (GUID.currentWindow == gameObject) {
			HideTweeners.Add(HOTween.To(GUID.instance.BgFill, 1.0f, new TweenParms().Prop("color", new Color(1f,1f,1f,0.0f)).Ease(EaseType.Linear)));
		}
		HideTweeners.Add(HOTween.To(RotateContainer, 1.0f, new TweenParms().Prop("localScale", new Vector3(0.01f, 0.01f, 0.01f)).Prop("localRotation", Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f))).Ease(EaseType.EaseInBack)));
		HideTweeners.Add(HOTween.To(FrameContainer, 1.0f, new TweenParms().Prop("localScale", new Vector3(0.01f, 0.01f, 0.01f)).Prop("localRotation", Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f))).Ease(EaseType.EaseInBack).OnComplete(
			delegate {
				// Resetting the containers makes the next Show rotate from identity.
				RotateContainer.localScale = Vector3.one;
				RotateContainer.localRotation = Quaternion.identity;
				FrameContainer.localScale = Vector3.one;
				FrameContainer.localRotation = Quaternion.identity;
				if (GUID.currentWindow == gameObject) {
					GUID.instance.BgFill.color = Color.white;
					GUID.instance.BgFill.gameObject.SetActive(false);
					GUID.instance.blackScreen = false;
					GUID.currentWindow = null;
				}
				SendMessage("OnHide");
				return;
		})));
	}
}
