/*
 * Builds in code the object tree of a farm scene. It starts a GameServer over a profile folder and
 * points Profile at it. It then creates the camera, UI root and HUD, player, world colliders,
 * Control with its layer masks, the GUID windows, and the game object with its processors. After
 * that it calls the six partial Build methods, which read the fields set earlier. Prefabs gathered
 * by Prefabs() and the partial builds are made prefabs and handed to Entities. Windows are
 * deactivated in two passes, before and after EndScene. Start chains Build and WaitLoaded, Dispose
 * stops the server, and Copy is a separate recursive folder copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// What the Unity scene file would hold: every object the game reaches, with its inspector values, the entity
/// prefabs, and the profile server stand-in the game loads from (started over a folder of profiles).
/// </summary>
public partial class FarmScene : IDisposable
{
	/// <summary>
	/// Layer numbers. Control's masks shift 1 by them, so ground is 1 &lt;&lt; 8 = 256 and
	/// child-clickable is 1 &lt;&lt; 10 = 1024.
	/// </summary>
	public const int GroundLayer = 8, ClickableLayer = 9, ChildClickableLayer = 10, CatchLayer = 11;

	/// <summary>
	/// These fields stay null until Build sets them, and the partial builds rely on them.
	/// </summary>
	public GameServer server;
	public Transform gui, hud, world, prefabRoot;
	public GUID guid;
	public Control control;
	public GameObject game;
	/// <summary>
	/// Entity prefabs (made templates and handed to Entities at the end of the build), objects that start hidden,
	/// and objects hidden once they have woken (windows found through their instance).
	/// </summary>
	List<GameObject> prefabs = new List<GameObject>(), hidden = new List<GameObject>(), woken = new List<GameObject>();

	// The parts of the scene that each group of jobs adds, in files of their own.
	partial void BuildVisitors();
	/// <summary>
	/// A partial method with no implementing declaration is removed together with its calls, so
	/// Build still compiles if one of these parts is absent.
	/// </summary>
	partial void BuildTownShop();
	partial void BuildAnimals();
	partial void BuildProgress();
	partial void BuildHiddenObjects();
	partial void BuildParts();

	/// <summary>
	/// Builds the scene over the profiles in folder for the player playerId and runs it until the farm has loaded.
	/// </summary>
	public static FarmScene Start(string folder, string playerId = "player1")
	{
		// The returned scene owns the running server, so the caller disposes it to stop that
		// server.
		FarmScene scene = new FarmScene();
		scene.Build(folder, playerId);
		scene.WaitLoaded();
		return scene;
	}

	/// <summary>
	/// Runs frames until a farm has finished loading (or 10 s of game time have passed), then the two frames in
	/// which the game's start asks the server for a profile tied to this device, as a player sees the farm only
	/// after them.
	/// </summary>
	public void WaitLoaded()
	{
		// At most 300 steps of 1/30 s, which is 10 s of game time. The loop ends early once
		// Profile.Loaded turns true.
		for (int i = 0; i < 300 && !Profile.Loaded; i++)
			EngineHost.Step(1f / 30f);
		// These two steps run even when the loop ran out without the farm loading.
		EngineHost.Step(1f / 30f);
		EngineHost.Step(1f / 30f);
	}

	public void Dispose()
	{
		// Valid only after Build has set server; before that, server is null.
		server.Stop();
	}

	public void Build(string folder, string playerId)
	{
		// Profile and Game settings below are static, so each Build assigns them again.
		EngineHost.Reset();
		server = new GameServer(folder);
		// Profile.Server takes whatever Start returns, and ServerURL is the path asked of it.
		Profile.Server = server.Start();
		Profile.ServerURL = "/profile";
		Game.gameName = "farm";
		Game.freeSpeedUpTime = 60;

		// Objects are created between BeginScene and EndScene. The woken windows stay active
		// across EndScene and are hidden only after it.
		EngineHost.BeginScene();
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		// Placed 20 units above the middle of the ground box at x 10, z 10.
		camera.transform.position = new Vector3(10, 20, 10);
		camera.AddComponent<Camera>();
		camera.AddComponent<IsoCameraZoom>();
		camera.AddComponent<AudioSource>();
		SoundControl sound = camera.AddComponent<SoundControl>();
		sound.music = new AudioClip[] { Clip("music") };
		sound.coinSound = Clip("coin");
		sound.expSound = Clip("experience");
		sound.buttonSound = Clip("button");
		sound.buildSound = Clip("build");

		gui = new GameObject("UI Root").transform;
		gui.gameObject.AddComponent<UIRoot>();
		// Kept for Mage, which receives it further down.
		Camera guiCamera = Add<Camera>("GUI Camera", gui);
		hud = Add<UIAnchor>("HUD", gui).transform;

		GameObject player = new GameObject("Player");
		player.AddComponent<Player>();
		PlayerExperience experience = player.AddComponent<PlayerExperience>();
		experience.types = ExperienceTable();
		player.AddComponent<PlayerItems>();
		player.AddComponent<PlayerEntities>();

		world = Add<Scene>("Scene", null).transform;
		// Centred at x 10, z 10 with scale 60, the ground spans -20 to 40 on both axes. Rays for
		// both groundMask and moveMask hit this box.
		Box(Add<Transform>("Ground", world).gameObject, new Vector3(10, -0.1f, 10), new Vector3(60, 0.1f, 60), GroundLayer);
		Terrains terrains = Add<Terrains>("Terrains", world);
		for (int i = 0; i < 2; i++)
			Box(Add<closedTerrain>("Territory" + i, terrains.transform).gameObject, new Vector3(10 + 20 * i, 0, 10), new Vector3(20, 0.1f, 20), GroundLayer);
		// Spans z 23 to 29, north of the territories, on the clickable layer.
		Box(Add<Section>("NorthSection", Add<Sections>("Sections", world).transform).gameObject, new Vector3(10, 0, 26), new Vector3(20, 0.2f, 6), ClickableLayer);
		// Found by name right after creation, while still active, to set its level to 5.
		GameObject.Find("NorthSection").GetComponent<Section>().level = 5;
		Box(Add<DeskBuilding>("Board", world).gameObject, new Vector3(18, 0, 14), Vector3.one, ClickableLayer);
		EntityStorage storage = Entity<EntityStorage>("Storage", world, State("storage", PlaintState.NONE, "storage"));
		// Three materials, each with price 0.
		storage.needMaterials = new ItemPrice[] { new ItemPrice("wood", 0), new ItemPrice("stone", 0), new ItemPrice("metal", 0) };
		storage.transform.position = new Vector3(4, 0, 4);
		Entity<EntityMailBox>("MailBox", world, State("mailbox", PlaintState.NONE, "mailbox"), State("gift", PlaintState.NONE, "mailbox_gift")).transform.position = new Vector3(2, 0, 8);

		control = Add<Control>("Control", null);
		// affectMask uses the clickable layer. The docks sit on the child-clickable layer and are
		// reached through childClickableMask.
		control.groundMask = 1 << GroundLayer;
		control.clickableMask = 1 << ClickableLayer;
		control.childClickableMask = 1 << ChildClickableLayer;
		control.catchMask = 1 << CatchLayer;
		control.moveMask = 1 << GroundLayer;
		control.affectMask = 1 << ClickableLayer;
		SeedMenuContainer seedMenu = Add<SeedMenuContainer>("SeedMenu", hud);
		seedMenu.transform.localPosition = new Vector3(480, 20, 0);
		control.plantMenu = seedMenu.gameObject;
		// Made with no parent and turned into a prefab only once its icon child exists.
		seedMenu.itemPrefab = Add<GardenBedItem>("SeedItem", null);
		seedMenu.itemPrefab.icon = Add<UISprite>("Icon", seedMenu.itemPrefab.transform);
		EngineHost.MakePrefab(seedMenu.itemPrefab.gameObject);
		control.taskMenu = Add<TaskMenu>("TaskMenu", hud);
		control.taskMenu.label = Label("Task", control.taskMenu.transform);
		control.taskMenu.transform.localPosition = new Vector3(480, 740, 0);
		control.animalHelp = Add<AnimalHelp>("AnimalHelp", hud);
		control.animalHint = Add<AnimalHint>("AnimalHint", hud);
		control.timerBar = Add<TimerBar>("TimerBar", hud);
		control.timerBar.gameObject.AddComponent<TimeBarTween>();
		control.timerBar.timeLabel = Label("TimeLeft", control.timerBar.transform);
		control.timerBar.priceLabel = Label("Price", control.timerBar.transform);

		guid = Add<GUID>("GUID", gui);
		guid.coinLabel = Label("Coins", hud);
		guid.rubyLabel = Label("Rubies", hud);
		// The same SeedMenuContainer that Control holds as plantMenu.
		guid.seedMenu = control.plantMenu.GetComponent<SeedMenuContainer>();
		guid.BgFill = Add<UIFilledSprite>("BgFill", gui);
		guid.hintWindow = Add<GameWindow>("HintWindow", gui);
		guid.messageWindow = MessageWindow();
		guid.bonusWindow = Add<DailyBonusWindow>("DailyBonusWindow", gui);
		guid.friendsMenu = Add<FriendsMenu>("FriendsMenu", gui);
		guid.friendsMenu.buttons = new ButtonClick[3];
		for (int i = 0; i < guid.friendsMenu.buttons.Length; i++)
		{
			guid.friendsMenu.buttons[i] = Add<ButtonClick>("Friend" + i, guid.friendsMenu.transform);
			guid.friendsMenu.buttons[i].label = Label("Name", guid.friendsMenu.buttons[i].transform);
		}
		guid.buyTerrWND = Add<GameWindow>("TerrainWindow", gui);
		guid.terrainLabel = Label("Territory", guid.buyTerrWND.transform);
		guid.repairWindow = Add<GameWindow>("RepairWindow", gui);
		guid.repairLabel = Label("Repair", guid.repairWindow.transform);
		guid.presents = Add<GameWindow>("PresentsWindow", gui);
		GameWindow chestWindow = Add<GameWindow>("ChestWindow", gui);
		GameWindow friendQuests = Add<GameWindow>("FriendQuestWindow", gui);
		guid.Bank = Add<BankWindow>("BankWindow", gui);
		guid.Bank.title = Label("BankTitle", guid.Bank.transform);
		Store store = Add<Store>("StoreWindow", gui);
		store.upgradeButton = Add<ButtonClick>("StoreOpenUpgrade", store.transform);
		// These four windows stay active through EndScene. BuildVisitors can therefore find
		// QuestWindow by name, since GameObject.Find returns only active objects.
		woken.AddRange(new GameObject[] { store.gameObject, Add<Board>("BoardWindow", gui).gameObject, Add<Shop>("ShopWindow", gui).gameObject, Add<QuestWindow>("QuestWindow", gui).gameObject });
		guid.loadNetProfileWindow = Add<GameWindow>("LoadNetProfileWindow", gui);
		guid.loadNetProfileYes = Add<ButtonClick>("LoadNetProfileYes", guid.loadNetProfileWindow.transform);
		guid.loadNetProfileNo = Add<ButtonClick>("LoadNetProfileNo", guid.loadNetProfileWindow.transform);
		guid.hintItems = new HintItem[3];
		for (int i = 0; i < guid.hintItems.Length; i++)
			guid.hintItems[i] = Hint("Need" + i, guid.hintWindow.transform);
		StoreInc storeInc = Add<StoreInc>("StoreIncWindow", gui);
		storeInc.capacityLabel = Label("Capacity", storeInc.transform);
		storeInc.nextCapacityLabel = Label("NextCapacity", storeInc.transform);
		storeInc.materials = new HintItem[3];
		for (int i = 0; i < storeInc.materials.Length; i++)
			storeInc.materials[i] = Hint("Material" + i, storeInc.transform);
		storeInc.upgradeButton = Add<ButtonClick>("StoreUpgrade", storeInc.transform);
		guid.facedQList = Add<FacedQuestList>("QuestList", hud);
		guid.facedQList.lines = new UILabel[] { Label("Quest0", guid.facedQList.transform), Label("Quest1", guid.facedQList.transform) };
		guid.DropContainer = Add<DropContainer>("Drops", hud);
		// Built without a parent, given its UISprite, then made a prefab.
		guid.DropContainer.dropPrefab = Add<DropSprite>("DropSprite", null);
		guid.DropContainer.dropPrefab.gameObject.AddComponent<UISprite>();
		EngineHost.MakePrefab(guid.DropContainer.dropPrefab.gameObject);

		ExpBar bar = Add<ExpBar>("ExpBar", hud);
		bar.Fill = Add<UISprite>("Fill", bar.transform);
		bar.expLabel = Label("Experience", bar.transform);
		bar.levelLabel = Label("Level", bar.transform);
		bar.FillMinWidth = 20;
		// The fill's width ranges from 20 to 420.
		bar.FillMaxWitdh = 420;
		DragButton friendsButton = Add<DragButton>("DragButton", hud);
		friendsButton.icon = Add<UISprite>("Icon", friendsButton.transform);
		friendsButton.icon.spriteName = "but_ico_friends";
		Add<DragRotateBar>("DragRotateBar", hud);

		preloader loader = Add<preloader>("Preloader", gui);
		loader.texture = Add<UITexture>("Splash", loader.transform);
		// The preloader is handed the HUD's anchor.
		loader.disabling = new UIAnchor[] { hud.GetComponent<UIAnchor>() };

		game = new GameObject("Game");
		game.AddComponent<NetworkProfile>();
		game.AddComponent<Profile>().defaultEntities = Resources.Load<TextAsset>("entities");
		game.AddComponent<WrapperBase>().playerId = playerId;
		// friendQuests is also in the list deactivated before EndScene.
		game.AddComponent<Friends>().questWindow = friendQuests;
		Entities entities = game.AddComponent<Entities>();
		// Created before Prefabs() and the partial builds, which parent prefabs to it.
		prefabRoot = new GameObject("Prefabs").transform;
		Prefabs();
		game.AddComponent<StoryList>();
		game.AddComponent<Gifts>();
		FlowersProcessor flowers = game.AddComponent<FlowersProcessor>();
		// Empty here; BuildHiddenObjects replaces it with the flower settings.
		flowers.flowerSettings = new flowerSetting[0];
		Chestprocessor chests = game.AddComponent<Chestprocessor>();
		chests.window = chestWindow;
		chests.reward = new ItemPrice("coin", 20);
		chests.chestPrefab = Add<chestObject>("ChestPrefab", null);
		// Same unit clickable box at the origin that Entity gives every entity.
		Box(chests.chestPrefab.gameObject, Vector3.zero, Vector3.one, ClickableLayer);
		EngineHost.MakePrefab(chests.chestPrefab.gameObject);
		Mage mage = game.AddComponent<Mage>();
		mage.mainCamera = camera.GetComponent<Camera>();
		mage.GUICamera = guiCamera;
		mage.loader = loader;
		// Added after every other component on this object.
		game.AddComponent<Game>();

		// These need what is built above: StoryList, control.timerBar, guid.Bank,
		// FlowersProcessor, the Sections object and the HUD children found by name. Visitors and
		// Animals also append to prefabs.
		BuildVisitors();
		BuildTownShop();
		BuildAnimals();
		BuildProgress();
		BuildHiddenObjects();
		BuildParts();
		// Every prefab, including those from the partial builds, becomes a prefab before Entities
		// receives the array. Anything added to prefabs after this line never reaches Entities.
		foreach (GameObject prefab in prefabs)
			EngineHost.MakePrefab(prefab);
		entities.prefabs = prefabs.ToArray();

		// The array holds Components, so plantMenu, a GameObject, is passed through its transform.
		foreach (Component window in new Component[] { guid.Bank, guid.buyTerrWND, guid.repairWindow, guid.presents, chestWindow, friendQuests, guid.BgFill, guid.hintWindow, guid.messageWindow, guid.bonusWindow, guid.friendsMenu, guid.loadNetProfileWindow, control.plantMenu.transform, control.taskMenu, control.animalHelp, control.animalHint, control.timerBar })
			window.gameObject.SetActive(false);
		// Filled by the partial builds, for example the level-up, wharf reward and last-seed
		// windows.
		foreach (GameObject go in hidden)
			go.SetActive(false);
		EngineHost.EndScene();
		// Windows found through their instance wake up once, then start hidden.
		storeInc.gameObject.SetActive(false);
		foreach (GameObject go in woken)
			go.SetActive(false);
	}

	/// <summary>
	/// Uses the same Rotate and Frame layout as the level-up window. The title sits on Frame, while
	/// the message and close button sit on Rotate.
	/// </summary>
	MessageWindow MessageWindow()
	{
		MessageWindow window = Add<MessageWindow>("MessageWindow", gui);
		LUWindowTween tween = window.gameObject.AddComponent<LUWindowTween>();
		tween.RotateContainer = Add<Transform>("Rotate", window.transform);
		tween.FrameContainer = Add<Transform>("Frame", window.transform);
		window.nameLabel = Label("Title", tween.FrameContainer);
		window.message = Label("Message", tween.RotateContainer);
		window.buttonName = Label("ButtonLabel", Add<CloseMessageWindow>("CloseButton", tween.RotateContainer).transform);
		return window;
	}

	static ExperienceType[] ExperienceTable()
	{
		List<ExperienceType> types = new List<ExperienceType>();
		List<string[]> rows = Tables.Read("experience");
		// Row 0 is skipped. Each later row gives experience from column 0 and a bonus price from
		// column 1, so a table of 3 rows yields 2 types and a table of one row yields an empty
		// array.
		for (int i = 1; i < rows.Count; i++)
		{
			ExperienceType type = new ExperienceType();
			type.experience = TableBase.GetInt(rows[i], 0);
			type.Bonus = TableBase.GetPrice(TableBase.GetCell(rows[i], 1));
			types.Add(type);
		}
		return types.ToArray();
	}

	/// <summary>
	/// The entity prefabs the layouts and profiles name.
	/// </summary>
	void Prefabs()
	{
		Transform root = prefabRoot;
		EntityHouse house = Entity<EntityHouse>("House", root, State("house", PlaintState.NONE, "house"));
		house.transform.position = new Vector3(8, 0, 8);
		prefabs.Add(house.gameObject);

		// Garbage passes no parent, so these two sit at the root rather than under prefabRoot.
		prefabs.Add(Garbage("Stone", EntityTypes.STONE, "pickaxe", Drop("stone", 1, 2), Drop("experience", 5, 5)).gameObject);
		prefabs.Add(Garbage("Snag", EntityTypes.TREE, "axe", Drop("wood", 2, 3), Drop("experience", 5, 5)).gameObject);

		EntityThrone throne = Entity<EntityThrone>("Throne", root, State("throne", PlaintState.READY, "throne"));
		throne.WhoAmI = EntityTypes.THRONE;
		// Takes 50 coins and drops one ruby.
		throne.states[0].requiredItems = new ItemPrice[] { new ItemPrice("coin", 50) };
		throne.states[0].dropItems = new EntityDropItem[] { Drop("ruby", 1, 1) };
		prefabs.Add(throne.gameObject);

		EntityTree tree = Entity<EntityTree>("AppleTree", root, State("tree", PlaintState.NONE, "tree"), State("dead", PlaintState.READY, "tree_dead"), State("cut", PlaintState.HARVEST, "tree_cut"));
		tree.itemName = "Apple";
		tree.states[0].countCanDrop = 6;
		// Dead leads to cut, which needs one axe. The tree state keeps itself as next state.
		tree.states[1].nextState = "cut";
		tree.states[1].dropItems = new EntityDropItem[] { Drop("wood", 2, 3) };
		tree.states[1].icon = "axe";
		tree.states[2].requiredItems = new ItemPrice[] { new ItemPrice("axe", 1) };
		tree.states[2].situations[0].PlayTime = 0.5f;
		tree.leafs = Add<Transform>("leafs", tree.transform).gameObject;
		tree.clickMe = Add<clickIco>("help", tree.transform);
		for (int i = 0; i < 3; i++)
			Add<positioner>("place" + i, tree.transform).transform.localPosition = new Vector3(i * 0.3f - 0.3f, 1, 0);
		prefabs.Add(tree.gameObject);

		// The three fruit views follow the growth percentages set below, 50 for the middle and 100
		// for the ripe one. myBuilding "AppleTree" and the tree's itemName "Apple" name each
		// other's prefabs.
		EntityFruit apple = Entity<EntityFruit>("Apple", root, State("fruit", PlaintState.SOW, "apple_small", "apple_mid", "apple_ripe"), State("picked", PlaintState.HARVEST, "apple_picked"));
		apple.states[0].timer = 60;
		apple.states[0].nextState = "picked";
		apple.states[0].dropItems = new EntityDropItem[] { Drop("apple", 1, 2), Drop("experience", 2, 2) };
		apple.states[0].situations[0].animation = AnimationType.PERCENT;
		apple.states[0].situations[0].views[1].percent = 50;
		apple.states[0].situations[0].views[2].percent = 100;
		apple.states[0].icon = "basket";
		apple.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
		apple.myBuilding = "AppleTree";
		prefabs.Add(apple.gameObject);

		// An EntityTree acting as a garden bed. Each crop state requires one unit of that crop.
		EntityTree bed = Entity<EntityTree>("Bed", root, State("bed", PlaintState.EMPTY, "bed"), State("corn", PlaintState.NONE, "bed_corn"), State("wheat", PlaintState.NONE, "bed_wheat"));
		bed.aliveType = EntityTypes.GARDENBED;
		bed.states[1].requiredItems = new ItemPrice[] { new ItemPrice("corn", 1) };
		bed.states[2].requiredItems = new ItemPrice[] { new ItemPrice("wheat", 1) };
		prefabs.Add(bed.gameObject);

		EntityTree mill = Entity<EntityTree>("Mill", root, State("mill", PlaintState.EMPTY, "mill"), State("popcorn", PlaintState.NONE, "mill_popcorn"));
		mill.aliveType = EntityTypes.FACTORY;
		// Takes two corn, and the mill cannot be moved.
		mill.states[1].requiredItems = new ItemPrice[] { new ItemPrice("corn", 2) };
		mill.movable = false;
		prefabs.Add(mill.gameObject);

		EntityDecor mine = Entity<EntityDecor>("Mine", root, State("mine_broken", PlaintState.BROKEN, "mine_broken"));
		mine.WhoAmI = EntityTypes.MINE;
		prefabs.Add(mine.gameObject);

	}

	static EntityGarbage Garbage(string name, EntityTypes type, string tool, params EntityDropItem[] drops)
	{
		// Lowercased names: "Snag" gives states "snag" and "snag_cleared".
		EntityGarbage garbage = Entity<EntityGarbage>(name, null, State(name.ToLower(), PlaintState.READY, name.ToLower()), State(name.ToLower() + "_cleared", PlaintState.HARVEST, name.ToLower() + "_cleared"));
		garbage.WhoAmI = type;
		// Taken from states[1].name so the two can never disagree.
		garbage.states[0].nextState = garbage.states[1].name;
		garbage.states[0].dropItems = drops;
		garbage.states[0].icon = tool;
		// The cleared state requires one of the tool shown as the first state's icon.
		garbage.states[1].requiredItems = new ItemPrice[] { new ItemPrice(tool, 1) };
		return garbage;
	}

	/// <summary>
	/// An entity as its prefab holds it: a clickable box, and a child view whose sprite sheet has a clip (half a
	/// second long) for every view of its states.
	/// </summary>
	static T Entity<T>(string name, Transform parent, params EntityStateType[] states) where T : EntityBase
	{
		T entity = Add<T>(name, parent);
		entity.states = states;
		// states[0] is read here, so at least one state is required.
		entity.defaultState = states[0].name;
		GameObject view = Add<Transform>("view", entity.transform).gameObject;
		LibUniSWF.SpriteSheet sheet = view.AddComponent<LibUniSWF.SpriteSheet>();
		List<string> clips = new List<string>();
		// Collects every view name of every state in order, keeping duplicates. The apple's states
		// give apple_small, apple_mid, apple_ripe and apple_picked, each 0.5 s long.
		foreach (EntityStateType state in states)
			foreach (SituationView situation in state.situations)
				foreach (PercentView clip in situation.views)
					clips.Add(clip.name);
		sheet.animations = clips.ToArray();
		sheet.lengths = clips.ConvertAll(clip => 0.5f).ToArray();
		view.AddComponent<SpriteSheetMovieClipBehaviour>();
		entity.texturedObject = view;
		// Box resets position to the origin, so callers set the position after Entity returns.
		Box(entity.gameObject, Vector3.zero, Vector3.one, ClickableLayer);
		return entity;
	}

	static EntityStateType State(string name, PlaintState plaintState, params string[] views)
	{
		EntityStateType state = new EntityStateType();
		state.name = name;
		// A state with no explicit nextState leads back to itself.
		state.nextState = name;
		state.plaintState = plaintState;
		SituationView situation = new SituationView();
		situation.situation = AnimationSituation.DEFAULT;
		situation.animation = AnimationType.STATIC;
		// One STATIC default situation with one view per name given, in order.
		situation.views = new PercentView[views.Length];
		for (int i = 0; i < views.Length; i++)
		{
			situation.views[i] = new PercentView();
			situation.views[i].name = views[i];
		}
		state.situations = new SituationView[] { situation };
		return state;
	}

	static EntityDropItem Drop(string item, int min, int max)
	{
		EntityDropItem drop = new EntityDropItem(item);
		drop.minCount = min;
		drop.maxCount = max;
		return drop;
	}

	static void Box(GameObject go, Vector3 position, Vector3 size, int layer)
	{
		go.transform.position = position;
		go.transform.localScale = size;
		// The layer decides which Control mask finds the collider.
		go.layer = layer;
		go.AddComponent<Collider>();
	}

	static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	static HintItem Hint(string name, Transform parent)
	{
		HintItem hint = Add<HintItem>(name, parent);
		hint.sprite = Add<UISprite>("Icon", hint.transform);
		hint.count = Label("Count", hint.transform);
		hint.reqCount = Label("Required", hint.transform);
		return hint;
	}

	static UILabel Label(string name, Transform parent)
	{
		return Add<UILabel>(name, parent);
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		// Every GameObject already has a Transform, and Unity does not add a second, so the
		// existing one is returned.
		return typeof(T) == typeof(Transform) ? go.transform as T : go.AddComponent<T>();
	}

	public static void Copy(string source, string target)
	{
		// Recurses into every subfolder and overwrites files already in target: a/x and a/p/y
		// become b/x and b/p/y.
		Directory.CreateDirectory(target);
		foreach (string file in Directory.GetFiles(source))
			File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
		foreach (string dir in Directory.GetDirectories(source))
			Copy(dir, Path.Combine(target, Path.GetFileName(dir)));
	}
}
