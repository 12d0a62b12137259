using UnityEngine;

/// <summary>
/// A window shown and hidden through <see cref="visible"/>, as MessageWindow is: its ShowHideTweener (when
/// attached) animates it, and OnHide (sent by the tweener, or called directly) deactivates it and turns input back
/// on. Input stays on while it is open, so a tap outside closes it (Control.anyWindowOpened).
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
		if (Control.instance != null)
			Control.Enable();
	}
}
