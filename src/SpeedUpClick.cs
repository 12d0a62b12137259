/*
 * On press, flags a GUI click and boosts the timer bar, or else the wharf window.
 */
using UnityEngine;

public class SpeedUpClick : MonoBehaviour
{
	private void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			Control.GUIClick = true;
			if(TimerBar.instance != null)
			{
				TimerBar.instance.doBoost();
			}
			else if(WharfWindow.instance != null)
			{
				WharfWindow.instance.doBoost();
			}
		}
	}
}
