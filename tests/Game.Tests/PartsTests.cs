/*
 * Tests single game parts on a loaded seeded farm: sound settings and their serialization,
 * character movement, hiding of HUD anchors, button click routing, the hint window fade and drop
 * sprites. The last test covers speed-up priced in rubies, on a fruit timer and on the wharf task.
 * Each test calls Start first, then drives components directly or through Host commands. Run lets
 * time pass before the results are checked.
 */
using UnityEngine;
using Xunit;

public class PartsTests : FarmTest
{
	[Fact]
	public void MusicTogglesWithoutRestartingAndSoundsPlayOnlyWhenOn()
	{
		Start();
		SoundControl sound = SoundControl.instance;
		Assert.Equal("music", sound.audio.clip.name);
		Assert.True(sound.audio.isPlaying);
		// The clip is swapped to the coin sound so the next check can tell that enabling music
		// while it already plays does not reload the music clip.
		sound.audio.clip = sound.coinSound;
		SoundControl.EnableMusic(true);
		Assert.Same(sound.coinSound, sound.audio.clip);
		SoundControl.EnableMusic(false);
		Assert.False(sound.audio.isPlaying);

		// Adding a coin at the Throne sets the coin sound on the effects source, and that clip
		// then works as a marker: with sounds off, PlaySound of the button sound leaves it
		// unchanged.
		PlayerItems.AddItem("coin", 1, GameObject.Find("Throne"), false, false);
		AudioSource effects = GameObject.Find("NGUI Sound").GetComponent<AudioSource>();
		Assert.Same(sound.coinSound, effects.clip);
		sound.enableSounds = false;
		sound.PlaySound(sound.buttonSound);
		Assert.Same(sound.coinSound, effects.clip);

		// An empty JSON object unserializes with both flags on, so absent keys default to enabled;
		// the round trip after it keeps sounds off and music on.
		sound.serializedSettings = "{}";
		SoundControl.Unserialize();
		Assert.True(sound.enableMusic && sound.enableSounds);
		sound.enableSounds = false;
		sound.serializedSettings = SoundControl.Serialize();
		SoundControl.Unserialize();
		Assert.True(sound.enableMusic);
		Assert.False(sound.enableSounds);
	}

	[Fact]
	public void CharacterWalksToItsPointAndIdlesThere()
	{
		Start();
		CharacterControl walker = Control.characterManager;
		// With target (9,0,11), after one second of walking the character is still moving, on the
		// ground, with z between 9.6 and 9.8. With run set, three more seconds bring it within 0.1
		// of the point, and it stops.
		walker.SetTargetPoint(new Vector3(9, 0, 11));
		Run(1);
		Assert.True(walker.move);
		Assert.Equal(0f, walker.transform.position.y);
		Assert.InRange(walker.transform.position.z, 9.6f, 9.8f);
		walker.run = true;
		Run(3);
		Assert.False(walker.move);
		Assert.InRange(Vector3.Distance(walker.transform.position, new Vector3(9, 0, 11)), 0f, 0.1f);

		// Teleport places it exactly at the Throne's position, (10,0,12).
		walker.Teleport(GameObject.Find("Throne").transform);
		Assert.Equal(new Vector3(10, 0, 12), walker.transform.position);
	}

	[Fact]
	public void AnchorHidesItsOtherButtonsAndTheBackdropItsDisablers()
	{
		Start();
		GameObject friends = GameObject.Find("DragButton");
		GameObject coins = GameObject.Find("Coins");
		// With false, EnableButThis hides every other anchored button, here DragButton, keeps the
		// given one and clears isElementsVisible. With true, the others come back with their
		// colliders enabled.
		ControlAnchor.EnableButThis(coins, false);
		Assert.False(friends.activeSelf);
		Assert.True(coins.activeSelf);
		Assert.False(ControlAnchor.isElementsVisible);
		ControlAnchor.EnableButThis(coins, true);
		Assert.True(friends.activeSelf && friends.GetComponent<Collider>().enabled);

		GameObject bar = GameObject.Find("ExpBar");
		// The experience bar follows the backdrop fill with no explicit call: activating the fill
		// hides the bar, and deactivating it shows the bar again.
		GUID.instance.BgFill.gameObject.SetActive(true);
		Assert.False(bar.activeSelf);
		GUID.instance.BgFill.gameObject.SetActive(false);
		Assert.True(bar.activeSelf);
	}

	[Fact]
	public void ButtonHandsItsActionToItsClickMethod()
	{
		Start();
		ButtonClick button = GUID.instance.loadNetProfileYes;
		int calls = 0;
		// With no clickMethod set, OnClick runs clickAction itself; once clickMethod is set,
		// OnClick passes the action to it instead of running it, so calls stays at 1.
		button.clickAction = () => calls++;
		GUID.instance.loadNetProfileWindow.visible = true;
		button.gameObject.SendMessage("OnClick");
		Assert.Equal(1, calls);
		System.Action handed = null;
		button.clickMethod = action => handed = action;
		button.gameObject.SendMessage("OnClick");
		Assert.Equal(1, calls);
		Assert.Same(button.clickAction, handed);
	}

	[Fact]
	public void HintWindowFadesItsWidgetsAndDropSpritesShowTheirItem()
	{
		Start();
		// Registers a 40x20 axe sprite so the hint's sprite scale can be checked as (40,20,1).
		EngineHost.SetSpriteSize("axe", 40, 20);
		HintItem hint = GUID.Hint.GetComponentsInChildren<HintItem>(true)[0];
		PlayerItems.AddItem("axe", 2, null, false, false);
		hint.init(new ItemPrice("axe", 2));
		Assert.Equal(new Color(.317f, .121f, .125f, 1), hint.count.color);
		Assert.Equal(new Vector3(40, 20, 1), hint.sprite.transform.localScale);
		// Showing the window fades the widgets in: alpha is near 0 after 0.1 s and reaches 1 after
		// 0.5 s in all. Hiding fades alpha back to 0 within 0.5 s.
		GUID.Hint.visible = true;
		Run(0.1f);
		Assert.InRange(hint.count.color.a, 0f, 0.1f);
		Run(0.4f);
		Assert.Equal(1f, hint.count.color.a);
		GUID.Hint.visible = false;
		Run(0.5f);
		Assert.False(GUID.Hint.visible);
		Assert.Equal(0f, hint.count.color.a);

		PlayerItems.AddItem("wood", 1, GameObject.Find("Throne"), false, false);
		// The drop object is named from item and count, here wood 1, shows the item's sprite and
		// keeps the entity it dropped at.
		DropSprite drop = GameObject.Find("wood 1").GetComponent<DropSprite>();
		Assert.Equal("wood", drop.GetComponent<UISprite>().spriteName);
		Assert.Equal("Throne", drop.myEntity.name);
	}

	[Fact]
	public void SpeedUpReachesTheTimerBarFirstAndTheWharfWindowSecondWhichFinishesTheTaskForRubies()
	{
		Start();
		Run(0.5f);
		Host host = new Host(System.IO.TextWriter.Null);
		EntityFruit[] apples = All<EntityFruit>();
		// Apple 0 is the menu's target and apple 1 is set on the wharf window. The press finishes
		// apple 0 while apple 1's timer keeps running, so the timer bar is reached first.
		Control.instance.ChangeCurrentTarget(apples[0].gameObject);
		Control.instance.doShowMenu();
		GUID.instance.wharfWindow.entity = apples[1];
		Assert.Equal("0", TimerBar.instance.priceLabel.text);
		host.Execute("press SpeedUp");
		Run(1);
		Assert.Equal(-1, apples[0].currentTimer);
		Assert.True(apples[1].currentTimer > 0);
		Assert.Equal(1, StoryList.instance.Quests["speedUp"].isComplete);
		// The focus moves on to a similar entity.
		Assert.NotSame(apples[0].gameObject, Control.currentTarget);
		Assert.Equal("Apple", Control.currentTarget.name);

		// The wharf's four-hour task costs 8 rubies: with 7 the hint shows, then the bank, and nothing is taken.
		Control.instance.closeAllInterfaces();
		// MakeTask(null) starts the wharf task; after a second the label reads 3:59:5x, the
		// four-hour timer less the elapsed time.
		EntityWharf.instance.MakeTask(null);
		host.Execute("tap Wharf");
		Run(1);
		Assert.StartsWith("3:59:5", GUID.instance.wharfWindow.timeLabel.text);
		Assert.Equal("8", GUID.instance.wharfWindow.priceLabel.text);
		host.Execute("press WharfSpeedUp");
		Run(1.5f);
		Assert.True(GUID.instance.Bank.visible);
		Assert.Equal(7, PlayerItems.itemCount("ruby"));
		Assert.Equal("task", EntityWharf.instance.currentState.name);

		// Adding 2 rubies to the 7 held makes 9, and paying 8 leaves 1. The wharf returns to its
		// idle state, coins rise from 250 into 280 to 290, and the reward window opens.
		PlayerItems.AddItem("ruby", 2, null, false, false);
		host.Execute("press WharfSpeedUp");
		Assert.Equal(1, PlayerItems.itemCount("ruby"));
		Assert.Equal("wharf", EntityWharf.instance.currentState.name);
		Assert.InRange(PlayerItems.itemCount("coin"), 280, 290);
		Assert.True(GUID.instance.wharfRewardWindow.visible);

		// With no task running, the speed-up changes nothing.
		GUID.instance.wharfRewardWindow.visible = false;
		host.Execute("press WharfSpeedUp");
		Run(1);
		Assert.Equal("wharf", EntityWharf.instance.currentState.name);
		// The timer stays at -1, the value used when no task is counting down.
		Assert.Equal(-1L, EntityWharf.instance.currentTimer);
		Assert.False(GUID.instance.wharfRewardWindow.visible);
	}
}
