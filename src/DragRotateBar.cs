using UnityEngine;

/// <summary>
/// The bar that fills while a press is held before an entity starts moving.
/// </summary>
public class DragRotateBar : MonoBehaviour
{
	public static DragRotateBar instance;
	public bool isEnabled;
	public float progress;

	void Awake()
	{
		instance = this;
	}

	public void Enabled(bool enable)
	{
		isEnabled = enable;
		gameObject.SetActive(enable);
	}

	public void HideArrows()
	{
	}

	/// <summary>
	/// Puts the bar at the pointer's screen position.
	/// </summary>
	public void SetCoord(Vector3 position)
	{
		transform.position = position;
	}
}
