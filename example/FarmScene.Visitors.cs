using UnityEngine;

public partial class FarmScene
{
	/// <summary>
	/// The visitors, each walking in from the edge of the farm along its path, the wharf the tourist hands its task
	/// to (a four-hour task that pays coins and experience), the quest window's contents and the last-seed question.
	/// </summary>
	partial void BuildVisitors()
	{
		Visitor<EntityMOB>("Farmer", new Vector3(-5, 0, 12), new Vector3(1, 0, 12));
		Visitor<EntityTourist>("Tourist", new Vector3(10, 0, -5), new Vector3(9, 0, 1));
		EntityWharf wharf = Entity<EntityWharf>("Wharf", prefabRoot, State("wharf", PlaintState.NONE, "wharf"), State("task", PlaintState.NONE, "wharf_task"));
		wharf.WhoAmI = EntityTypes.BUILDING;
		wharf.states[0].nextState = "task";
		wharf.states[1].nextState = "wharf";
		wharf.states[1].timer = 14400;
		wharf.states[1].dropItems = new EntityDropItem[] { Drop("coin", 30, 40), Drop("experience", 10, 12) };
		prefabs.Add(wharf.gameObject);

		QuestWindow quest = GameObject.Find("QuestWindow").GetComponent<QuestWindow>();
		quest.item = Hint("QuestItem", quest.transform);
		quest.itemName = Label("Item", quest.transform);
		quest.reward = Label("Reward", quest.transform);
		quest.give = Add<ButtonClick>("QuestGive", quest.transform);

		guid.lastSeedWindow = Add<GameWindow>("LastSeedWindow", gui);
		guid.lastSeedLabel = Label("LastSeedText", guid.lastSeedWindow.transform);
		guid.lastSeedYes = Add<ButtonClick>("LastSeedYes", guid.lastSeedWindow.transform);
		guid.lastSeedNo = Add<ButtonClick>("LastSeedNo", guid.lastSeedWindow.transform);
		hidden.Add(guid.lastSeedWindow.gameObject);
	}

	/// <summary>
	/// A visitor walks in ("start"), waits asking for goods, strolling about, until paid in coins ("wait"; each
	/// request sets the amount) and walks back ("back"); its need bubble is a sprite over a background.
	/// </summary>
	T Visitor<T>(string name, params Vector3[] path) where T : EntityBase
	{
		string view = name.ToLower();
		T visitor = Entity<T>(name, world, State("start", PlaintState.NONE, view + "_walk"), State("wait", PlaintState.EMPTY, view), State("back", PlaintState.NONE, view + "_walk"));
		visitor.transform.position = path[0];
		visitor.states[0].AutoChangeType = changeViewType.MOVING;
		visitor.states[1].nextState = "back";
		visitor.states[1].dropItems = new EntityDropItem[] { Drop("coin", 1, 1) };
		visitor.states[1].AutoChangeType = changeViewType.RANDOM;
		SituationView stand = visitor.states[1].situations[0];
		stand.situation = AnimationSituation.NONE;
		stand.animation = AnimationType.SITUATION;
		stand.AutoUseChance = 50;
		stand.PlayTime = 2;
		SituationView stroll = new SituationView();
		stroll.situation = AnimationSituation.RANDOMMOVE;
		stroll.AutoUseChance = 50;
		stroll.views = new PercentView[] { new PercentView() };
		stroll.views[0].name = view + "_walk";
		visitor.states[1].situations = new SituationView[] { stand, stroll };
		visitor.states[2].AutoChangeType = changeViewType.MOVINGBACK;
		visitor.gameObject.AddComponent<Pather>().waypoints = path;
		visitor.gameObject.AddComponent<RandomMove>();
		Bage bage = visitor.gameObject.AddComponent<Bage>();
		bage.needIcon = Add<UISprite>("NeedIcon", visitor.transform);
		bage.needBack = Add<Renderer>("NeedBack", visitor.transform).gameObject;
		return visitor;
	}
}
