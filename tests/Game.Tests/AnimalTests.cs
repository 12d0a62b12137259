using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AnimalTests : FarmTest
{
	Host host = new Host(TextWriter.Null);
	Vector3 pointer;

	void Do(string command)
	{
		host.Execute(command);
	}

	/// <summary>
	/// Adds the records to the saved entities, each in place of a saved one with its ID.
	/// </summary>
	void AddToProfile(params string[] records)
	{
		string path = Path.Combine(folder, "player1", "user_entities.txt");
		JSONObject saved = new JSONObject(File.ReadAllText(path));
		foreach (string record in records)
		{
			JSONObject added = new JSONObject(record);
			saved.list.RemoveAll(e => e.HasField("ID") && e.GetField("ID").n == added.GetField("ID").n);
			saved.Add(added);
		}
		File.WriteAllText(path, saved.print());
	}

	static EntityAnimalDock Dock(string name)
	{
		return All<EntityAnimalDock>().Single(d => d.name == name);
	}

	static Vector3 ScreenOf(Component c)
	{
		return Camera.main.WorldToScreenPoint(c.transform.position);
	}

	void Press(Component c)
	{
		pointer = ScreenOf(c);
		EngineHost.MouseDown(pointer);
		Run(1f / 30f);
	}

	/// <summary>
	/// Halves the gap to the object every frame: a dragged animal pans the camera along as far as the pointer moves.
	/// </summary>
	void MoveTo(Component c)
	{
		for (int i = 0; i < 15; i++)
		{
			pointer = pointer + (ScreenOf(c) - pointer) * 0.5f;
			EngineHost.MouseMove(pointer);
			Run(1f / 30f);
		}
	}

	void Release()
	{
		EngineHost.MouseUp(pointer);
		Run(1f / 30f);
	}

	void Drag(Component from, Component to)
	{
		Press(from);
		MoveTo(to);
		Release();
	}

	/// <summary>
	/// Sends the bee onto a growing fruit, and once it is home opens the resting hive's menu.
	/// </summary>
	void OpenRestingHive(EntityAnimalDock hive)
	{
		Drag(hive, All<EntityFruit>().First(f => f.ActionState() == PlaintState.GROW));
		Run(3);
		scene.control.closeAllInterfaces();
		Do("tap Hive");
		Run(1);
	}

	[Fact]
	public void AnimalsSpeedUpFruitReviveATreeAndClearASnagThenGoHome()
	{
		AddToProfile("{\"asset\":\"AppleTree\",\"ID\":1005,\"X\":4,\"Z\":12,\"s\":\"dead\"}");
		Start();
		Run(1);
		EntityAnimalDock hive = Dock("Hive"), lodge = Dock("Lodge");
		EntityWildAnimal bee = hive.animals[0], beaver = lodge.animals[0];
		SpriteRenderer sprite = bee.GetComponentInChildren<SpriteRenderer>();
		EntityFruit fruit = All<EntityFruit>().OrderBy(f => f.transform.position.x).Last();
		Press(hive);
		MoveTo(fruit);
		Assert.Equal("DRAG", bee.currentState.name);
		Assert.Equal(100, sprite.sortingOrder);
		Release();
		Assert.InRange(fruit.currentTimer - Clocks.time, 4L, 5L);
		Assert.Equal("rest", hive.currentState.name);
		Run(3);
		Assert.True(Vector3.Distance(hive.getBase(), bee.transform.position) < 0.01f);
		Assert.Equal("rest", bee.currentState.name);
		Assert.Equal(0, sprite.sortingOrder);

		EntityTree dead = All<EntityTree>().Single(t => t.ID == 1005);
		Drag(Dock("Stable"), dead);
		Assert.Equal("tree", dead.currentState.name);
		Assert.Equal(EntityTypes.FRUIT_TREE, dead.WhoAmI);

		// The beaver stays on the snag, which is cleared once it has left with a firework.
		EntityBase snag = Entity("Snag");
		int wood = PlayerItems.itemCount("wood");
		Drag(lodge, snag);
		Run(2);
		Assert.Same(snag.transform, beaver.transform.parent);
		Assert.Equal(wood, PlayerItems.itemCount("wood"));
		Run(2);
		Assert.Same(lodge.transform, beaver.transform.parent);
		Assert.NotNull(GameObject.Find("effect_firework"));
		Assert.True(PlayerItems.itemCount("wood") > wood);
		Run(4);
		Assert.True(snag == null);
		Assert.Equal("rest", beaver.currentState.name);
	}

	[Fact]
	public void AnimalTimersRunShowTheBubbleOnlyByAnIdleDockAndAreSavedWithTheDock()
	{
		AddToProfile("{\"asset\":\"Hive\",\"ID\":10,\"X\":9,\"Z\":15,\"s\":\"rest\"}", "{\"asset\":\"Stable\",\"ID\":1003,\"X\":6,\"Z\":10,\"s\":\"rest\"}");
		Start();
		EntityWildAnimal bee = Dock("Hive").animals[0], unicorn = Dock("Stable").animals[0];
		Assert.InRange(bee.currentTimer - Clocks.time, 7190L, 7200L);
		bool beeBubble = false, unicornBubble = false;
		for (int i = 0; i < 60; i++)
		{
			Run(0.25f);
			beeBubble |= bee.GetComponent<Bage>().needIcon.gameObject.activeSelf;
			unicornBubble |= unicorn.GetComponent<Bage>().needIcon.gameObject.activeSelf;
		}
		Assert.False(beeBubble);
		Assert.True(unicornBubble);
		Assert.InRange(unicorn.percent, 0.5f, 1f);
		Assert.Equal(bee.currentTimer, Dock("Hive").currentTimer);

		// The docks are saved with the time left, which their animals take again.
		long beeEnd = bee.currentTimer;
		Do("click DragButton");
		Do("click Friend0");
		Run(2);
		Do("home");
		Run(2);
		JSONObject saved = new JSONObject(Saved("player1", "entities")).list.Single(e => e.GetField("asset").str == "Hive");
		Assert.Equal(beeEnd.ToString(), saved.GetField("t").str);
		EntityAnimalDock hive = Dock("Hive"), stable = Dock("Stable");
		bee = hive.animals[0];
		unicorn = stable.animals[0];
		Assert.Equal("rest", bee.currentState.name);
		Assert.Equal(beeEnd, bee.currentTimer);

		// At its end a rest goes back to work, and the dock follows; a rest that drops something waits.
		unicorn.currentTimer = Clocks.time;
		bee.currentState.dropItems = new[] { new EntityDropItem("honey") };
		bee.currentTimer = Clocks.time;
		Run(2);
		Assert.Equal("work", unicorn.currentState.name);
		Assert.Equal(PlaintState.GROW, stable.ActionState());
		Assert.Equal("rest", bee.currentState.name);
		Assert.Equal(-1L, bee.currentTimer);
		Assert.Equal(PlaintState.READY, hive.ActionState());
	}

	[Fact]
	public void AnimalSpeedUpTakesRubiesEndsTheRestAndOpensTheBankWhenShort()
	{
		Start();
		Run(1);
		TimerBar bar = scene.control.timerBar;
		EntityAnimalDock hive = Dock("Hive");
		OpenRestingHive(hive);
		Assert.Equal("4", bar.priceLabel.text);
		Assert.Equal("Hive: the animals are resting.", scene.control.animalHint.label.text);
		Do("press SpeedUp");
		Run(2);
		Assert.Equal(3, PlayerItems.itemCount("ruby"));
		Assert.Equal(PlaintState.GROW, hive.ActionState());
		Assert.False(scene.control.animalHint.visible);

		OpenRestingHive(hive);
		Do("press SpeedUp");
		Run(0.5f);
		Assert.Equal("/3", GUID.instance.hintItems[0].count.text);
		Assert.Equal("4", GUID.instance.hintItems[0].reqCount.text);
		Run(1);
		Assert.False(GUID.Hint.visible);
		Assert.True(GUID.instance.Bank.visible);
		Assert.Equal("Speed-up", BankWindow.from);
		Assert.Equal(3, PlayerItems.itemCount("ruby"));
		Assert.Equal("rest", hive.animals[0].currentState.name);

	}

	[Fact]
	public void PriceIsARubyPerStartedHalfHourLeftAndNothingUnderTheFreeTime()
	{
		Start();
		EntityAnimalDock hive = Dock("Hive");
		foreach (EntityBase entity in new EntityBase[] { All<EntityFruit>()[0], hive.animals[0] })
		{
			Assert.Equal(new[] { 0, 0, 1, 1, 2, 3 }, new long[] { -1, 59, 60, 1799, 1801, 4000 }.Select(left =>
			{
				entity.currentTimer = left < 0 ? -1 : Clocks.time + left;
				return entity.boostPrice();
			}));
		}
		Assert.Equal(3, hive.boostPrice());
	}

	[Fact]
	public void OnlyAGrowingDockGivesAnAnimalAndOnlyTargetsOfItsKindThatAcceptItsActionAreHighlighted()
	{
		Start();
		Run(1);
		EntityAnimalDock hive = Dock("Hive"), stable = Dock("Stable");
		EntityWildAnimal bee = hive.animals[0], unicorn = stable.animals[0];
		EntityBase house = Entity("House");
		EntityFruit[] fruit = All<EntityFruit>().OrderBy(f => f.transform.position.x).ToArray();
		fruit[2].currentTimer = Clocks.time - 1;
		Run(1);
		long[] timers = fruit.Select(f => f.currentTimer).ToArray();

		// Over the house and over a ripe fruit nothing is highlighted; the bee, with no drag delay, is at the pointer.
		Press(hive);
		MoveTo(house);
		Assert.True(Mathf.Abs(bee.transform.position.x - 8) + Mathf.Abs(bee.transform.position.z - 8) < 0.1f);
		MoveTo(fruit[2]);
		Release();
		Assert.Equal(PlaintState.GROW, hive.ActionState());
		Assert.Equal(timers, fruit.Select(f => f.currentTimer));

		// Past the ripe fruit onto a growing one: the growing one is sped up.
		Run(3);
		Drag(hive, fruit[1]);
		Assert.Equal(Clocks.time + 5, fruit[1].currentTimer);
		Assert.Equal(timers[0], fruit[0].currentTimer);

		// A resting dock gives no animal: the press pans the camera.
		Run(3);
		Vector3 camera = Camera.main.transform.position;
		Press(hive);
		MoveTo(house);
		Assert.False(bee.dragging);
		Assert.NotEqual(camera, Camera.main.transform.position);
		Release();

		// The unicorn has a drag delay: it follows at 3 units a second.
		Press(stable);
		MoveTo(house);
		Assert.True(unicorn.dragging);
		Assert.InRange(Vector3.Distance(stable.transform.position, unicorn.transform.position), 1.2f, 1.8f);
		Release();
	}
}
