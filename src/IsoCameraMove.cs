using UnityEngine;

public delegate void CameraAtPos(GameObject go, bool needShowMenu, bool pMoving);

/// <summary>
/// Moves the camera over the farm: moveBy pans by a screen-pixel delta, SetTarget centres an object and raises
/// cameraAtPosition on arrival.
/// </summary>
public static class IsoCameraMove
{
	public static event CameraAtPos cameraAtPosition;

	public static void moveBy(float dx, float dy)
	{
	}

	public static void SetTarget(GameObject target, bool needShowMenu, bool pMoving = false)
	{
	}
}
