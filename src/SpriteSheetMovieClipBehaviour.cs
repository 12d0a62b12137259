using System.Collections;
using LibUniSWF;
using UnityEngine;

/// <summary>
/// StatePlayer over a LibUniSWF sprite sheet: plays the sheet's clip named like the view, mirrored while revert is
/// set, and raises Completed when the clip (or the time asked for) is over.
/// </summary>
public class SpriteSheetMovieClipBehaviour : StatePlayer
{
	public SpriteSheet spriteSheet;
	FramesCache frames;
	float timeLeft = -1f;

	public void Awake()
	{
		angler = GetComponent<CorrectAngle>();
		if (spriteSheet == null)
		{
			spriteSheet = GetComponent<SpriteSheet>();
		}
		Hashtable names = new Hashtable();
		ArrayList lengths = new ArrayList();
		for (int i = 0; spriteSheet != null && i < spriteSheet.animations.Length; i++)
		{
			names[spriteSheet.animations[i]] = i;
			lengths.Add(i < spriteSheet.lengths.Length ? spriteSheet.lengths[i] : 0f);
		}
		frames = new FramesCache(names, lengths);
	}

	public override bool revert
	{
		get { return isRevert; }
		set
		{
			isRevert = value;
			Vector3 scale = transform.localScale;
			float width = scale.x < 0 ? -scale.x : scale.x;
			transform.localScale = new Vector3(value ? -width : width, scale.y, scale.z);
		}
	}

	/// <summary>
	/// False when the sheet has no clip of the view's name.
	/// </summary>
	public override bool playAnimation(PercentView newView, float timePlay = 0)
	{
		if (frames == null)
		{
			Awake();
		}
		if (newView == null || string.IsNullOrEmpty(newView.name) || !frames.animNameMap.ContainsKey(newView.name))
		{
			return false;
		}
		int index = (int)frames.animNameMap[newView.name];
		symbolName = newView.name;
		spriteSheet.playAnim(index);
		timeLeft = timePlay > 0 ? timePlay : (float)frames.anims[index];
		return true;
	}

	void Update()
	{
		if (timeLeft < 0)
		{
			return;
		}
		timeLeft -= Time.deltaTime;
		if (timeLeft < 0)
		{
			Completed();
		}
	}

	public override string AnimationFile()
	{
		return spriteSheet != null ? spriteSheet.name : string.Empty;
	}
}
