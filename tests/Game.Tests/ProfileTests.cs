/*
 * Tests profile loading and saving: the seeded farm behind the preloader, old and zipped save
 * formats, saving on quit and on pause, visiting a friend's farm and coming home. The last test
 * covers the offer to load a profile stored under the device identifier. Tests edit the per-player
 * text files in the test folder before Start, and Saved is used to check what the game wrote back.
 */
using System.Linq;
using System.IO;
using Object = UnityEngine.Object;
using System.IO.Compression;
using UnityEngine;
using Xunit;

public class ProfileTests : FarmTest
{
	[Fact]
	public void StartLoadsTheSeededFarmBehindThePreloader()
	{
		Start();
		Assert.True(Profile.Loaded);
		Assert.True(Profile.MyFarm);
		Assert.Equal(2, Player.instance.level);
		Assert.Equal(120, Player.instance.experience);
		Assert.Equal(250, PlayerItems.itemCount("coin"));
		Assert.Equal("250", GUID.instance.coinLabel.text);
		Assert.Equal(14, PlayerItems.TotalCount);
		Assert.Equal(95, EntityStorage.instance.capacity);
		Assert.Equal("throne", Entity("Throne").currentState.name);
		Assert.Equal(new Vector3(10, 0, 12), Entity("Throne").transform.position);
		Assert.NotNull(Entity("Stone"));
		Assert.Equal(2, Entity("Stone").ID);
		// Stone keeps ID 2 while ID 3 is in the deleted list, so deleted IDs load together with
		// the farm.
		Assert.Contains(3, Entities.deletedIDS);
		Assert.False(preloader.instance.gameObject.activeSelf);
		Assert.True(GameObject.Find("HUD").activeSelf);
		Assert.True(Control.enableControl);
	}

	[Fact]
	public void PreloaderCoversTheScreenAndHoldsInputUntilTheFarmIsLoaded()
	{
		NewRun();
		scene = new FarmScene();
		scene.Build(folder, "player1");
		// A single 1/30 s step without waiting shows the state during the load: preloader up,
		// input off and no HUD yet.
		EngineHost.Step(1f / 30f);
		Assert.True(preloader.instance.gameObject.activeSelf);
		Assert.False(Control.enableControl);
		Assert.Null(GameObject.Find("HUD"));
		// A 1x1 splash scaled to cover 1024x768 takes the larger ratio.
		Assert.Equal(1024f, preloader.instance.texture.transform.localScale.x);
		scene.WaitLoaded();
		Assert.False(preloader.instance.gameObject.activeSelf);
		Assert.True(Control.enableControl);
	}

	[Fact]
	public void OldSaveRecordWithoutAnIdTakesTheIdOfItsDefault()
	{
		// The record has only an asset and a position; the Mill takes ID 7 from its default and is
		// placed at x 3, z 3.
		File.WriteAllText(Path.Combine(folder, "player1", "user_entities.txt"), "[{\"asset\":\"Mill\",\"X\":3,\"Z\":3}]");
		Start();
		Assert.True(Profile.Loaded);
		EntityBase mill = Assert.Single(Object.FindObjectsOfType<EntityBase>(), e => e.name == "Mill");
		Assert.Equal(7, mill.ID);
		Assert.Equal(new Vector3(3, 0, 3), mill.transform.position);
	}

	[Fact]
	public void ZipProfileWithoutItemsGetsTheStarterGoods()
	{
		// The folder profile is replaced by a zip of the friend's files minus items. Friend values
		// show through (level 3, Throne at 16,0,14), while items fall back to 100 coins, 5 rubies
		// and 6 corn.
		Directory.Delete(Path.Combine(folder, "player1"), true);
		using (ZipArchive zip = ZipFile.Open(Path.Combine(folder, "player1.zip"), ZipArchiveMode.Create))
		{
			foreach (string file in Directory.GetFiles(Path.Combine(folder, "friend1")))
			{
				if (!file.EndsWith("user_items.txt"))
					zip.CreateEntryFromFile(file, Path.GetFileName(file));
			}
		}
		Start();
		Assert.True(Profile.Loaded);
		Assert.False(Profile.oldProfile);
		Assert.Equal(3, Player.instance.level);
		Assert.Equal(new Vector3(16, 0, 14), Entity("Throne").transform.position);
		Assert.Equal(100, PlayerItems.itemCount("coin"));
		Assert.Equal(5, PlayerItems.itemCount("ruby"));
		Assert.Equal(6, PlayerItems.itemCount("corn"));
	}

	[Fact]
	public void SaveOnQuitIsWhatTheNextStartLoads()
	{
		Start();
		PlayerItems.AddItem("coin", 5, null, false, false);
		// Coins go from 250 to 255 and experience from 120 to 140; the Throne is moved and flagged
		// as changed so its new position is saved.
		Player.AddExperience(20);
		Entity("Throne").transform.position = new Vector3(3, 0, 3);
		Entity("Throne").changed = true;
		// Escape, handled on the next step, requests quit and saves, so the items file already
		// holds 255 coins.
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Step(1f / 30f);
		Assert.True(EngineHost.QuitRequested);
		Assert.Contains("\"count\":255", Saved("player1", "items"));
		// The label is kept from the scene about to be disposed so that, after the restart, the
		// test can check it no longer updates.
		UILabel closedBar = ExpBar.instance.expLabel;
		scene.Dispose();

		Start();
		Assert.Equal(255, PlayerItems.itemCount("coin"));
		Assert.Equal(140, Player.instance.experience);
		// The bar of the closed scene no longer follows the experience.
		string shown = closedBar.text;
		Player.AddExperience(1);
		Assert.Equal(shown, closedBar.text);
		Assert.Equal(new Vector3(3, 0, 3), Entity("Throne").transform.position);
		Assert.Contains(3, Entities.deletedIDS);
		// No loaded entity carries the deleted ID 3.
		Assert.DoesNotContain(Object.FindObjectsOfType<EntityBase>(), e => e.ID == 3);
	}

	[Fact]
	public void PauseSavesAndResumeOffersTheDailyBonus()
	{
		Start();
		PlayerItems.AddItem("wood", 3, null, false, false);
		// Pause saves at once: the seeded 4 wood plus 3 is found as 7 in the items file.
		new Host(TextWriter.Null).Execute("pause");
		Assert.Contains("\"count\":7", Saved("player1", "items"));
		Assert.False(GUID.instance.bonusWindow.Visible);
		new Host(TextWriter.Null).Execute("resume");
		Assert.True(GUID.instance.bonusWindow.Visible);
	}

	[Fact]
	public void FriendsMenuVisitsAFriendsFarmAndHomeBringsTheOwnBack()
	{
		// The list names ghost, which has no profile folder, before friend1; the menu buttons keep
		// that order as Friend0 and Friend1.
		File.WriteAllText(Path.Combine(folder, "player1", "user_Friends.txt"), "[\"ghost\",\"friend1\"]");
		Start();
		// One added coin makes 251, which the visit saves before leaving and which is still there
		// after coming home.
		PlayerItems.AddItem("coin", 1, null, false, false);
		Host host = new Host(TextWriter.Null);
		host.Execute("click DragButton");
		Assert.Equal(new[] { "ghost", "friend1" }, GUID.instance.friendsMenu.GetComponentsInChildren<ButtonClick>().Select(b => b.label.text));
		// A friend with no profile on the server: the message, and the own farm stays.
		host.Execute("click Friend0");
		Run(2f);
		Assert.False(GUID.instance.friendsMenu.visible);
		Assert.Equal("No connection to the game server. Please try again later.", GUID.instance.messageWindow.message.text);
		host.Execute("click CloseButton");
		Run(2f);

		// The failed load leaves the farm marked as not the own one, so the button first takes the player home.
		host.Execute("home");
		Run(2f);
		host.Execute("click DragButton");
		host.Execute("click Friend1");
		Assert.Contains("\"count\":251", Saved("player1", "items"));
		Run(2f);
		Assert.False(Profile.MyFarm);
		Assert.Equal("friend1", Profile.curFriend.FBid);
		Assert.Equal(new Vector3(16, 0, 14), Entity("Throne").transform.position);
		// The friend's farm enables both terrains, while the own farm enables only the first.
		Assert.Equal(new[] { true, true }, Terrains.instance.enTerrs);
		Assert.Equal("but_ico_home", GameObject.Find("DragButton").GetComponentInChildren<UISprite>().spriteName);

		host.Execute("home");
		Run(2f);
		Assert.True(Profile.MyFarm);
		Assert.Equal(new Vector3(10, 0, 12), Entity("Throne").transform.position);
		Assert.Equal(new[] { true, false }, Terrains.instance.enTerrs);
		Assert.Equal(251, PlayerItems.itemCount("coin"));
	}

	[Fact]
	public void DeviceProfileIsOfferedAndLoadedOnlyWhenAccepted()
	{
		// A copy of friend1 stored under tr plus the device identifier brings up the offer.
		// Declining keeps level 2; after a restart, accepting loads it as the own farm at level 3.
		FarmScene.Copy(Path.Combine(folder, "friend1"), Path.Combine(folder, "tr" + SystemInfo.deviceUniqueIdentifier));
		Start();
		Run(0.2f);
		Assert.True(GUID.instance.loadNetProfileWindow.visible);
		new Host(TextWriter.Null).Execute("click LoadNetProfileNo");
		Run(0.5f);
		Assert.False(GUID.instance.loadNetProfileWindow.visible);
		Assert.Equal(2, Player.instance.level);

		scene.Dispose();
		Start();
		Run(0.2f);
		new Host(TextWriter.Null).Execute("click LoadNetProfileYes");
		Run(2f);
		Assert.True(Profile.MyFarm);
		Assert.Equal(3, Player.instance.level);
		Assert.Equal(new Vector3(16, 0, 14), Entity("Throne").transform.position);
	}
}
