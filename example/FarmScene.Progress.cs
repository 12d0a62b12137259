using UnityEngine;

public partial class FarmScene
{
	/// <summary>
	/// The level-up window (its tween, the rows of new items, close button, share box, login button and labels),
	/// the bank's buy buttons, and the achievements with their settings and the platform's list of them.
	/// </summary>
	partial void BuildProgress()
	{
		LUWindow window = Add<LUWindow>("LevelUpWindow", gui);
		LUWindowTween tween = window.gameObject.AddComponent<LUWindowTween>();
		tween.RotateContainer = Add<Transform>("Rotate", window.transform);
		tween.FrameContainer = Add<Transform>("Frame", window.transform);
		Transform body = tween.RotateContainer;
		window.levelName = Label("LevelName", tween.FrameContainer);
		window.congrats = Label("Congrats", tween.FrameContainer);
		window.reward = Label("Reward", body);
		window.coinBonus = Label("CoinBonus", body);
		window.rubyBonus = Label("RubyBonus", body);
		window.newstuff = Label("NewStuff", body);
		window.checker = Add<UICheckbox>("ShareBox", body);
		window.share = Label("ShareLabel", window.checker.transform);
		ButtonClick login = Add<ButtonClick>("LoginButton", body);
		login.clickAction = Achives.Connect;
		window.loginButton = login.gameObject;
		window.connect = Label("ConnectLabel", login.transform);
		window.close = Label("CloseLabel", Add<LUPCloseButton>("LevelUpClose", body).transform);

		LUItem item = Add<LUItem>("NewItem", null);
		item.sprite = Add<UISprite>("Icon", item.transform);
		item.info = Label("Count", item.transform);
		item.newSprite = Add<UISprite>("NewBadge", item.transform);
		EngineHost.MakePrefab(item.gameObject);
		window.cont = Add<LUItemsContainer>("NewItems", body);
		window.cont.Part1 = Add<LUContainerPart>("Row1", window.cont.transform);
		window.cont.Part2 = Add<LUContainerPart>("Row2", window.cont.transform);
		window.cont.Part1.LUItemPrefab = window.cont.Part2.LUItemPrefab = item;
		window.cont.Part1.transform.localPosition = new Vector3(0, 100, 0);
		window.cont.Part2.transform.localPosition = new Vector3(0, -100, 0);
		guid.levelUpWindow = window;
		hidden.Add(window.gameObject);

		Add<ButtonClick>("BuyRubies", guid.Bank.transform).clickAction = delegate { guid.Bank.buy("rubies_10"); };
		Add<ButtonClick>("BuyCoins", guid.Bank.transform).clickAction = delegate { guid.Bank.buy("coins_500"); };

		// Under the HUD, which the game turns on once the profile has loaded: Achives starts after the saved sign-in.
		Add<Achives>("Achievements", hud).settings = Resources.Load<TextAsset>("achievements");
		EngineHost.AddAchievement("ach_stone", 10);
		EngineHost.AddAchievement("ach_apple", 20);
		EngineHost.AddAchievement("ach_orchard", 1);
	}
}
