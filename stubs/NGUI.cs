// Stand-in for the NGUI 2.x widget library: components that hold their values.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	[SerializeField] private Color mColor = Color.white;

	public Color color
	{
		get => mColor;
		set => mColor = value;
	}

	public float alpha
	{
		get => mColor.a;
		set => mColor = new Color(mColor.r, mColor.g, mColor.b, value);
	}

	/// <summary>
	/// Here the scale always becomes one, unlike NGUI 2, which rounds the current position and
	/// scale to whole pixels.
	/// </summary>
	public virtual void MakePixelPerfect() => transform.localScale = new Vector3(1f, 1f, 1f);
}

public class UISprite : UIWidget
{
	[SerializeField] private string mSpriteName;

	public string spriteName
	{
		get => mSpriteName;
		set => mSpriteName = value;
	}

	public override void MakePixelPerfect()
	{
		Vector2 size = EngineHost.SpriteSize(mSpriteName);
		transform.localScale = new Vector3(size.x, size.y, 1f);
	}
}

public class UIFilledSprite : UISprite
{
}

public class UILabel : UIWidget
{
	[SerializeField] private string mText = string.Empty;

	public string text
	{
		get => mText;
		set => mText = value;
	}
}

public class UITexture : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] private float mAlpha = 1f;

	public float alpha
	{
		get => mAlpha;
		set => mAlpha = value;
	}
}

public class UIAnchor : MonoBehaviour
{
}

public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	private bool mChecked;
	private bool mStarted;

	/// <summary>Before Start, reads and writes startsChecked (as NGUI 2 does).</summary>
	public bool isChecked
	{
		get => mStarted ? mChecked : startsChecked;
		set
		{
			if (mStarted)
				mChecked = value;
			else
				startsChecked = value;
		}
	}

	private void Start()
	{
		mChecked = startsChecked;
		mStarted = true;
	}

	private void OnClick() => isChecked = !isChecked;
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	static UIRoot() => EngineHost.Resetting += () => list.Clear();

	/// <summary>
	/// Fixed at 1 here, unlike NGUI, where it follows the root's scaling settings and the screen
	/// height.
	/// </summary>
	public float pixelSizeAdjustment => 1f;

	private void OnEnable() => list.Add(this);

	private void OnDisable() => list.Remove(this);
}

public static class NGUITools
{
	private static AudioSource soundSource;

	public static void SetActive(GameObject go, bool state) => go.SetActive(state);

	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null)
			return null;
		if (soundSource == null)
			soundSource = new GameObject("NGUI Sound").AddComponent<AudioSource>();
		soundSource.clip = clip;
		soundSource.Play();
		return soundSource;
	}
}
