/*
 * Checks entity behaviour in the example farm scene: apple growth on its tree, harvest prices and
 * drops, a tree's drop budget, garbage clearing, storage upgrades, the throne, the house and
 * mailbox, reload, old-save conversion and entities added in move mode. Each test calls Start to
 * load the scene from the copied profiles. It then advances simulated time with Run and asserts on
 * entity states, player items and the windows shown. Several tests change a state's fields before
 * time runs, so the case under test happens on its own.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EntityTests : FarmTest
{
	[Fact]
	public void TreeFillsItsPlacesAndFruitGrowsThroughItsPercentViews()
	{
		Start();
		Run(0.5f);
		EntityTree tree = All<EntityTree>().Single(t => t.name == "AppleTree");
		EntityFruit[] fruit = All<EntityFruit>();
		Assert.Equal(3, fruit.Length);
		Assert.All(tree.GetComponentsInChildren<positioner>(), p => Assert.True(p.busy));
		Assert.All(fruit, f => Assert.Same(tree, f.myBuildingObject));
		// The places in the upper half of the list hold mirrored fruit.
		Assert.Equal(1, fruit.Count(f => f.revert));
		Assert.Equal("apple_small", fruit[0].player.symbolName);
		Assert.Equal(PlaintState.GROW, fruit[0].ActionState());
		// A stage that drops nothing moves on by itself to the next growing stage, whose view shows at once.
		EntityStateType next = fruit[1].GetStateByName("picked");
		// Making "picked" a SOW stage with a 60-second timer turns it into the next growing stage
		// for fruit[1], and emptying the current drops lets the fruit move there at ripeness
		// without a harvest.
		next.plaintState = PlaintState.SOW;
		next.timer = 60;
		fruit[1].currentState.dropItems = new EntityDropItem[0];

		// The asserted range implies a growth time of roughly 52 to 62 seconds: 31 s gives 50 to
		// 60 percent, and 61 s in all brings the fruit to READY.
		Run(31);
		Assert.InRange(fruit[0].percent, 50f, 60f);
		Assert.Equal("apple_mid", fruit[0].player.symbolName);
		Run(30);
		Assert.Equal(PlaintState.READY, fruit[0].ActionState());
		Assert.Equal("apple_ripe", fruit[0].player.symbolName);
		Assert.Equal("picked", fruit[1].currentState.name);
		Assert.Equal("apple_picked", fruit[1].player.symbolName);

		// With every place busy, a fruit whose search starts at the first place finds none, and the call returns.
		EntityFruit extra = ((GameObject)Object.Instantiate(Entities.GetEntityPrefab("Apple"))).GetComponent<EntityFruit>();
		// The seed fixes where the search begins; tree.added runs on a task with a 5000 ms wait,
		// so a search that never ends fails the assertion instead of hanging the run.
		Random.seed = 1;
		Assert.True(System.Threading.Tasks.Task.Run(() => tree.added(extra)).Wait(5000));
		Assert.DoesNotContain(tree.GetComponentsInChildren<positioner>(), p => p.myObject == extra.gameObject);
	}

	[Fact]
	public void FruitHarvestPaysTheNextStageRollsDropsAndRespectsStorage()
	{
		Start();
		Run(62);
		EntityFruit fruit = All<EntityFruit>()[0];
		// The harvest must pay the next stage's price of 5 coins, and the drops are fixed: exactly
		// 2 apples, and eggs at chance 0, so none.
		fruit.GetStateByName("picked").requiredItems = new[] { new ItemPrice("coin", 5) };
		fruit.currentState.dropItems = new[] { new EntityDropItem("apple") { minCount = 2, maxCount = 2 }, new EntityDropItem("egg") { chance = 0, minCount = 1, maxCount = 3 } };

		// A capacity one above the current total leaves no room for 2 apples, so the harvest is
		// refused, the storage upgrade window shows and the coins stay at 250.
		EntityStorage.instance.capacity = PlayerItems.TotalCount + 1;
		Assert.False(fruit.IsReadyForDrop());
		Assert.True(StoreInc.instance.visible);
		Assert.Equal(250, PlayerItems.itemCount("coin"));

		// At 95 there is room, and IsReadyForDrop itself takes the 5 coins (250 to 245) before
		// harvest is called.
		EntityStorage.instance.capacity = 95;
		Assert.True(fruit.IsReadyForDrop());
		Assert.Equal(245, PlayerItems.itemCount("coin"));
		fruit.harvest();
		Run(0.1f);
		Assert.Equal(2, PlayerItems.itemCount("apple"));
		Assert.Equal(0, PlayerItems.itemCount("egg"));
		// The comparison uses Unity's overloaded equality, which is true once the object is
		// destroyed; the destroyed fruit counts toward the tree's droppedCount, and the tree is
		// back to 3 fruit.
		Assert.True(fruit == null);
		Assert.Equal(1, All<EntityTree>().Single(t => t.name == "AppleTree").currentState.droppedCount);
		Assert.Equal(3, All<EntityFruit>().Length);
		Assert.NotNull(GameObject.Find("apple 2"));
	}

	[Fact]
	public void TreeDiesWhenItsBudgetIsUsedUp()
	{
		Start();
		EntityTree tree = All<EntityTree>().Single(t => t.name == "AppleTree");
		// A budget of 3 equals the number of fruit on the tree, so harvesting all three ripe ones
		// uses it up.
		tree.currentState.countCanDrop = 3;
		Run(62);
		foreach (EntityFruit fruit in All<EntityFruit>())
		{
			Assert.True(fruit.IsReadyForDrop());
			fruit.harvest();
		}
		Run(0.1f);
		Assert.Empty(All<EntityFruit>());
		// The spent tree turns dead: its type becomes DEADPLANT, its leaves are hidden and it
		// reports READY.
		Assert.Equal("dead", tree.currentState.name);
		Assert.Equal(EntityTypes.DEADPLANT, tree.WhoAmI);
		Assert.False(tree.leafs.activeSelf);
		Assert.Equal(PlaintState.READY, tree.ActionState());
	}

	[Fact]
	public void ClearingGarbageTakesTheToolDropsAndDeletesIt()
	{
		Start();
		EntityGarbage snag = All<EntityGarbage>().First(g => g.name == "Snag");
		Assert.Equal(EntityTypes.TREE, snag.WhoAmI);
		// With no axe the harvest fails and the hint shows the missing tool with a count of /0;
		// half a second later that count is shown in color (1, 0.2, 0).
		snag.harvest();
		Assert.True(GUID.Hint.visible);
		Assert.Equal("axe", GUID.instance.hintItems[0].sprite.spriteName);
		Assert.Equal("/0", GUID.instance.hintItems[0].count.text);
		Run(0.5f);
		Assert.Equal(new Color(1, .2f, 0, 1), GUID.instance.hintItems[0].count.color);

		PlayerItems.AddItem("axe", 1, null, false, false);
		// Seed 7 fixes the roll, but the range of 6 to 7 wood accepts either result.
		Random.seed = 7;
		snag.harvest();
		Assert.Equal(0, PlayerItems.itemCount("axe"));
		Assert.InRange(PlayerItems.itemCount("wood"), 6, 7);
		Assert.Equal(125, Player.instance.experience);
		Assert.Equal("snag_cleared", snag.currentState.name);
		Run(0.6f);
		Assert.NotNull(GameObject.Find("effect_destroy"));
		Run(1f);
		Assert.True(snag == null);
		// ID 5 joins deletedIDS, and the save opens with a "del" record listing the deleted IDs,
		// each followed by a comma: "3,5,".
		Assert.Contains(5, Entities.deletedIDS);
		Assert.StartsWith("[{\"asset\":\"del\",\"ids\":\"3,5,\"}", PlayerEntities.Serialize());
		Run(3f);
		Assert.Null(GameObject.Find("effect_destroy"));
	}

	[Fact]
	public void StorageRefusesWhatDoesNotFitAndUpgradesThroughItsWindows()
	{
		Start();
		EntityStorage storage = EntityStorage.instance;
		// Given an empty name, canAccommodate compares a count with the free space: the total may
		// reach 95 items but not 96.
		Assert.True(storage.canAccommodate("", 95 - PlayerItems.TotalCount));
		Assert.False(storage.canAccommodate("", 96 - PlayerItems.TotalCount));
		Assert.True(storage.canAccommodate(new[] { new EntityDropItem("coin") { maxCount = 500 }, new EntityDropItem("wood") { maxCount = 81 } }));

		Host host = new Host(System.IO.TextWriter.Null);
		host.Execute("tap Storage");
		Run(1);
		// Opening the upgrade from the store closes the store; the upgrade window shows the next
		// capacity of 120 and the materials needed: 4, 4 and 3.
		host.Execute("click StoreOpenUpgrade");
		Assert.False(Store.instance.visible);
		Assert.Equal("120", StoreInc.instance.nextCapacityLabel.text);
		Assert.Equal(new[] { "4", "4", "3" }, StoreInc.instance.materials.Select(m => m.reqCount.text));
		// The first attempt lacks stone and metal, so the capacity stays 95, the 4 wood are kept
		// and the hint lists metal third.
		host.Execute("click StoreUpgrade");
		Assert.Equal(95, storage.capacity);
		Assert.Equal(4, PlayerItems.itemCount("wood"));
		Assert.True(GUID.Hint.visible);
		Assert.Equal("metal", GUID.instance.hintItems[2].sprite.spriteName);

		// Once 4 stone and 3 metal are added, the upgrade goes through and uses up every material,
		// and level 2 then needs 6, 6 and 5.
		PlayerItems.AddItem("stone", 4, null, false, false);
		PlayerItems.AddItem("metal", 3, null, false, false);
		host.Execute("click StoreUpgrade");
		Assert.Equal(120, storage.capacity);
		Assert.Equal(2, storage.CurrentLevel);
		Assert.Equal(0, PlayerItems.itemCount("wood") + PlayerItems.itemCount("stone") + PlayerItems.itemCount("metal"));
		Assert.Equal(new[] { 6, 6, 5 }, storage.needMaterials.Select(m => m.count));
		Run(1);
		Assert.False(StoreInc.instance.visible);
	}

	[Fact]
	public void ThroneHarvestCostsCoinsAndDrops()
	{
		Start();
		EntityThrone throne = All<EntityThrone>()[0];
		// The throne's harvest takes 50 coins (250 to 200) and leaves it in its throne state, so
		// it can be harvested again.
		Assert.True(throne.IsReadyForDrop());
		throne.harvest();
		Assert.Equal(200, PlayerItems.itemCount("coin"));
		Assert.Equal(8, PlayerItems.itemCount("ruby"));
		Assert.Equal("throne", throne.currentState.name);
		// With no coins left, the second harvest shows the hint and gives no rubies.
		PlayerItems.RemoveItem("coin", 200, null, "test");
		throne.harvest();
		Assert.True(GUID.Hint.visible);
		Assert.Equal(8, PlayerItems.itemCount("ruby"));
	}

	[Fact]
	public void HouseAttachesAndMailboxShowsWaitingGifts()
	{
		// A waiting gift in the profile puts the mailbox in its gift state at start.
		System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "player1", "user_gift.txt"), "[\"egg\"]");
		Start();
		Assert.Same(PlayerEntities.instance.transform, All<EntityHouse>()[0].transform.parent);
		EntityMailBox mailbox = Object.FindObjectsOfType<EntityMailBox>()[0];
		Assert.Equal("gift", mailbox.currentState.name);
		Assert.Equal("mailbox_gift", mailbox.player.symbolName);
		// Clearing the gift data and checking again returns the mailbox to its plain state.
		Gifts.serializedData = "[]";
		Gifts.instance.checkBoxState();
		Assert.Equal("mailbox", mailbox.currentState.name);
	}

	[Fact]
	public void ReloadingKeepsOneEntityPerId()
	{
		Start();
		Run(62);
		All<EntityFruit>()[0].IsReadyForDrop();
		All<EntityFruit>()[0].harvest();
		Host host = new Host(System.IO.TextWriter.Null);
		// After a friend visit and the return home, each ID appears once, 3 stays absent, and the
		// fruit count and droppedCount survive the reload.
		host.Execute("click DragButton");
		host.Execute("click Friend0");
		Run(2);
		host.Execute("home");
		Run(2);
		int[] ids = All<EntityBase>().Select(e => e.ID).Where(id => id != 0 && id < 1003).ToArray();
		Assert.Equal(new[] { 2, 4, 5, 6, 7, 8, 10, 11, 1001 }, ids.OrderBy(id => id));
		Assert.Equal(3, All<EntityFruit>().Length);
		Assert.Equal(1, All<EntityTree>().Single(t => t.name == "AppleTree").currentState.droppedCount);
	}

	[Fact]
	public void OldSaveIsConvertedAgainstTheDefaultLayout()
	{
		// The old format has string IDs, positionX and positionZ, a parent_id and a past timer of
		// -5.
		System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "player1", "user_entities.txt"),
			"[{\"asset\":\"Stone\",\"positionX\":12.1,\"positionZ\":6.1},{\"asset\":\"AppleTree\",\"ID\":\"t1\",\"positionX\":7,\"positionZ\":15}," +
			"{\"asset\":\"Apple\",\"ID\":\"a\",\"parent_id\":\"t1\",\"s\":\"fruit\",\"t\":\"-5\"},{\"asset\":\"Throne\",\"ID\":\"x\",\"territoryNumber\":0,\"positionX\":3,\"positionZ\":3}]");
		Start();
		// The converted tree takes ID 4 and keeps its old position. The apple with the past timer
		// hangs on the tree and is READY. The stone at (12.1, 6.1) becomes the single garbage at
		// (12, 6).
		Assert.Equal(new[] { 3, 5 }, Entities.deletedIDS.OrderBy(id => id));
		EntityTree tree = All<EntityTree>().Single(t => t.name == "AppleTree");
		Assert.Equal(4, tree.ID);
		Assert.Equal(new Vector3(7, 0, 15), tree.transform.position);
		EntityFruit apple = All<EntityFruit>().First(f => f.ID >= 1002);
		Assert.Same(tree, apple.myBuildingObject);
		Assert.Equal(PlaintState.READY, apple.ActionState());
		Assert.Equal(new Vector3(3, 0, 3), All<EntityThrone>().Single().transform.position);
		Assert.Single(All<EntityGarbage>());
		Assert.Equal(new Vector3(12, 0, 6), All<EntityGarbage>()[0].transform.position);
	}

	[Fact]
	public void AddedEntityIsSelectedInMoveMode()
	{
		Start();
		// AddEntity places a Throne under PlayerEntities, selects it and enters move mode, which
		// turns control off; cancelling destroys it within a frame and turns control back on.
		GameObject added = PlayerEntities.AddEntity(null, "Throne");
		Assert.Same(PlayerEntities.instance.transform, added.transform.parent);
		Assert.Same(added, Control.currentTarget);
		Assert.True(ControlMoveTarget.enable);
		Assert.False(Control.enableControl);
		ControlMoveTarget.OnCancelButton();
		Run(0.1f);
		Assert.True(added == null);
		Assert.True(Control.enableControl);
	}
}
