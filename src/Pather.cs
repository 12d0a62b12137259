using UnityEngine;

/// <summary>
/// Walks its entity along waypoints (world positions) at speed units a second, forwards or back, facing the way
/// it walks, and sends "wayDone" at the end. With first set, the next walk starts at the beginning of the path.
/// </summary>
public class Pather : MonoBehaviour
{
	public bool first;
	public Vector3[] waypoints = new Vector3[0];
	public float speed = 2f;
	bool back;
	int next = -1;

	public void doMove(bool back)
	{
		this.back = back;
		next = 0;
		if (first && waypoints.Length > 0)
		{
			transform.position = Waypoint(0);
			first = false;
		}
	}

	public void stopMove(bool pFlag)
	{
		next = -1;
	}

	Vector3 Waypoint(int i)
	{
		return waypoints[back ? waypoints.Length - 1 - i : i];
	}

	void Update()
	{
		if (next < 0)
		{
			return;
		}
		Vector3 target = Waypoint(next);
		EntityBase entity = GetComponent<EntityBase>();
		// Like the wild animals, a visitor is mirrored (revert) while it walks to the right.
		bool right = target.x > transform.position.x;
		if (entity != null && target.x != transform.position.x && entity.revert != right)
		{
			entity.revert = right;
		}
		float step = speed * Time.deltaTime;
		bool reached = Vector3.Distance(transform.position, target) <= step;
		transform.position = Vector3.MoveTowards(transform.position, target, step);
		if (reached && ++next >= waypoints.Length)
		{
			next = -1;
			SendMessage("wayDone");
		}
	}
}
