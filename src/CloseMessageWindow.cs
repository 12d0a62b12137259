/*
 * Hides the shared message window when this object is clicked.
 */
using UnityEngine;

public class CloseMessageWindow : MonoBehaviour {

	void OnClick() {
		MessageWindow.instance.visible = false;
	}
}
