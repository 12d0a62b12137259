using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A test over the example's scene, started on a fresh copy of the example's profiles.
/// </summary>
public abstract class FarmTest : IDisposable
{
	protected string folder = FarmScene.CopyProfiles(Path.Combine(AppContext.BaseDirectory, "profiles"));
	protected FarmScene scene;

	protected FarmScene Start(string playerId = "player1")
	{
		scene = FarmScene.Start(folder, playerId);
		return scene;
	}

	protected static void Run(float seconds)
	{
		EngineHost.Run(seconds);
	}

	protected string Saved(string id, string key)
	{
		return File.ReadAllText(Path.Combine(folder, id, "user_" + key + ".txt"));
	}

	protected static EntityBase Entity(string name)
	{
		foreach (EntityBase entity in UnityEngine.Object.FindObjectsOfType<EntityBase>())
			if (entity.name == name)
				return entity;
		return null;
	}

	protected static T[] All<T>() where T : EntityBase
	{
		return PlayerEntities.instance.GetComponentsInChildren<T>(true);
	}

	public void Dispose()
	{
		if (scene != null)
			scene.Dispose();
		Directory.Delete(folder, true);
	}
}
