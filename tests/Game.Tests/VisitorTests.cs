/*
 * Drives the visitor flow in a test scene. A Host runs tap and click commands, while Run and
 * EngineHost.Step advance time. Assertions then check visitor states, player items and windows.
 * Visitors move from start to wait to back, and the wharf runs a timed task. Several tests save
 * the profile, dispose the scene and call Start again to check what survives a restart.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class VisitorTests : FarmTest
{
	/// <summary>
	/// Command output goes to TextWriter.Null, so replies are discarded; xUnit builds a new
	/// instance, and so a new host, for each test.
	/// </summary>
	Host host = new Host(TextWriter.Null);

	/// <summary>
	/// Reads the state named wait rather than currentState, so its request can be checked whatever
	/// state the visitor is in.
	/// </summary>
	static EntityStateType Wait(EntityBase visitor)
	{
		return visitor.GetStateByName("wait");
	}

	/// <summary>
	/// Gives the way a player does: tap the visitor, let one second pass so the quest window can
	/// open, then press its give button.
	/// </summary>
	void Give(string visitor)
	{
		host.Execute("tap " + visitor);
		Run(1);
		host.Execute("click QuestGive");
	}

	[Fact]
	public void MobWalksInAsksStrollsIsPaidThroughTheQuestWindowAndWalksBack()
	{
		Start();
		EntityMOB farmer = (EntityMOB)Entity("Farmer");
		Assert.Equal("start", farmer.currentState.name);
		Run(3.2f);
		Assert.Equal("wait", farmer.currentState.name);
		Vector3 spot = new Vector3(1, 0, 12);
		float farthest = 0;
		// 300 steps of 1/30 second cover ten seconds; the farmer must stroll around the spot at
		// (1,0,12) yet stay within 0.1 to 1.5 units of it.
		for (int i = 0; i < 300; i++)
		{
			EngineHost.Step(1f / 30f);
			farthest = System.Math.Max(farthest, Vector3.Distance(farmer.transform.position, spot));
		}
		Assert.InRange(farthest, 0.1f, 1.5f);

		ItemPrice asked = farmer.currentState.requiredItems[0];
		// With no apples in stock the give fails: a hint shows, the quest window stays shut, the
		// farmer keeps waiting and coins stay at the starting 250.
		Give("Farmer");
		Assert.True(GUID.Hint.visible);
		Assert.False(QuestWindow.instance.visible);
		Assert.Equal("wait", farmer.currentState.name);
		Assert.Equal(250, PlayerItems.itemCount("coin"));

		GUID.Hint.visible = false;
		// One apple more than asked, so exactly 1 should remain after payment.
		PlayerItems.AddItem("apple", asked.count + 1, null, false, false);
		int paid = farmer.currentState.dropItems[0].minCount;
		host.Execute("tap Farmer");
		Run(1);
		Assert.True(QuestWindow.instance.visible);
		Assert.Equal("apple", QuestWindow.instance.itemName.text);
		Assert.Equal(paid.ToString(), QuestWindow.instance.reward.text);
		host.Execute("click QuestGive");
		Assert.Equal(1, PlayerItems.itemCount("apple"));
		Assert.Equal(250 + paid, PlayerItems.itemCount("coin"));
		Assert.Equal("back", farmer.currentState.name);
		// 3.6 seconds after paying, the farmer is back at start with x between -5 and -3.
		Run(3.6f);
		Assert.Equal("start", farmer.currentState.name);
		Assert.InRange(farmer.transform.position.x, -5f, -3f);
	}

	[Fact]
	public void TouristPaysCoinsAndMaybeExperienceHandsTheWharfATaskAndHidesOutside()
	{
		Start();
		Run(3.5f);
		EntityTourist tourist = (EntityTourist)Entity("Tourist");
		Assert.Equal("wait", tourist.currentState.name);
		PlayerItems.AddItem("apple", 6, null, false, false);
		int asked = tourist.currentState.requiredItems[0].count, paid = tourist.currentState.dropItems[0].minCount;
		Give("Tourist");
		Assert.Equal(6 - asked, PlayerItems.itemCount("apple"));
		Assert.Equal(250 + paid, PlayerItems.itemCount("coin"));
		// The two-point range allows for the tourist's chance of 1 or 2 extra experience seen in
		// the request test below.
		Assert.InRange(Player.instance.experience, 120, 122);
		Assert.Equal("task", EntityWharf.instance.currentState.name);
		Assert.Equal("back", tourist.currentState.name);
		Run(4);
		Assert.False(tourist.gameObject.activeSelf);
	}

	[Fact]
	public void WharfTaskSurvivesARestartAndPaysWhenItsTimerEnds()
	{
		Start();
		EntityWharf.instance.MakeTask(null);
		long end = EntityWharf.instance.currentTimer;
		// 14400 seconds puts the task end four hours after the current Clocks time.
		Assert.Equal(Clocks.time + 14400, end);
		Profile.instance.saveNow(true, false, "test");
		// A short Run follows every saveNow before saved data is read or the scene is rebuilt.
		Run(0.1f);
		scene.Dispose();
		Start();
		// Exactly one wharf exists after reload, and it is the static instance, so loading made no
		// duplicate.
		EntityWharf wharf = Assert.Single(All<EntityWharf>());
		Assert.Same(wharf, EntityWharf.instance);
		Assert.Equal("task", wharf.currentState.name);
		Assert.Equal(end, wharf.currentTimer);

		// Timer two seconds ahead: nothing is paid after one second, and after 2.5 the wharf is
		// idle again, coins rose by 30 to 40 and the reward window is open.
		wharf.currentTimer = Clocks.time + 2;
		Run(1);
		Assert.Equal(250, PlayerItems.itemCount("coin"));
		Run(1.5f);
		Assert.Equal("wharf", wharf.currentState.name);
		Assert.InRange(PlayerItems.itemCount("coin"), 280, 290);
		Assert.InRange(Player.instance.experience, 130, 132);
		Assert.True(GUID.instance.wharfRewardWindow.visible);
	}

	[Fact]
	public void RegistryKeepsAWaitingMobAndTheQuestSettingsAcrossARestart()
	{
		// Quest settings are written before Start so the loaded chance and reward list can be
		// checked, and the same JSON must come back in the saved quests data.
		File.WriteAllText(Path.Combine(folder, "player1", "user_quests.txt"), "{\"chance\":0.5,\"reward\":\"axe,dynamite\"}");
		Start();
		Assert.Equal(0.5f, Quests.specmobChanse);
		Assert.Equal(new[] { "axe", "dynamite" }, Quests.specrewardMob);
		Run(1);
		// One second in, the registry lists only the farmer by asset name, with no state yet.
		Assert.Equal("[{\"asset\":\"Farmer\"}]", Mobs.Serialize());
		Run(3);
		EntityMOB farmer = (EntityMOB)Entity("Farmer");
		Vector3 at = farmer.transform.position;
		// The request is kept as serialized text so the reloaded state can be compared exactly.
		string request = Wait(farmer).serialize().print();
		Profile.instance.saveNow(true, false, "test");
		Run(0.1f);
		Assert.Contains("\"s\":\"wait\"", Saved("player1", "mobs"));
		Assert.Equal("{\"chance\":0.5,\"reward\":\"axe,dynamite\"}", Saved("player1", "quests"));

		scene.Dispose();
		Start();
		farmer = (EntityMOB)Entity("Farmer");
		Assert.Equal("wait", farmer.currentState.name);
		Assert.InRange(Vector3.Distance(farmer.transform.position, at), 0, 0.2f);
		Assert.Equal(request, farmer.currentState.serialize().print());
		Assert.Equal(0.5f, Quests.specmobChanse);
	}

	[Fact]
	public void NeedBubbleShowsTheRequestHoldsFadesAndSitsOnTheFacedSide()
	{
		Start();
		// A 40 by 20 sprite gives the 0.2 by 0.1 icon scale checked below, a factor of 1/200.
		EngineHost.SetSpriteSize("apple", 40, 20);
		EntityMOB farmer = (EntityMOB)Entity("Farmer");
		Bage bage = farmer.GetComponent<Bage>();
		while (farmer.currentState.name != "wait")
			EngineHost.Step(1f / 30f);
		Assert.True(bage.needIcon.gameObject.activeSelf);
		Assert.Equal("apple", bage.needIcon.spriteName);
		Assert.Equal(1f, bage.needIcon.alpha);
		Assert.Equal(new Vector3(0.2f, 0.1f, 1), bage.needIcon.transform.localScale);
		Assert.Equal(0.52f, bage.needBack.transform.localPosition.x);
		// The bubble fades: partly visible at 1.4 seconds, hidden by 1.8.
		Run(1.4f);
		Assert.InRange(bage.needIcon.alpha, 0.05f, 0.6f);
		Assert.InRange(((Color32)bage.needBack.transform.renderer.material.color).a, 10, 160);
		Run(0.4f);
		Assert.False(bage.needIcon.gameObject.activeSelf);
		Assert.False(bage.needBack.activeSelf);

		PlayerItems.AddItem("apple", 3, null, false, false);
		Give("Farmer");
		Run(1);
		Assert.False(farmer.revert);
		// With revert false after the give, the bubble sits at 0.42 instead of 0.52.
		Assert.Equal(0.42f, bage.needBack.transform.localPosition.x);
	}

	[Fact]
	public void RequestsAskMakeableAllowedGoodsInTheirAmountsAndPayTheirValue()
	{
		Start();
		Run(3.5f);
		foreach (EntityBase visitor in new[] { Entity("Farmer"), Entity("Tourist") })
		{
			bool mob = visitor is EntityMOB;
			HashSet<int> counts = new HashSet<int>();
			// Sixty draws are enough to expect every count in the allowed set to appear.
			for (int i = 0; i < 60; i++)
			{
				visitor.SendMessage("execQuest", true, SendMessageOptions.DontRequireReceiver);
				EntityStateType wait = Wait(visitor);
				ItemPrice asked = wait.requiredItems.Single();
				// Stone and wood can be made too, but no visitor's quest list has them.
				Assert.Equal("apple", asked.typeName);
				counts.Add(asked.count);
				EntityDropItem coins = wait.dropItems[0];
				Assert.Equal("coin", coins.itemType);
				Assert.Equal(coins.minCount, coins.maxCount);
				// Coins are 80 to 89 percent of ten per apple, plus one, in integer math; for 3
				// apples that is 80*3*10/100+1 = 25 up to 89*3*10/100+1 = 27.
				Assert.InRange(coins.minCount, 80 * asked.count * 10 / 100 + 1, 89 * asked.count * 10 / 100 + 1);
				Assert.Equal(mob ? 1 : 2, wait.dropItems.Length);
				if (!mob)
					Assert.Equal(new[] { "experience", "70", "1", "2" }, new[] { wait.dropItems[1].itemType, wait.dropItems[1].chance.ToString(), wait.dropItems[1].minCount.ToString(), wait.dropItems[1].maxCount.ToString() });
			}
			// The farmer asks 1 to 3 apples, the tourist 4 to 6.
			Assert.Equal(mob ? new[] { 1, 2, 3 } : new[] { 4, 5, 6 }, counts.OrderBy(c => c));

			// A second asking state finds the one askable good taken by the first and keeps what it has.
			EntityStateType more = new EntityStateType { name = "more", plaintState = PlaintState.EMPTY };
			visitor.states = visitor.states.Append(more).ToArray();
			if (mob)
				((EntityMOB)visitor).execQuest(true);
			else
				((EntityTourist)visitor).execQuest(true);
			Assert.Equal("apple", Wait(visitor).requiredItems.Single().typeName);
			Assert.Empty(more.requiredItems);
		}
	}

	[Fact]
	public void GivingTheLastSeedsAsksFirstAndTheBonusComesAboveLevelFour()
	{
		File.WriteAllText(Path.Combine(folder, "player1", "user_quests.txt"), "{\"chance\":0,\"reward\":\"axe\"}");
		Start();
		Run(3.5f);
		EntityMOB farmer = (EntityMOB)Entity("Farmer");
		farmer.currentState.requiredItems = new[] { new ItemPrice("corn", 10) };
		Give("Farmer");
		Assert.True(GUID.instance.lastSeedWindow.visible);
		// Corn is the only seed held, so giving all 10 asks for confirmation first.
		Assert.Equal("These are your last seeds: corn. Give them away?", GUID.instance.lastSeedLabel.text);
		// Declining closes the window and keeps the corn and the wait state.
		host.Execute("click LastSeedNo");
		Assert.False(GUID.instance.lastSeedWindow.visible);
		Assert.Equal(10, PlayerItems.itemCount("corn"));
		Assert.Equal("wait", farmer.currentState.name);

		Player.instance.level = 4;
		Give("Farmer");
		host.Execute("click LastSeedYes");
		// At level 4 the confirmed gift goes through with no axe, and the confirmation flag reads
		// false again afterwards.
		Assert.False(LastSeed.confirmed);
		Assert.Equal(0, PlayerItems.itemCount("corn"));
		Assert.Equal("back", farmer.currentState.name);
		Assert.Equal(0, PlayerItems.itemCount("axe"));

		Run(7);
		// At level 5 a plain apple gift adds one axe, the only reward in the settings, even though
		// the settings chance is 0.
		Player.instance.level = 5;
		PlayerItems.AddItem("apple", 3, null, false, false);
		Give("Farmer");
		Assert.Equal("back", farmer.currentState.name);
		Assert.Equal(1, PlayerItems.itemCount("axe"));
	}
}
