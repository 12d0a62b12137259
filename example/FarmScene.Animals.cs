using System.Linq;
using UnityEngine;

public partial class FarmScene
{
	/// <summary>
	/// The docks of wild animals: a hive whose bee ripens fruit (in the default layout), a stable whose unicorn
	/// revives dead trees and a lodge whose beaver clears snags; the animal windows, the timer bar's speed-up button
	/// and the speed-up story quest.
	/// </summary>
	partial void BuildAnimals()
	{
		prefabs.Add(Dock("Hive", "Bee", EntityTypes.FRUIT, AnimationSituation.SPEEDUP, PlaintState.READY, 7200, false));
		prefabs.Add(Dock("Stable", "Unicorn", EntityTypes.DEADPLANT, AnimationSituation.RESURRECT, PlaintState.NONE, 1800, true));
		prefabs.Add(Dock("Lodge", "Beaver", EntityTypes.TREE, AnimationSituation.DESTROY, PlaintState.READY, 600, false));
		control.animalHelp.label = Label("Help", control.animalHelp.transform);
		control.animalHint.label = Label("Hint", control.animalHint.transform);
		Add<SpeedUpClick>("SpeedUp", control.timerBar.transform).transform.localPosition = new Vector3(60, 0, 0);
		StoryList story = game.GetComponent<StoryList>();
		story.questNames = story.questNames.Concat(new[] { "speedUp" }).ToArray();
	}

	/// <summary>
	/// A dock whose animal works while the dock's state "work" grows; after a job both rest, the animal's rest
	/// timing the pair. The animal is on no layer that rays look for, and has a bubble that starts hidden.
	/// </summary>
	GameObject Dock(string name, string animalName, EntityTypes target, AnimationSituation action, PlaintState rest, int restTime, bool dragDelay)
	{
		string view = name.ToLower(), animalView = animalName.ToLower();
		EntityAnimalDock dock = Entity<EntityAnimalDock>(name, prefabRoot, State("work", PlaintState.GROW, view), State("rest", rest, view + "_rest"));
		dock.gameObject.layer = ChildClickableLayer;
		dock.affectingEntity = target;
		dock.affectAction = action;
		dock.states[0].nextState = "rest";
		dock.states[1].nextState = "work";

		EntityWildAnimal animal = Entity<EntityWildAnimal>(animalName, dock.transform, State("work", PlaintState.GROW, animalView),
			State("rest", PlaintState.NONE, animalView + "_sleep"), State("DRAG", PlaintState.NONE, animalView + "_fly"));
		animal.gameObject.layer = 0;
		animal.dragDelay = dragDelay;
		animal.states[1].timer = restTime;
		animal.states[1].nextState = "work";
		animal.states[1].icon = "sleep";
		foreach (EntityStateType state in animal.states)
			state.situations[0].animation = AnimationType.FRAME;
		// Clips shorter than the half second between timer checks (each replays the view), so that they end.
		LibUniSWF.SpriteSheet sheet = animal.texturedObject.GetComponent<LibUniSWF.SpriteSheet>();
		sheet.lengths = sheet.lengths.Select(length => 0.4f).ToArray();
		animal.texturedObject.AddComponent<SpriteRenderer>();
		Bage bage = animal.gameObject.AddComponent<Bage>();
		bage.needBack = Add<SpriteRenderer>("Bubble", animal.transform).gameObject;
		bage.needIcon = Add<UISprite>("Need", animal.transform);
		bage.needBack.SetActive(false);
		bage.needIcon.gameObject.SetActive(false);
		return dock.gameObject;
	}
}
