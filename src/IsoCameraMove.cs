using Holoville.HOTween;
using UnityEngine;

public delegate void CameraAtPos(GameObject go, bool needShowMenu, bool pMoving);

/// <summary>
/// Moves the main camera over the farm: moveBy pans by a screen-pixel delta, SetTarget glides to an object and
/// raises cameraAtPosition on arrival.
/// </summary>
public static class IsoCameraMove
{
	public static event CameraAtPos cameraAtPosition;

	/// <summary>
	/// Pans so that the ground under the pointer moves by (dx, dy) screen pixels the other way.
	/// </summary>
	public static void moveBy(float dx, float dy)
	{
		Camera camera = Camera.main;
		Vector3 from = camera.ScreenPointToRay(Vector3.zero).origin;
		Vector3 to = camera.ScreenPointToRay(new Vector3(dx, dy, 0)).origin;
		camera.transform.position = camera.transform.position + (to - from);
	}

	public static void SetTarget(GameObject target, bool needShowMenu, bool pMoving = false)
	{
		Transform camera = Camera.main.transform;
		Vector3 goal = new Vector3(target.transform.position.x, camera.position.y, target.transform.position.z);
		HOTween.To(camera, 0.5f, new TweenParms().Prop("position", goal).OnComplete(() =>
		{
			if (cameraAtPosition != null)
				cameraAtPosition(target, needShowMenu, pMoving);
		}));
	}
}
