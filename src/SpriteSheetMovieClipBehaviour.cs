using UnityEngine;

/// <summary>
/// StatePlayer over a LibUniSWF sprite sheet: plays the clip named symbolName.
/// </summary>
public class SpriteSheetMovieClipBehaviour : StatePlayer
{
	public LibUniSWF.SpriteSheet spriteSheet;

	public void Awake()
	{
		angler = GetComponent<CorrectAngle>();
		if (spriteSheet == null)
		{
			spriteSheet = GetComponent<LibUniSWF.SpriteSheet>();
		}
	}

	public override bool revert
	{
		get { return isRevert; }
		set { isRevert = value; }
	}

	public override bool playAnimation(PercentView newView, float timePlay = 0)
	{
		if (newView == null || string.IsNullOrEmpty(newView.name))
		{
			return false;
		}
		symbolName = newView.name;
		return true;
	}

	public override string AnimationFile()
	{
		return symbolName;
	}
}
