/*
 * Walks a character driven by a CharacterController toward the point given to SetTargetPoint and
 * keeps its animation in step. Update calls Move every frame, plays the run or walk clip while the
 * character moves, and returns to idle once movement ends.
 */
using UnityEngine;

// Require a character controller to be attached to the same game object
[RequireComponent(typeof(CharacterController))]

public class CharacterControl : MonoBehaviour
{
	public bool move;
    public bool run;
    private float moveSpeed;
    public float speed = 0.7f;
    public string idleAnimation;
    public string walkAnimation;
    public string runAnimation;

    private float stopDistance = 0.1f;
    private Vector3 targetPoint;
    private CharacterController controller;
	private string currentAnimation = string.Empty;


    void Start()
    {
        controller = GetComponent<CharacterController>();
    }
	
	void Update() 
	{
		if (Move())
		{
			if (run)
			{
				Play(runAnimation);
			}
			else
			{
				Play(walkAnimation);
			}
		}
		else if (currentAnimation == walkAnimation || currentAnimation == runAnimation)
		{
			Play(idleAnimation);
		}
	}

	public void Play(string animationName)
	{
		// Skipping an unchanged name keeps CrossFade from restarting every frame.
		if (currentAnimation != animationName)
		{
			animation.CrossFade(animationName);
			currentAnimation = animationName;
		}
	}

	public void Idle()
	{
		Play(idleAnimation);
	}

    public void Teleport(Transform teleportPoint)
    {
        StopMovement();
        transform.position = teleportPoint.position;
        transform.eulerAngles = teleportPoint.eulerAngles;
    }

	public void SetTargetPoint(Vector3 newPoint)
	{
		targetPoint = newPoint;
		move = true;
	}

	public void StopMovement()
	{
		move = false;
		moveSpeed = 0f;
        run = false;
	}

	public void LookAtTargetPoint()
	{
		transform.LookAt(new Vector3(targetPoint.x, transform.position.y, targetPoint.z));
	}

	private bool Move()
	{
		if (!move)
			return false;

		LookAtTargetPoint();

		float distanceToPoint = Vector3.Distance(transform.position, targetPoint);

		// The distance includes height. Arriving within 0.1 units clears move, the speed and the
		// run flag.
		if (distanceToPoint < stopDistance)
		{
			StopMovement();
			return false;
		}

		moveSpeed = Time.deltaTime * speed;
        Vector3 moveDirection = transform.TransformDirection(Vector3.forward);
		// The downward term keeps the controller pressed to the ground. The forward step is speed
		// times frame time, about 0.012 units at 60 frames per second with speed 0.7. run picks
		// only the animation, not the speed.
		controller.Move((moveDirection + new Vector3(0, -1f, 0)) * moveSpeed);
		if (transform.position.y < 0)
		{
			transform.position = new Vector3(transform.position.x, 0, transform.position.z);
		}

		return true;
    }
}
