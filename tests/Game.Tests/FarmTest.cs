using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A test over the example's scene, started on a fresh copy of the example's profiles.
/// </summary>
public abstract class FarmTest : IDisposable
{
	protected string folder = Path.Combine(Path.GetTempPath(), "farm-profiles-" + Guid.NewGuid().ToString("N"));
	protected FarmScene scene;

	protected FarmTest()
	{
		FarmScene.Copy(Path.Combine(AppContext.BaseDirectory, "profiles"), folder);
	}

	protected FarmScene Start(string playerId = "player1")
	{
		NewRun();
		scene = FarmScene.Start(folder, playerId);
		return scene;
	}

	/// <summary>
	/// A scene after another in one process starts as a new run of the game would: nothing loaded, nothing selected.
	/// </summary>
	protected static void NewRun()
	{
		Profile.Loaded = false;
		Profile.MyFarm = false;
		NetworkProfile.Loading = false;
		Game.ErrorWhileLoading = false;
		Control.GUIClick = false;
		Control.currentTarget = null;
		Control.currentTargetEntity = null;
		ControlMoveTarget.enable = false;
		HiddenObjectProcessor.hintCount = 0;
		HiddenObjectProcessor.timeStatus = 0;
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
