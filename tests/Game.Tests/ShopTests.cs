/*
 * Tests the town shop and the delivery car. Picking a good in the shop window starts a timed sale,
 * and a ready shop sends the car, which pays on its way back. Order, worker and timer data must
 * survive serialization and restarts. Tap taps an object and runs one second, Order places the
 * first listed good at the Shop, and CameraAt drops the camera height so positions compare on the
 * ground plane.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ShopTests : FarmTest
{
	Host host = new Host(TextWriter.Null);

	void Tap(string target)
	{
		host.Execute("tap " + target);
		Run(1);
	}

	EntityShop Order()
	{
		Tap("Shop");
		host.Execute("click Good0");
		return (EntityShop)Entity("Shop");
	}

	static Vector3 CameraAt()
	{
		Vector3 p = Camera.main.transform.position;
		return new Vector3(p.x, 0, p.z);
	}

	[Fact]
	public void PickInTheTownShopTakesTheGoodsAndGrowsOnTheTimer()
	{
		Start();
		Tap("Shop");
		Assert.True(TownShop.instance.visible);
		// The window lists one good, 10 corn; picking it takes all 10 and puts the shop in sell
		// with a 60 s timer.
		Assert.Equal("corn 10", GameObject.Find("Good0").GetComponentInChildren<UILabel>().text);
		Assert.Null(GameObject.Find("Good1"));
		host.Execute("click Good0");
		EntityShop shop = (EntityShop)Entity("Shop");
		Assert.False(TownShop.instance.visible);
		Assert.Equal(0, PlayerItems.itemCount("corn"));
		Assert.Equal("corn", shop.CurrentQuest.requiredItems[0].itemName);
		Assert.Equal(10, shop.lastSet[0].count);
		Assert.Equal("sell", shop.currentState.name);
		Assert.Equal(Clocks.time + 60, shop.currentTimer);
		Run(30);
		// Halfway through the 60 s timer, percent is about 50.
		Assert.InRange(shop.percent, 48f, 52f);

		Tap("Shop");
		// A tap on a selling shop opens the timer bar.
		Assert.True(Control.instance.timerBar.gameObject.activeSelf);
		Control.instance.closeAllInterfaces();
		// With this shop's goods on their way, a tap follows the car instead.
		EntityCar car = GUID.instance.Car;
		car.setQuest(shop.CurrentQuest, carDestEnum.SHOP_PRODUCT);
		Assert.Same(shop, car.myWay);
		Run(2);
		Vector3 at = car.transform.position;
		Tap("Shop");
		Assert.False(Control.instance.timerBar.gameObject.activeSelf);
		// The camera moves to within 1 of the car instead.
		Assert.True(Vector3.Distance(at, CameraAt()) < 1);
	}

	[Fact]
	public void ReadyShopHandsTheOrderToTheCarWhichPaysOnItsWayBack()
	{
		Start();
		EntityShop shop = Order();
		Run(61);
		// After the 60 s sale the shop is ready and shows the table-ready mark.
		Assert.Equal(PlaintState.READY, shop.ActionState());
		Assert.True(shop.coinMark.gameObject.activeSelf);
		Assert.Equal("tableReady", shop.coinMark.symbolName);

		EntityCar car = GUID.instance.Car;
		Vector3 home = car.transform.position;
		// The tap sends the car for the money: the car goes, the shop sleeps and the camera moves
		// to the car's home.
		Tap("Shop");
		Assert.Equal(carsState.go, car.carState);
		Assert.Equal(carDestEnum.SHOP_MONEY, car.dest);
		Assert.Same(shop, car.myWay);
		Assert.Equal("sleep", shop.currentState.name);
		Assert.True(Vector3.Distance(home, CameraAt()) < 1);
		Assert.Equal("tableSleep", shop.coinMark.symbolName);
		Run(5);
		Assert.InRange(car.transform.position.x, 8f, 11f);

		// A busy car leaves the order with the shop, closes the window and shows where it is.
		GUID.instance.showTownShop(shop);
		shop.harvest();
		Assert.False(TownShop.instance.visible);
		Assert.Equal("sleep", shop.currentState.name);

		Run(6);
		// The car pays only when it gets back: coins are 250 while it returns and 300 once it
		// waits at home again.
		Assert.Equal(carsState.back, car.carState);
		Assert.Equal(250, PlayerItems.itemCount("coin"));
		Run(10);
		Assert.Equal(carsState.wait, car.carState);
		Assert.Equal(300, PlayerItems.itemCount("coin"));
		Assert.Equal(home, car.transform.position);
	}

	[Fact]
	public void BrokenShopOpensTheRepairWindow()
	{
		Start();
		Entity("Shop").ChangeState("broken");
		Tap("Shop");
		Assert.True(GUID.instance.repairWindow.visible);
		Assert.Equal("Shop needs repairs.", GUID.instance.repairLabel.text);
	}

	[Fact]
	public void SavedWorkersCountForTheirFriendsAndUnknownOnesAreCleared()
	{
		// Saved workers are friend1 twice and an unknown id. friend1's work count becomes 2, and
		// the unknown slot is blanked and saved blank.
		File.WriteAllText(Path.Combine(folder, "player1", "user_sections.txt"), "[{\"asset\":\"Shop\",\"ID\":9,\"shopWorkers\":\"{\\\"Worker0\\\":\\\"friend1\\\",\\\"Worker1\\\":\\\"stranger\\\",\\\"Worker2\\\":\\\"friend1\\\"}\"}]");
		Start();
		EntityShop shop = (EntityShop)Entity("Shop");
		Assert.Equal(2, Friends.instance.friends["friend1"].works);
		Assert.Equal(new[] { "friend1", "", "friend1" }, shop.workerIDs);
		Assert.Contains("\"Worker1\":\"\"", shop.Serialize()["shopWorkers"].str);
	}

	[Fact]
	public void OrderAndCarTripSurviveASaveAndRestart()
	{
		Start();
		EntityShop shop = Order();
		Run(61);
		Tap("Shop");
		PlayerItems.AddItem("wheat", 4, null, false, false);
		Tap("Shop");
		host.Execute("click Good0");
		// A second order of 4 wheat is placed while the car is out, and both timers are kept to
		// compare after the restart.
		long shopTimer = shop.currentTimer, carTimer = GUID.instance.Car.currentTimer;
		host.Execute("key Escape");
		Assert.Contains("\"state\":\"go\"", Saved("player1", "car"));
		scene.Dispose();

		Start();
		shop = (EntityShop)Entity("Shop");
		EntityCar car = GUID.instance.Car;
		Assert.Equal("sell", shop.currentState.name);
		Assert.Equal(shopTimer, shop.currentTimer);
		Assert.Equal("wheat", shop.CurrentQuest.requiredItems[0].itemName);
		Assert.Equal(4, shop.lastSet[0].count);
		Assert.Equal(carsState.go, car.carState);
		Assert.Equal(carTimer, car.currentTimer);
		Assert.Same(shop, car.myWay);
		// Runs past the car's timer plus 11 s so the car finishes its trip and pays.
		Run(carTimer - Clocks.time + 11);
		Assert.Equal(carsState.wait, car.carState);
		Assert.Equal(300, PlayerItems.itemCount("coin"));
	}

	[Fact]
	public void ZeroTimerSavesAsMinusFiveAndATimerOverADayAwayRestarts()
	{
		Start();
		EntityShop shop = (EntityShop)Entity("Shop");
		// A zero timer serializes as the string -5 and loads back as -5.
		shop.currentTimer = 0;
		JSONObject saved = shop.Serialize();
		Assert.Equal("-5", saved["timer"].str);
		shop.LoadParameters(saved);
		Assert.Equal(-5, shop.currentTimer);
		// Only a timer of -1 lets a successful action move the state on.
		shop.UpdateState(true, true, AnimationSituation.NONE);
		Assert.Equal("sleep", shop.currentState.name);

		shop.ChangeState("sell");
		// A sell timer two days ahead is more than a day away, so within a second it restarts at
		// about 60 s.
		shop.currentTimer = Clocks.time + 2 * 24 * 60 * 60;
		Run(1);
		Assert.InRange(shop.currentTimer - Clocks.time, 58, 60);
	}
}
