using UnityEngine;

/// <summary>
/// Move mode for the current target: Enable(true) for an entity just added, Enable(false) for one already
/// placed. Confirming places it; cancelling removes a new entity or puts a placed one back where it was.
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
		}
		return enable;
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
