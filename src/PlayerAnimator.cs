/*
 * Pairs an animation name table with an animation list, and defines an abstract component base
 * whose subclasses play views and raise a completion event.
 */
using System.Collections;
using LibUniSWF;
using UnityEngine;

public class FramesCache
{
	public Hashtable animNameMap;
	public ArrayList anims;
	public FramesCache(Hashtable pAnimNameMap, ArrayList pAnims)
	{
		animNameMap = pAnimNameMap;
		anims = pAnims;
	}
}

public abstract class StatePlayer : MonoBehaviour
{
	public delegate void AnimationCompleteHandler();
	public event AnimationCompleteHandler AnimationComplete;

	protected bool isRevert = false;
	protected CorrectAngle angler;
	public string symbolName;
	
	public abstract bool revert
	{ get; set; }
	
	void Awake()
	{
		angler = GetComponent<CorrectAngle>();
	}
	
	/// <summary>
	/// Subclasses call this when playback ends; it raises AnimationComplete only if a handler is
	/// subscribed.
	/// </summary>
	public void Completed()
	{
		if (AnimationComplete != null)
		{
			AnimationComplete();
		}
	}
	
	public abstract bool playAnimation(PercentView newView, float timePlay = 0);

	public abstract string AnimationFile();
}
