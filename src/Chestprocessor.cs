using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chest waiting on a friend's farm: tapping it gives its reward and opens the chest window.
/// </summary>
public class Chestprocessor : MonoBehaviour
{
	public static Chestprocessor instance;
	public chestObject chestPrefab;
	public GameWindow window;
	public ItemPrice reward;
	List<chestObject> chests = new List<chestObject>();

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// A random place with no entity, flower or chest within a unit of it; the first place when all are taken.
	/// </summary>
	public static Vector3 findFreePlace(Vector3[] places)
	{
		List<Vector3> taken = new List<Vector3>();
		foreach (EntityBase entity in PlayerEntities.getEnteties())
			taken.Add(entity.transform.position);
		foreach (hiddenGameObject flower in FindObjectsOfType<hiddenGameObject>())
			taken.Add(flower.transform.position);
		foreach (chestObject chest in FindObjectsOfType<chestObject>())
			taken.Add(chest.transform.position);
		List<Vector3> free = new List<Vector3>();
		foreach (Vector3 place in places)
		{
			if (!taken.Exists(p => Vector3.SqrMagnitude(p - place) < 1f))
				free.Add(place);
		}
		if (free.Count == 0)
			return places.Length > 0 ? places[0] : Vector3.zero;
		return free[Random.Range(0, free.Count)];
	}

	public static bool windowVisible()
	{
		return instance.window.visible;
	}

	public static void hideWindow()
	{
		instance.window.visible = false;
	}

	public void clickChest(chestObject chest)
	{
		PlayerItems.AddItem(reward.typeName, reward.count, chest.gameObject, false, false);
		chests.Remove(chest);
		Destroy(chest.gameObject);
		window.visible = true;
	}

	/// <summary>
	/// A friend's farm gets one chest at a free place; the own farm none.
	/// </summary>
	public void PlaceNewChests(Friend friend)
	{
		foreach (chestObject old in chests)
		{
			if (old)
				Destroy(old.gameObject);
		}
		chests.Clear();
		if (Profile.MyFarm)
			return;
		chestObject chest = (chestObject)Instantiate(chestPrefab);
		chest.name = "Chest";
		chest.transform.position = findFreePlace(HiddenObjectProcessor.places);
		chests.Add(chest);
	}
}
