/*
 * Checks the flowers and hidden objects lying on the farm: Lying finds one by its sprite name, and
 * TapOn taps its screen point through a Host command. A picked flower gives a petal, and its time
 * is kept in FlowersProcessor.serialized, which generate reads to keep it away. Hint prices depend
 * on hintCount, and finding every hidden object, by tap or by a paid hint, gives the recipe item.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HiddenTests : FarmTest
{
	static hiddenGameObject Lying(string spriteName)
	{
		return Object.FindObjectsOfType<hiddenGameObject>().FirstOrDefault(h => h.spriteName == spriteName);
	}

	static void TapOn(GameObject go)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
		new Host(TextWriter.Null).Execute("tap " + p.x + " " + p.y);
	}

	[Fact]
	public void FlowerIsPickedByATapAndStaysAwayForItsPeriod()
	{
		Start();
		hiddenGameObject daisy = Lying("daisy");
		Assert.NotNull(Lying("tulip"));
		// No entity stands within one unit of the daisy (squared distance under 1), so the tap
		// reaches the flower itself.
		Assert.DoesNotContain(PlayerEntities.getEnteties(), e => Vector3.SqrMagnitude(e.transform.position - daisy.transform.position) < 1);
		TapOn(daisy.gameObject);
		Assert.Equal(1, PlayerItems.itemCount("petal"));
		Assert.Null(Control.currentTarget);
		// A second later the picked flower is gone and its entry is in serialized, so the next
		// Start leaves it out while the tulip stays.
		Run(1);
		Assert.True(daisy == null);
		Assert.Contains("\"daisy\"", FlowersProcessor.serialized);
		new Host(TextWriter.Null).Execute("key Escape");
		scene.Dispose();

		Start();
		Assert.Null(Lying("daisy"));
		Assert.NotNull(Lying("tulip"));
		// Each flower's value is a time: the daisy's is one second past, so it grows again, and
		// the tulip's is a minute ahead, so it stays away.
		FlowersProcessor.serialized = "{\"daisy\":\"" + (Clocks.time - 1) + "\",\"tulip\":\"" + (Clocks.time + 60) + "\"}";
		FlowersProcessor.instance.generate();
		Assert.NotNull(Lying("daisy"));
		Assert.Null(Lying("tulip"));
		FlowersProcessor.killAll();
		// With minLevel raised to 3, generate no longer places the daisy.
		FlowersProcessor.instance.minLevel = 3;
		FlowersProcessor.instance.generate();
		Assert.Null(Lying("daisy"));
	}

	[Fact]
	public void HintPriceGrowsWithTheHintsUsed()
	{
		Start();
		Run(0.1f);
		HOContainer panel = HiddenObjectProcessor.Instance.panel;
		string[] prices = new string[6];
		for (int used = 0; used < 6; used++)
		{
			// The panel is initialised again for each hintCount: 0 and 1 used cost 3, then 6, 12,
			// and from 4 on 16.
			HiddenObjectProcessor.hintCount = used;
			panel.Init(HiddenObjectProcessor.Instance.recipe);
			prices[used] = panel.hoButtons[1].rubyCnt.text;
		}
		Assert.Equal(new[] { "3", "3", "6", "12", "16", "16" }, prices);
	}

	[Fact]
	public void HiddenObjectsAreFoundByTapOrPaidHintAndGiveTheRecipe()
	{
		Start();
		Run(0.1f);
		HOContainer panel = HiddenObjectProcessor.Instance.panel;
		Assert.Equal("jam", panel.hoButtons[0].item.spriteName);
		Assert.Equal("jar", panel.hoButtons[1].item.spriteName);
		Assert.False(panel.hoButtons[1].okIcon.gameObject.activeSelf);

		TapOn(Lying("jar").gameObject);
		Assert.True(panel.hoButtons[1].okIcon.gameObject.activeSelf);

		Vector3 sugar = Lying("sugar").transform.position;
		// Two presses of slot 2 cost 3 coins in all (250 to 247), and a second later the camera
		// has moved to the sugar's x.
		new Host(TextWriter.Null).Execute("press HOSlot2");
		new Host(TextWriter.Null).Execute("press HOSlot2");
		Assert.Equal(247, PlayerItems.itemCount("coin"));
		Run(1);
		Assert.True(panel.hoButtons[2].okIcon.gameObject.activeSelf);
		Assert.Equal(sugar.x, Camera.main.transform.position.x, 3);

		// With 3 coins left, the slot 3 hint can't be paid: the bank opens with the source "Hidden
		// Object" and no coins are taken.
		PlayerItems.RemoveItem("coin", 244, null, "test");
		new Host(TextWriter.Null).Execute("press HOSlot3");
		Assert.True(GUID.instance.Bank.visible);
		Assert.Equal("Hidden Object", BankWindow.from);
		Assert.Equal(3, PlayerItems.itemCount("coin"));

		TapOn(Lying("spoon").gameObject);
		Assert.Equal(1, PlayerItems.itemCount("jam"));
		// The last find gives the jam and sets timeStatus below zero; two seconds on, the jam slot
		// shows a countdown just under an hour.
		Assert.True(HiddenObjectProcessor.timeStatus < 0);
		Run(2.1f);
		Assert.Matches("^59:5[0-9]$", panel.hoButtons[0].rubyCnt.text);
	}
}
