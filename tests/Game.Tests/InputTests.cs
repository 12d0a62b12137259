/*
 * Drives the farm through Host commands (tap, drag, press, click, key) and raw EngineHost mouse,
 * key and touch events, then checks selection, menus, windows, camera panning and move mode. Tap
 * lets one simulated second pass after each tap, and At turns a world point or a named object into
 * screen coordinates for a command. The tests cover taps on each kind of object, seed-menu drags,
 * holding to move, drag against click, factory jobs, a fading window, Escape and a friend's farm.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class InputTests : FarmTest
{
	Host host = new Host(TextWriter.Null);

	void Do(string command)
	{
		host.Execute(command);
	}

	/// <summary>
	/// A tap, then time for the camera to settle on what it selected.
	/// </summary>
	void Tap(string target)
	{
		host.Execute("tap " + target);
		Run(1);
	}

	static string At(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		// The invariant culture writes a dot as the decimal mark, so the coordinates read the same
		// under any locale.
		return p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	static string At(string name)
	{
		return At(GameObject.Find(name).transform.position);
	}

	[Fact]
	public void TapPulsesTheObjectAndOpensTheMenuOfItsKind()
	{
		Start();
		GameObject stone = GameObject.Find("Stone");
		Do("tap Stone");
		// During the tap pulse the collider is off and the scale is above 1; half a second later
		// both are back to normal.
		Assert.False(stone.GetComponent<Collider>().enabled);
		Assert.True(stone.transform.localScale.x > 1.01f);
		Assert.Same(stone, Control.currentTarget);
		Assert.Equal("pickaxe", GUID.SeedMenu.GetComponentInChildren<GardenBedItem>().name);
		Run(0.5f);
		Assert.True(stone.GetComponent<Collider>().enabled);
		Assert.Equal(1f, stone.transform.localScale.x, 3);

		// A tap while a menu or window is open only closes it.
		Tap("Storage");
		Assert.False(GUID.SeedMenu.gameObject.activeSelf);
		Assert.False(Store.instance.visible);
		Tap("Storage");
		Assert.True(Store.instance.visible);
		Tap("Storage");
		Assert.False(Store.instance.visible);
		Tap("Mine");
		Assert.Equal("Mine needs repairs.", GUID.instance.repairLabel.text);
		// A tap on empty ground first only closes the repair window, leaving Mine selected; a
		// second tap clears the selection.
		Tap(At(new Vector3(0, 0, 0)));
		Assert.False(GUID.instance.repairWindow.visible);
		Assert.Equal("Mine", Control.currentTarget.name);
		Tap(At(new Vector3(0, 0, 0)));
		Assert.Null(Control.currentTarget);
		Tap("MailBox");
		Assert.True(GUID.instance.presents.visible);
		Tap("MailBox");
		Tap("Board");
		Assert.True(Board.instance.visible);
		Tap("Board");
		Tap("NorthSection");
		Assert.Equal("This part of the farm opens at level 5.", GUID.instance.messageWindow.message.text);
		// The locked section's message is closed with CloseButton, and 1.5 s passes before the
		// territory tap.
		Do("click CloseButton");
		Run(1.5f);
		Tap("Territory1");
		Assert.Equal("Buy territory 1?", GUID.instance.terrainLabel.text);
		Tap("Territory1");
		Assert.False(GUID.instance.buyTerrWND.visible);
		Run(0.5f);
		Tap("AppleTree");
		Assert.True(TimerBar.instance.gameObject.activeSelf);
		// The tree's timer shows under a minute, and its price is 0.
		Assert.Matches("^00:[0-5][0-9]$", TimerBar.instance.timeLabel.text);
		Assert.Equal("0", TimerBar.instance.priceLabel.text);
	}

	[Fact]
	public void ItemOfTheSeedMenuHarvestsReadyFruitAndSowsAnEmptyBed()
	{
		Start();
		Run(62);
		Tap("AppleTree");
		Run(0.5f);
		EntityFruit apple = (EntityFruit)Control.currentTargetEntity;
		// Let go after the drag, the item leaves the menu: everything closes and the target is cleared.
		Do("drag basket " + At(apple.transform.position));
		Assert.InRange(PlayerItems.itemCount("apple"), 1, 2);
		Assert.Equal(122, Player.instance.experience);
		Assert.False(Control.instance.activeItem);
		Assert.False(GUID.SeedMenu.gameObject.activeSelf);
		Assert.Null(Control.currentTarget);

		Tap("Bed");
		Run(0.5f);
		// The empty bed's seed menu holds a single item.
		Assert.Single(GUID.SeedMenu.GetComponentsInChildren<GardenBedItem>());
		Do("drag corn " + At("Bed"));
		Assert.Equal("corn", PlayerEntities.getEnteties("Bed")[0].currentState.name);
	}

	[Fact]
	public void HoldingMovesAnObjectToFreeGroundAndCancelsOntoAnother()
	{
		Start();
		GameObject throne = GameObject.Find("Throne");
		string from = At(throne.transform.position);
		// The hold is timed from 0.1 s: the bar shows after 0.2 s held and move mode starts after 0.8 s.
		EngineHost.MouseDown(Camera.main.WorldToScreenPoint(throne.transform.position));
		Run(0.15f);
		// At 0.15 s the hold is past its 0.1 s start but short of the 0.2 s bar. At 0.45 s the
		// bar's progress is about (0.45 - 0.2) / 0.6 = 0.42, and at 0.85 s move mode has begun.
		Assert.False(DragRotateBar.instance.isEnabled);
		Run(0.3f);
		Assert.True(DragRotateBar.instance.isEnabled);
		Assert.InRange(DragRotateBar.instance.progress, 0.4f, 0.45f);
		Assert.False(ControlMoveTarget.enable);
		Run(0.4f);
		Assert.True(ControlMoveTarget.enable);
		Assert.Same(throne, Control.currentTarget);
		// One step after the release, move mode has ended.
		EngineHost.MouseUp(Camera.main.WorldToScreenPoint(throne.transform.position));
		EngineHost.Step(1f / 30f);
		Assert.False(ControlMoveTarget.enable);

		// Dragging the throne onto free ground at (13, 13) moves it; dragging it onto the occupied
		// spot at (12, 6) is cancelled, and it stays at (13, 13).
		Do("drag " + from + " " + At(new Vector3(13, 0, 13)) + " 1");
		Assert.Equal(13f, throne.transform.position.x, 1);
		Assert.Equal(13f, throne.transform.position.z, 1);
		Assert.True(Control.enableControl);

		Do("drag " + At(throne.transform.position) + " " + At(new Vector3(12, 0, 6)) + " 1");
		Assert.Equal(13f, throne.transform.position.x, 1);
		Assert.Equal(13f, throne.transform.position.z, 1);
	}

	[Fact]
	public void DragPansTheCameraAndOnlyShortPressesClick()
	{
		Start();
		// The first step of (20, 10) px stays within the click distance of 40, so only the other nine pan.
		Do("drag 300 300 500 400");
		// Nine steps of 20 px and 10 px pan the camera 180 and 90 px at 32 px a unit, so x goes
		// from 10 to 4.375 and z to about 7.19.
		Assert.Equal(10f - 180f / 32, Camera.main.transform.position.x, 3);
		Assert.Equal(10f - 90f / 32, Camera.main.transform.position.z, 3);
		Assert.Null(Control.currentTarget);

		// A press that moves less than maxClickDistance is still a tap; one that moves more is not.
		Vector3 stone = Camera.main.WorldToScreenPoint(GameObject.Find("Stone").transform.position);
		// A press that moves 60 px is past the click distance of 40 and selects nothing; one that
		// moves 12 px selects the stone.
		Do("drag " + stone.x + " " + stone.y + " " + stone.x + " " + (stone.y - 60));
		Assert.Null(Control.currentTarget);
		Run(1);
		stone = Camera.main.WorldToScreenPoint(GameObject.Find("Stone").transform.position);
		Do("drag " + stone.x + " " + stone.y + " " + stone.x + " " + (stone.y + 12));
		Assert.Equal("Stone", Control.currentTarget.name);
		Run(1);
		Tap(At(new Vector3(0, 0, 0)));
		Tap(At(new Vector3(0, 0, 0)));
		Assert.Null(Control.currentTarget);
		// With two touches down, a tap selects nothing.
		EngineHost.TouchCount = 2;
		Tap("Throne");
		EngineHost.TouchCount = 0;
		Assert.Null(Control.currentTarget);
	}

	[Fact]
	public void LettingGoOfAFactorysItemStartsItsJob()
	{
		Start();
		Tap("Mill");
		Assert.True(Control.instance.taskMenu.gameObject.activeSelf);
		Assert.Equal("Mill: mill", Control.instance.taskMenu.label.text);
		// The corn item of the task menu belongs to Mill, and pressing it starts the popcorn job
		// and updates the label.
		Assert.Same(GameObject.Find("Mill"), GameObject.Find("corn").GetComponent<GardenBedItem>().myItem);
		Do("press corn");
		Assert.False(Control.instance.activeItem);
		Assert.Equal("popcorn", Control.currentTargetEntity.currentState.name);
		Assert.Equal("Mill: popcorn", Control.instance.taskMenu.label.text);
	}

	[Fact]
	public void AWindowFadingOutOverAnOpenMenuLeavesTapsWorking()
	{
		Start();
		Run(3.5f);
		Tap("Tourist");
		// Giving the quest shows the hint; a tap on the stone closes it, and later taps still
		// select and open windows.
		Do("click QuestGive");
		Assert.True(GUID.Hint.visible);
		Tap("Stone");
		Assert.False(GUID.Hint.visible);
		Assert.True(Control.enableControl);
		Tap(At(new Vector3(0, 0, 0)));
		Tap("Storage");
		Assert.True(Store.instance.visible);
	}

	[Fact]
	public void EscapeClosesWindowsOrSavesAndQuits()
	{
		Start();
		// With Traning inactive, an Escape held over two frames only closes the store; with it
		// active, an Escape with the store open requests quit.
		Traning.Active = false;
		Tap("Storage");
		// A key held over two frames only closes the window.
		EngineHost.KeyDown(KeyCode.Escape);
		Run(2f / 30f);
		EngineHost.KeyUp(KeyCode.Escape);
		Assert.False(Store.instance.visible);
		Assert.False(EngineHost.QuitRequested);
		Traning.Active = true;
		Tap("Storage");
		Do("key Escape");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void OnAFriendsFarmOnlyChestsAndHelpIconsRespond()
	{
		Start();
		// On the player's own farm the tree's clickMe icon is hidden.
		Assert.False(GameObject.Find("AppleTree").GetComponent<EntityTree>().clickMe.gameObject.activeSelf);
		Do("click DragButton");
		Do("click Friend0");
		Run(2);
		Assert.False(Profile.MyFarm);
		GameObject chest = GameObject.Find("Chest");
		// The chest is destroyed, coins go from 250 to 270 and the chest window shows.
		Tap("Chest");
		Assert.True(chest == null);
		Assert.Equal(270, PlayerItems.itemCount("coin"));
		Assert.True(Chestprocessor.windowVisible());
		Tap(At(new Vector3(0, 0, 0)));
		Tap("Stone");
		Assert.False(GUID.SeedMenu.gameObject.activeSelf);
		EntityTree tree = GameObject.Find("AppleTree").GetComponent<EntityTree>();
		Assert.True(tree.clickMe.gameObject.activeSelf);
		// A tap 0.4 units off the tree's centre answers its help icon and hides it.
		Tap(At(tree.transform.position + new Vector3(0.4f, 0, 0.4f)));
		Assert.False(tree.clickMe.gameObject.activeSelf);
	}
}
