using UnityEngine;

/// <summary>
/// The timer shown over a growing entity. <see cref="instance"/> is the bar while it is shown (set on enable,
/// cleared on disable), so a speed-up press reaches it only then.
/// </summary>
public class TimerBar : MonoBehaviour
{
	public static TimerBar instance;
	EntityBase entity;

	void OnEnable()
	{
		instance = this;
	}

	void OnDisable()
	{
		if (instance == this)
			instance = null;
	}

	public void init(EntityBase pEntity)
	{
		entity = pEntity;
		ShowHideTweener tw = GetComponent<ShowHideTweener>();
		if (tw)
			tw.Show();
	}

	public void close()
	{
		entity = null;
		gameObject.SetActive(false);
	}

	public void doBoost()
	{
		if (entity != null)
			entity.boost();
	}
}
