using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hidden-object game: once the farm has loaded, an object for each ingredient of the recipe still to find lies
/// at a free place; a tap on it (hit) or a paid hint (getHidden, hintCount) finds it. With all found the recipe's
/// item is given and the next round starts after period seconds; meanwhile timeStatus is minus the seconds left.
/// </summary>
public class HiddenObjectProcessor : MonoBehaviour
{
	public static HiddenObjectProcessor Instance;
	public static Vector3[] places = new Vector3[0];
	public static int hintCount;
	public static long timeStatus;
	public HORecipe recipe;
	public hiddenGameObject hoPrefab;
	public HOContainer panel;
	public int period = 3600;
	List<hiddenGameObject> hidden = new List<hiddenGameObject>();
	long nextRound;

	void Awake()
	{
		Instance = this;
	}

	IEnumerator Start()
	{
		while (!Profile.Loaded)
			yield return null;
		NewRound();
	}

	void NewRound()
	{
		timeStatus = 0;
		foreach (ItemPrice ingredient in recipe.ingridients)
		{
			if (ingredient.count == 0)
			{
				GameObject go = (GameObject)Instantiate(hoPrefab.gameObject);
				go.name = ingredient.typeName;
				go.transform.parent = transform;
				go.transform.position = Chestprocessor.findFreePlace(places);
				hiddenGameObject ho = go.GetComponent<hiddenGameObject>();
				ho.spriteName = ingredient.typeName;
				hidden.Add(ho);
			}
		}
		panel.Init(recipe);
	}

	void Update()
	{
		if (timeStatus < 0)
		{
			timeStatus = Clocks.time - nextRound;
			if (timeStatus >= 0)
			{
				foreach (ItemPrice ingredient in recipe.ingridients)
					ingredient.count = 0;
				hintCount = 0;
				NewRound();
			}
		}
	}

	/// <summary>
	/// Finds the flower or hidden object lying at the ground point under the pointer.
	/// </summary>
	public static bool hit()
	{
		RaycastHit ground;
		if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out ground, 100f, Control.instance.groundMask))
			return false;
		if (FlowersProcessor.hit(ground.point))
			return true;
		foreach (hiddenGameObject ho in Instance.hidden)
		{
			if (Vector3.SqrMagnitude(ho.transform.position - ground.point) < 0.35f)
			{
				Instance.hitTo(ho);
				ho.kill();
				return true;
			}
		}
		return false;
	}

	public static hiddenGameObject getHidden(string spriteName)
	{
		return Instance.hidden.Find(ho => ho.spriteName == spriteName);
	}

	/// <summary>
	/// Marks the object's ingredient found and shows the recipe again, which gives the reward once all are found.
	/// </summary>
	public void hitTo(hiddenGameObject ho)
	{
		hidden.Remove(ho);
		foreach (ItemPrice ingredient in recipe.ingridients)
		{
			if (ingredient.typeName == ho.spriteName)
				ingredient.count = 1;
		}
		panel.Init(recipe);
	}

	public void doRewart()
	{
		PlayerItems.AddItem(recipe.name, 1, null, false, false);
		nextRound = Clocks.time + period;
		timeStatus = -period;
	}
}
