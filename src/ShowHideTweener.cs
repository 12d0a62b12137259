using UnityEngine;

/// <summary>
/// Animates a window in and out; a subclass sends "OnHide" to its GameObject when the hide animation ends.
/// </summary>
public abstract class ShowHideTweener : MonoBehaviour
{
	public abstract void Show();

	public abstract void Hide();
}
