using System.Collections;
using UnityEngine;

/// <summary>
/// Move mode for the current target: Enable(true) for an entity just added, Enable(false) for one already placed.
/// While it lasts the target follows the ground under the pointer; confirming places it, cancelling removes a new
/// entity or puts a placed one back where it was.
/// </summary>
public static class ControlMoveTarget
{
	public static bool enable;
	static EntityBase target;
	static bool isNew;
	static Vector3 startPosition;

	public static bool Enable(bool pFlag)
	{
		target = Control.currentTargetEntity;
		enable = target != null;
		isNew = pFlag;
		if (enable)
		{
			startPosition = target.transform.position;
			Control.instance.StartCoroutine(Follow());
		}
		return enable;
	}

	static IEnumerator Follow()
	{
		while (enable && target != null)
		{
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f, Control.instance.moveMask))
			{
				target.transform.position = new Vector3(hit.point.x, target.transform.position.y, hit.point.z);
			}
			yield return null;
		}
	}

	public static void OnConfirmButton()
	{
		enable = false;
		if (target != null)
		{
			target.placed();
		}
		Control.Enable();
	}

	public static void OnCancelButton()
	{
		enable = false;
		if (target != null)
		{
			if (isNew)
			{
				Entities.DestroyEntity(target.gameObject);
			}
			else
			{
				target.transform.position = startPosition;
			}
		}
		Control.Enable();
	}
}
