global using spawnName = com.solvelix.farmfrenzy.spawnName;
using UnityEngine;

namespace com.solvelix.farmfrenzy
{
	public enum spawnName { destroy, firework }
}

/// <summary>
/// One-shot visual effects, each living lifeTime seconds.
/// </summary>
public static class Effects
{
	public static void Spawn(Vector3 position, spawnName name, float lifeTime)
	{
	}
}
