/*
 * Keeps the experience bar, its text and the level label in step with the player. Awake subscribes
 * to the player's experience event and draws the bar once, and each event recomputes the progress
 * from PlayerExperience.
 */
using UnityEngine;

public class ExpBar : MonoBehaviour {
	public UISprite Fill;
	public float FillMaxWitdh;
	public float FillMinWidth;
	private Transform mFillTrans;
	private float mProgress;
	public static ExpBar instance;
	private float FillWidth;
	public UILabel expLabel;
	public UILabel levelLabel;
	
	private void Awake() {
		instance = this;
		Player.ExperienceChangeEvent += OnExperienceChange;
		mFillTrans = Fill.transform;
		// The span the fill can grow over, so the width runs from FillMinWidth at 0 to
		// FillMaxWitdh at 100.
		FillWidth = FillMaxWitdh - FillMinWidth;
		OnExperienceChange();
	}
	
	private void OnDestroy() {
		Player.ExperienceChangeEvent -= OnExperienceChange;
	}
	
	void OnResize() {
	}
	
	void OnExperienceChange() {
		progress = PlayerExperience.GetProgress(Player.instance.experience);
		expLabel.text = PlayerExperience.getLabel(Player.instance.experience);
		levelLabel.text = Player.instance.level.ToString();
	}
	
	public float progress
	{
		get
		{
			return mProgress;
		}
		set
		{
			mProgress = value;
			if (Fill == null || mFillTrans == null) return;
	
			if (mProgress <= 0f)
			{
				Fill.enabled = false;
			}
			else
			{
				Fill.enabled = true;
			}
			// Progress is a percentage: with a min of 20 and a max of 220, progress 50 gives 0.5 *
			// 200 + 20 = 120 wide.
			if (mProgress > 0f) mFillTrans.localScale = new Vector3(mProgress * 0.01f * FillWidth + FillMinWidth, 64f, 1f);
		}
	}
}
