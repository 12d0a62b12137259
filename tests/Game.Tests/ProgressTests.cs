/*
 * Tests player progress: item counts and payments, experience and level-ups with their window and
 * bonuses, sign-in achievements and social posts, and bank goods granted only once paid. Logged
 * captures what the game writes to the console during an action, and Completed asks the social
 * platform whether an achievement is done. Host sends taps, presses and clicks, and Run lets time
 * pass so that queued events and window animations settle.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class ProgressTests : FarmTest
{
	Host host = new Host(TextWriter.Null);

	/// <summary>
	/// What the game logs while the action runs.
	/// </summary>
	static string Logged(Action action)
	{
		// Console output goes to a buffer only for the action and is restored in finally, so a
		// failing action does not leave later output redirected.
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	static bool Completed(string id)
	{
		// Reads the flag right after LoadAchievements returns, so it reports true only if the
		// callback has already run by then.
		bool done = false;
		Social.LoadAchievements(list => done = Array.Exists(list, a => a.id == id && a.completed));
		return done;
	}

	[Fact]
	public void ItemChangesShowOnTheHudAndDropAtTheirObject()
	{
		Start();
		GameObject storage = GameObject.Find("Storage");
		// Three stones at Storage raise the total from 14 to 17, and the drop appears at the
		// storage's screen position.
		PlayerItems.AddItem("stone", 3, storage, false, false);
		Assert.Equal(17, PlayerItems.TotalCount);
		Assert.Equal(Camera.main.WorldToScreenPoint(storage.transform.position), GameObject.Find("stone 3").transform.position);

		// Removing is all or nothing; an item used up leaves the list. pay skips a line it cannot pay.
		Assert.False(PlayerItems.RemoveItem("ruby", 8, null, "test"));
		// With 7 rubies and 4 wood held, Enought fails on the wood line; pay takes the 7 rubies
		// and leaves the 4 wood.
		ItemPrice[] price = { new ItemPrice("ruby", 7), new ItemPrice("wood", 5) };
		Assert.False(PlayerItems.Enought(price));
		PlayerItems.pay(price, null);
		Assert.Equal("0", GUID.instance.rubyLabel.text);
		Assert.DoesNotContain("ruby", PlayerItems.instance.itemsKeys());
		Assert.Equal(4, PlayerItems.itemCount("wood"));
		// Each line is checked against the count on its own, so two 250-coin lines pass with 250
		// coins held.
		Assert.True(PlayerItems.Enought(new[] { new ItemPrice("coin", 250), new ItemPrice("coin", 250) }));
	}

	[Fact]
	public void HarvestPassingTheThresholdOpensTheLevelUpWindowUntilItsCloseButton()
	{
		Start();
		// 120 + 125 = 245 shows as 145 / 150 at level 2: the label counts from the level's start
		// at 100 toward the next threshold at 250.
		PlayerItems.AddItem("experience", 125, null, false, false);
		Assert.Equal("145 / 150", ExpBar.instance.expLabel.text);
		Assert.False(GUID.instance.levelUpWindow.visible);

		// Mining the stone passes 250 and opens the level-3 window, with +100 coins (250 to 350)
		// and +1 ruby (7 to 8).
		host.Execute("tap Stone");
		Run(1);
		host.Execute("drag pickaxe Stone");
		LUWindow window = GUID.instance.levelUpWindow;
		Assert.True(window.visible);
		Assert.Equal("Level 3!", window.levelName.text);
		Assert.Equal("+100", window.coinBonus.text);
		Assert.Equal("+1", window.rubyBonus.text);
		Assert.Equal(350, PlayerItems.itemCount("coin"));
		Assert.Equal(8, PlayerItems.itemCount("ruby"));
		Assert.Equal("3", ExpBar.instance.levelLabel.text);
		Assert.EndsWith(" / 250", ExpBar.instance.expLabel.text);
		Assert.True(window.loginButton.activeSelf);
		Assert.False(window.checker.gameObject.activeSelf);
		LUItem item = Assert.Single(window.cont.getItems());
		Assert.Equal("fence", item.sprite.spriteName);
		Assert.Equal("+4", item.info.text);
		// One row sits between the two rows' places; five or more fill two.
		Assert.Equal(0, window.cont.Part1.transform.localPosition.y);
		// Seven items split into 3 in the first row and 4 in the second, and the first row moves
		// up to 100.
		window.cont.numItems = 7;
		Assert.Equal(3, window.cont.Part1.numItems);
		Assert.Equal(4, window.cont.Part2.numItems);
		Assert.Equal(100, window.cont.Part1.transform.localPosition.y);

		// The close animates: the window is still visible right after the press and hidden after
		// 1.2 s, with control back and level 3 saved.
		host.Execute("press LevelUpClose");
		Assert.True(window.visible);
		Run(1.2f);
		Assert.False(window.visible);
		Assert.True(Control.enableControl);
		Assert.Contains("\"level\":3", Saved("player1", "profile"));
		Assert.Equal("Speed something up with rubies", GUID.instance.facedQList.lines[0].text);
		host.Execute("tap Snag");
		Assert.Equal("Snag", Control.currentTarget.name);
	}

	[Fact]
	public void ExperienceBelowTheSecondThresholdIsLevelOneFromZero()
	{
		Start();
		// Level 1 spans 0 to 100, so 40 gives the label 40 / 100 and a progress of 40.
		Assert.Equal(1, PlayerExperience.GetLevel(40));
		Assert.Equal("40 / 100", PlayerExperience.getLabel(40));
		Assert.Equal(40f, PlayerExperience.GetProgress(40));
	}

	[Fact]
	public void LevelWindowOpensFromTheThresholdOnceAndTheLastLevelCapsExperience()
	{
		Start();
		// 120 + 129 = 249 stays below 250; one more point reaches it and opens the window.
		PlayerItems.AddItem("experience", 129, null, false, false);
		Assert.False(GUID.instance.levelUpWindow.visible);
		PlayerItems.AddItem("experience", 1, null, false, false);
		Assert.True(GUID.instance.levelUpWindow.visible);
		GUID.instance.hideLevelUp();
		Run(1.1f);

		// Passing several thresholds at once shows one window, with the bonus of the level reached.
		PlayerItems.AddItem("experience", 5000, null, false, false);
		Assert.Equal(5, Player.instance.level);
		// Experience stops at 2000 at the last level, 5, with a single +200 bonus (350 to 550
		// coins). Ten more points are dropped and open no window.
		Assert.Equal(2000, Player.instance.experience);
		Assert.Equal("+200", GUID.instance.levelUpWindow.coinBonus.text);
		Assert.Equal(550, PlayerItems.itemCount("coin"));
		Assert.Equal("1000 / 1000", ExpBar.instance.expLabel.text);
		GUID.instance.hideLevelUp();
		Run(1.1f);
		PlayerItems.AddItem("experience", 10, null, false, false);
		Assert.Equal(2000, Player.instance.experience);
		Assert.False(GUID.instance.levelUpWindow.visible);
	}

	[Fact]
	public void ConnectedLevelUpGivesARubyAndSharesOrPostsTheScore()
	{
		// Sign-in is allowed only inside try, and finally resets it so later tests start signed
		// out.
		EngineHost.SignInAllowed = true;
		try
		{
			Start();
			// The first Throne tap signs in; the second one logs the achievement list.
			host.Execute("tap Throne");
			Assert.True(Social.localUser.authenticated);
			Run(1);
			Assert.Contains("Achievements: ach_stone 0/10", Logged(() => host.Execute("tap Throne")));

			PlayerItems.AddItem("experience", 130, null, false, false);
			LUWindow window = GUID.instance.levelUpWindow;
			// Signed in, the ruby bonus is +2 (7 to 9), the login button is hidden and the share
			// box starts unchecked. Ticking the box posts the new level on close, and the level-4
			// close posts the score.
			Assert.Equal("+2", window.rubyBonus.text);
			Assert.Equal(9, PlayerItems.itemCount("ruby"));
			Assert.False(window.loginButton.activeSelf);
			Assert.False(window.checker.isChecked);
			Assert.Contains("social post new level: I have reached level 3 on my farm!", Logged(() => { host.Execute("click ShareBox"); host.Execute("press LevelUpClose"); }));
			Run(1.1f);
			PlayerItems.AddItem("experience", 250, null, false, false);
			Assert.Contains("social score: level 4", Logged(() => host.Execute("press LevelUpClose")));

			// doRate logs the store address on the next update and clears needLike.
			Player.instance.doRate();
			Assert.Contains("OpenURL https://store.example/LinuxPlayer/farm", Logged(() => Run(0.1f)));
			Assert.False(Player.needLike);
			// The flag is saved only while the prompt is wanted, so a rated player stays rated after a reload.
			Player.instance.serializedProfile = Player.Serialize();
			Player.Unserialize();
			Assert.False(Player.needLike);
			Run(6);
		}
		finally
		{
			EngineHost.SignInAllowed = false;
		}
	}

	[Fact]
	public void SignedInEventsMergeAndGoOutOneASecond()
	{
		EngineHost.SignInAllowed = true;
		try
		{
			Start();
			// Stones counted before Connect do not count toward the goal: it completes only from
			// the 4 and 6 added afterwards.
			PlayerItems.AddItem("stone", 10, null, false, false);
			Assert.Equal(string.Empty, Achives.Serialize());
			Achives.Connect();
			// The profile remembers the sign-in.
			Assert.Equal("1", Achives.Serialize());
			PlayerItems.AddItem("stone", 4, null, false, false);
			PlayerItems.AddItem("apple", 1, null, false, false);
			PlayerItems.AddItem("stone", 6, null, false, false);
			// Events are batched and sent once a second: the goal is not done after 0.9 s and is
			// done after 1.1 s.
			Run(0.9f);
			Assert.False(Completed("ach_stone"));
			Run(0.2f);
			Assert.True(Completed("ach_stone"));
			Run(1);
			Assert.Contains("ach_apple 1/20", Logged(Achives.showAchives));

			// An entity goal completes only when enough such entities stand.
			Achives.RegisterEvent("AppleTree", AchieveType.ENTITY);
			Run(1.1f);
			Assert.False(Completed("ach_orchard"));
			// The first registration does not complete the goal; after one more tree stands, the
			// same registration does.
			PlayerEntities.AddEntity(null, "AppleTree");
			Achives.RegisterEvent("AppleTree", AchieveType.ENTITY);
			Run(1.1f);
			Assert.True(Completed("ach_orchard"));
			Run(5);

			// Saved, the sign-in is taken up again at the next start, once the profile has loaded.
			Profile.instance.saveNow(true, false, "test");
			Run(0.1f);
			scene.Dispose();
			Start();
			Assert.True(Social.localUser.authenticated);
			PlayerItems.AddItem("apple", 2, null, false, false);
			Run(1.1f);
			Assert.Contains("ach_apple 2/20", Logged(Achives.showAchives));
		}
		finally
		{
			EngineHost.SignInAllowed = false;
		}
	}

	[Fact]
	public void SettingsWithoutAColumnForTheGameProgressNothing()
	{
		EngineHost.SignInAllowed = true;
		try
		{
			NewRun();
			scene = new FarmScene();
			scene.Build(folder, "player1");
			// The game name is changed after Build and before loading, so the settings have no
			// column for it; progress is then ignored without an ERROR in the log.
			Game.gameName = "other";
			scene.WaitLoaded();
			Achives.Connect();
			PlayerItems.AddItem("stone", 10, null, false, false);
			Assert.DoesNotContain("ERROR", Logged(() => Run(1.1f)));
			Assert.False(Completed("ach_stone"));
		}
		finally
		{
			EngineHost.SignInAllowed = false;
		}
	}

	[Fact]
	public void BankGoodIsGrantedOnlyOnceThePurchaseIsPaid()
	{
		Start();
		// Buying leaves the bank open with 7 rubies and no recorded purchase until PayPurchase
		// runs. Payment logs the stat, closes the bank, shows the message and records the
		// purchase. After 2.1 s the 10 rubies arrive (17) and the profile is saved with version 4.
		GUID.instance.ShowBank("ruby", false, "test");
		host.Execute("click BuyRubies");
		Run(3);
		Assert.Equal(7, PlayerItems.itemCount("ruby"));
		Assert.True(GUID.instance.Bank.visible);
		Assert.DoesNotContain("rubies_10", Profile.buys);

		Assert.Contains("stat: ruby:99/USD", Logged(EngineHost.PayPurchase));
		Assert.False(GUID.instance.Bank.visible);
		Assert.Equal("You bought 10 rubies.", GUID.instance.messageWindow.message.text);
		Assert.Contains("rubies_10", Profile.buys);
		Run(2.1f);
		Assert.Equal(17, PlayerItems.itemCount("ruby"));
		Assert.Contains("\"version\":4", Saved("player1", "profile"));
	}
}
