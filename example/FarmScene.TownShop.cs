/*
 * Builds the town shop entity, the delivery car and the town shop window. The shop is parented by
 * looking up the "Sections" object by name, so Build must already have created it. The car and the
 * window are stored on guid. The window goes into woken, so Build leaves it active through
 * EndScene and hides it afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class FarmScene
{
	/// <summary>
	/// The town shop (a part of the town's Sections, which save it), the delivery car and the town shop window.
	/// </summary>
	partial void BuildTownShop()
	{
		// The shop cycles sleep to sell to ready. Ready and broken keep the default from State,
		// which is their own name, so they stay put until something else changes them.
		EntityShop shop = Entity<EntityShop>("Shop", GameObject.Find("Sections").transform, State("sleep", PlaintState.EMPTY, "shop"), State("sell", PlaintState.GROW, "shop_sell"), State("ready", PlaintState.READY, "shop_ready"), State("broken", PlaintState.BROKEN, "shop_broken"));
		shop.WhoAmI = EntityTypes.BUILDING;
		shop.ID = 9;
		shop.transform.position = new Vector3(12, 0, 2);
		shop.states[0].nextState = "sell";
		shop.states[1].nextState = "ready";
		// Only the sell state gets a timer here.
		shop.states[1].timer = 60;
		shop.myGoods = new string[] { "corn", "wheat", "cabbage", "beet", "apple", "egg" };
		shop.lastSet = new List<ItemPrice>();
		GameObject mark = Add<Transform>("coinMark", shop.transform).gameObject;
		// These two clip names belong to the coin mark's own sheet. They are not among the
		// entity's view clips.
		mark.AddComponent<LibUniSWF.SpriteSheet>().animations = new string[] { "tableReady", "tableSleep" };
		shop.coinMark = mark.AddComponent<SpriteSheetMovieClipBehaviour>();

		// The car's wait state keeps itself as next state. Go leads to back, and back leads to
		// wait.
		EntityCar car = Entity<EntityCar>("Car", world, State("wait", PlaintState.NONE, "car"), State("go", PlaintState.GROW, "car_go"), State("back", PlaintState.GROW, "car_back"));
		car.transform.position = new Vector3(6, 0, 1);
		car.states[1].nextState = "back";
		car.states[2].nextState = "wait";
		// Both moving states share a timer of 10.
		car.states[1].timer = car.states[2].timer = 10;
		guid.Car = car;

		TownShop window = Add<TownShop>("TownShopWindow", gui);
		window.goods = new ButtonClick[3];
		for (int i = 0; i < window.goods.Length; i++)
		{
			window.goods[i] = Add<ButtonClick>("Good" + i, window.transform);
			window.goods[i].label = Label("Label", window.goods[i].transform);
		}
		guid.townShopWindow = window;
		// Kept active until after EndScene, then hidden by Build.
		woken.Add(window.gameObject);
	}
}
