using UnityEngine;

/// <summary>
/// Walks its entity to random points within radius of where it stood when its first such walk began to run.
/// doRandMove is false when no walk could start: one is under way, or the radius is 0.
/// </summary>
public class RandomMove : MonoBehaviour
{
	public float radius = 1f;
	public float speed = 1f;
	bool moving, homeSet;
	Vector3 home, offset;

	public bool doRandMove()
	{
		if (moving || radius <= 0)
		{
			return false;
		}
		offset = new Vector3(Random.Range(-radius, radius), 0, Random.Range(-radius, radius));
		moving = true;
		return true;
	}

	public void stopMove(bool pFlag)
	{
		moving = false;
	}

	void Update()
	{
		if (moving)
		{
			if (!homeSet)
			{
				home = transform.position;
				homeSet = true;
			}
			Vector3 target = home + offset;
			float step = speed * Time.deltaTime;
			moving = Vector3.Distance(transform.position, target) > step;
			transform.position = Vector3.MoveTowards(transform.position, target, step);
		}
	}
}
