using UnityEngine;

public partial class FarmScene
{
	/// <summary>
	/// Flowers and the hidden-object game: the prefab both lie on the ground as, the flower settings, the recipe
	/// and its panel of slots (the recipe first, then one per ingredient).
	/// </summary>
	partial void BuildHiddenObjects()
	{
		hiddenGameObject lying = Add<hiddenGameObject>("HiddenObject", null);
		lying.gameObject.AddComponent<HOGameTween>();
		lying.gameObject.AddComponent<UIPanel>();
		Add<UISprite>("Sprite", lying.transform);
		// Made a prefab only after its tween, panel and child sprite are attached, so both
		// processors share one finished object.
		EngineHost.MakePrefab(lying.gameObject);

		// Build added this component with an empty flowerSettings array; the two settings below
		// replace it.
		FlowersProcessor flowers = game.GetComponent<FlowersProcessor>();
		flowers.hoPrefab = lying;
		flowers.minLevel = 2;
		// Flower("daisy", 2, "petal") gives name "daisy", period 2 and itemName "petal".
		flowers.flowerSettings = new flowerSetting[] { Flower("daisy", 2, "petal"), Flower("tulip", 3, "nectar") };

		HiddenObjectProcessor finder = Add<HiddenObjectProcessor>("HiddenObjects", world);
		finder.hoPrefab = lying;
		finder.recipe = new HORecipe();
		finder.recipe.name = "jam";
		finder.recipe.ingridients = new ItemPrice[] { new ItemPrice("jar", 0), new ItemPrice("sugar", 0), new ItemPrice("spoon", 0) };
		finder.panel = Add<HOContainer>("HOPanel", hud);
		// Four slots are the recipe plus the three ingredients above. Changing the ingredient
		// count means changing both this size and the loop bound.
		finder.panel.hoButtons = new HoButtonScript[4];
		for (int i = 0; i < 4; i++)
		{
			HoButtonScript slot = Add<HoButtonScript>("HOSlot" + i, finder.panel.transform);
			// The x position stays at 960 and y steps by 80, so slot 0 sits at 200 and slot 3 at
			// 440.
			slot.transform.localPosition = new Vector3(960, 200 + 80 * i, 0);
			slot.item = Add<UISprite>("Item", slot.transform);
			slot.rubyCnt = Label("Price", slot.transform);
			slot.bgBtn = Add<UISprite>("Back", slot.transform);
			slot.rubyIcon = Add<UISprite>("Coin", slot.transform);
			slot.okIcon = Add<UISprite>("Found", slot.transform);
			finder.panel.hoButtons[i] = slot;
		}
		// This is a static field, so every HiddenObjectProcessor shares these eight ground points.
		// All of them lie inside the first territory's 0 to 20 square.
		HiddenObjectProcessor.places = new Vector3[] { new Vector3(2, 0, 2), new Vector3(12, 0, 16), new Vector3(18, 0, 2), new Vector3(3, 0, 11),
			new Vector3(9, 0, 4), new Vector3(14, 0, 12), new Vector3(7, 0, 18), new Vector3(19, 0, 7) };
	}

	static flowerSetting Flower(string name, int period, string item)
	{
		flowerSetting flower = new flowerSetting();
		flower.name = name;
		flower.period = period;
		flower.itemName = item;
		return flower;
	}
}
