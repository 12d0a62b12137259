using System.Collections;
using UnityEngine;

/// <summary>
/// The start of the game: takes the wall clock, reads the tables, applies the sound settings and loads the
/// player's farm, then looks once for a profile tied to this device.
/// </summary>
public class Game : MonoBehaviour
{
	public static bool ErrorWhileLoading;
	public static int freeSpeedUpTime;
	public static string gameName = string.Empty;

	void Awake()
	{
		Clocks.Begin();
	}

	IEnumerator Start()
	{
		Mage.Init();
		SoundControl.Unserialize();
		NetworkProfile.loadMyProfile(WrapperBase.myAcc);
		while (!Profile.Loaded)
			yield return null;
		yield return NetworkProfile.instance.StartCoroutine(NetworkProfile.instance.CheckTransfer());
	}

	/// <summary>
	/// Runs when a farm has finished loading: starts every entity the load put in the scene. The help icons of
	/// entities are for visitors, so the own farm hides them, and the HUD's friends button has its own icon there.
	/// </summary>
	public static void DoGameLoaded()
	{
		if (Profile.MyFarm)
		{
			Entities.disableAllClickers();
			DragButton.instance.init(DragButton.instance.friendsIcon);
		}
		foreach (EntityBase entity in Entities.allEnteties)
		{
			if (entity)
				entity.lounch();
		}
		Log("game loaded: " + (Profile.MyFarm ? "own farm" : "farm of " + Profile.curFriend.FBid));
	}

	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
