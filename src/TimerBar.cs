using UnityEngine;

/// <summary>
/// The timer shown over a growing entity. <see cref="instance"/> is the bar while it is shown (set on enable,
/// cleared on disable), so a speed-up press reaches it only then.
/// </summary>
public class TimerBar : MonoBehaviour
{
	public static TimerBar instance;
	public UILabel timeLabel, priceLabel;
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

	/// <summary>
	/// Shows the entity's time left and the rubies that finish it now.
	/// </summary>
	public void init(EntityBase pEntity)
	{
		entity = pEntity;
		Update();
		ShowHideTweener tw = GetComponent<ShowHideTweener>();
		if (tw)
			tw.Show();
	}

	void Update()
	{
		if (entity != null)
		{
			timeLabel.text = Clocks.ConvertTime(entity.currentTimer - Clocks.time);
			priceLabel.text = entity.boostPrice().ToString();
		}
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
