global using spawnName = com.solvelix.farmfrenzy.spawnName;
using Holoville.HOTween;
using UnityEngine;

namespace com.solvelix.farmfrenzy
{
	public enum spawnName { destroy, firework }
}

/// <summary>
/// One-shot visual effects: an object named after the effect that removes itself after lifeTime seconds.
/// </summary>
public static class Effects
{
	public static void Spawn(Vector3 position, spawnName name, float lifeTime)
	{
		GameObject effect = new GameObject("effect_" + name);
		effect.transform.position = position;
		// Tweening the scale to its own value only measures the lifetime.
		HOTween.To(effect.transform, lifeTime, new TweenParms().Prop("localScale", Vector3.one).OnComplete(() => Object.Destroy(effect)));
	}
}
