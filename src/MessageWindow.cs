/*
 * Shows a localized message box. init stores the text keys and an optional camera target, and
 * setting visible resolves the keys through Prepare, blocks control and shows the window, using a
 * ShowHideTweener when one is attached. Hiding runs OnHide, either directly or after the tween;
 * OnHide moves the camera to the target, deactivates the window and re-enables control.
 */
using UnityEngine;

public class MessageWindow : MonoBehaviour {
	
	public UILabel nameLabel;
	public UILabel message;
	public UILabel buttonName;
	public static MessageWindow instance;
	private string nameKey;
	private string msgKey;
	private string btnKey;
	
	private GameObject target;
	
	void Awake() {
		instance = this;
	}
	
	public void init(string windowNameKey, string messageKey, string buttonKey="CLOSE", GameObject moveTo=null) {
		nameKey = windowNameKey;
		msgKey = messageKey;
		btnKey = buttonKey;
		// The target is kept until the next init, so later shows also move the camera.
		target = moveTo;
	}
	
	public void Prepare() {
		nameLabel.text = Language.GetValue(nameKey, string.Empty, string.Empty);
		message.text = Language.GetValue(msgKey, string.Empty, string.Empty);
		buttonName.text = Language.GetValue(btnKey, string.Empty, string.Empty);
	}
	
	void OnShow() {
		
	}
	
	void OnHide() {
		if (target!=null)
			IsoCameraMove.SetTarget(target, true, false);
		gameObject.SetActive(false);
		Control.Enable();
	}
	
	public bool visible {
		get { 
			return gameObject.activeSelf; 
		}
		set {
			var tw = GetComponent<ShowHideTweener>();
			if (value) {
				Control.instance.closeAllInterfaces();
				Control.Disable();
				Prepare();
				gameObject.SetActive(true);
				if (tw) {
					tw.Show();
				} else {
					OnShow();
				}
				return;
			} 
			if (tw) {
				tw.Hide();
			} else {
				OnHide();
			}
		}
	}
}
