using UnityEngine;

/// <summary>
/// A window shown and hidden through <see cref="visible"/>, as MessageWindow is: its ShowHideTweener (when
/// attached) animates it, and OnHide (sent by the tweener, or called directly) deactivates it and turns input back
/// on where it is off (Control.Enable keeps it off while another window is open); input that is on stays on.
/// Showing a window that is already open leaves its tween alone. Input stays on while it is open, so a tap outside
/// closes it (Control.anyWindowOpened).
/// </summary>
public class GameWindow : MonoBehaviour
{
	public bool visible
	{
		get
		{
			return gameObject.activeSelf;
		}
		set
		{
			ShowHideTweener tw = GetComponent<ShowHideTweener>();
			if (value)
			{
				if (gameObject.activeSelf)
					return;
				gameObject.SetActive(true);
				if (tw)
					tw.Show();
				return;
			}
			if (!gameObject.activeSelf)
				return;
			if (tw)
				tw.Hide();
			else
				OnHide();
		}
	}

	void OnHide()
	{
		gameObject.SetActive(false);
		if (!Control.enableControl)
			Control.Enable();
	}
}
