/*
 * On click, hands clickAction to clickMethod when one is set, so that method decides whether to
 * run it; otherwise calls clickAction directly.
 */
using UnityEngine;

public class ButtonClick : MonoBehaviour 
{
	public delegate void ClickMethod(System.Action method = null);
	public ClickMethod clickMethod;
	public System.Action clickAction;
	public UILabel label;
	
	private void OnClick()
	{
		if(clickMethod != null)
		{
			clickMethod(clickAction);
		}
		else if(clickAction != null)
		{
			clickAction();
		}
	}
}
