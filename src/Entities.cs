/*
 * Holds the scene's entity prefabs and the static state used to rebuild a farm from JSON.
 * LoadEntities clears the ID lists, converts an old profile when flagged and instantiates every
 * saved entry. It then starts updateEntities, which waits two frames and loads the default entity
 * list in batches, skipping IDs already created or deleted. deletedIDS is written out as one
 * record with asset "del", and loading that record restores the list. Static methods read
 * instance, so Awake must run before them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class EntityType : ItemTypeBase
{
    public GameObject entityPrefab;
    public bool unpackable = false; //распаковывать коробку с объектом
    public EntityRecipeType[] recipes;
    public EntityStateType[] states;
}

[System.Serializable]
public class EntityRecipeType
{
    public ItemPrice item;
    public ItemPrice[] price; //required items list
    public float time; //time require for take in seconds
    public int requiredLevel;
}

[System.Serializable]
public class EntityPrefab
{
    public GameObject prefab;
    public Texture2D preview;
}

public class Entities : MonoBehaviour
{
    public GameObject[] prefabs;
	static Dictionary<string, int> prefNames;
    public static Entities instance;

    /// <summary>
    /// Snapshot of the scene's entities, refreshed by collectEnteties after PostLoader and after
    /// DestroyEntity once the profile is loaded.
    /// </summary>
    public static EntityBase[] allEnteties;
    /// <summary>
    /// canMake's cached result for lastLevel. Callers get this same list object, and it is refilled
    /// in place.
    /// </summary>
    static List<string> userItems = new List<string>();
    static int lastLevel = 0;

	/// <summary>
	/// IDs of default entities that must not be created. haveIDS holds IDs already instantiated
	/// during this load, and an ID in either list makes LoadEntity skip a default entry.
	/// </summary>
	public static List<int> deletedIDS = new List<int>();
	public static List<int> haveIDS = new List<int>();
	
	void Awake()
	{
	    instance = this;
	}

    public static void collectEnteties()
    {
        allEnteties = FindObjectsOfType<EntityBase>();
    }

	public static List<string> canMake(int pMaxLevel = 999)
    {
        // 999 means the player's level plus one, so level 4 becomes 5. The cache is used only when
        // it is not empty, so an empty result is rebuilt on every call.
        if (pMaxLevel == 999)
            pMaxLevel = Player.instance.level + 1;
        if (pMaxLevel == lastLevel && userItems.Count > 0)
            return userItems;
        userItems.Clear();
        for (int i = 0; i < instance.prefabs.Length; i++)
        {
            if (instance.prefabs[i] == null)
            {
                Debug.LogError("NULL PREFAB " + i);
                continue;
            }
            EntityBase _entity = instance.prefabs[i].GetComponent<EntityBase>();
            if (_entity == null) continue;
            string[] _production = _entity.getMyProduction(pMaxLevel);
            // Drops empty strings and duplicates and keeps the order in which products are first
            // seen.
            foreach (string product in _production)
                if (product != string.Empty && !userItems.Contains(product))
                    userItems.Add(product);

        }
	    lastLevel = pMaxLevel;
        return userItems;
    }

    public static List<string> getNewProduction(int pLevel)
    {
        List<string> _result = new List<string>();
        EntityBase _entity = null;
        foreach (GameObject prefab in instance.prefabs)
        {
            if (prefab != null)
            {
                _entity = prefab.GetComponent<EntityBase>();
                // Fruit entities are left out of this list.
                if (_entity != null && _entity.WhoAmI != EntityTypes.FRUIT)
                {
                    string[] _production = _entity.getNewProduction(pLevel);
                    foreach (string product in _production)
                        if (product != string.Empty && !_result.Contains(product))
                            _result.Add(product);
                }
            }
        }
        return _result;
    }

    /// <summary>
    /// An exact prefab name wins. Otherwise the first decor prefab with a state of that name is
    /// returned, or null if nothing matches.
    /// </summary>
    public static GameObject GetEntityPrefab(string prefabName)
    {
        foreach (GameObject entity in instance.prefabs)
            if (entity != null && entity.name == prefabName)
                return entity;

        EntityDecor _decor = null;
        foreach (GameObject entity in instance.prefabs)
        {
            if (entity != null)
            {
                _decor = entity.GetComponent<EntityDecor>();
                if (_decor != null)
                {
                    foreach (EntityStateType decorItem in _decor.states)
                        if (decorItem.name == prefabName)
                            return entity;
                }
            }
        }
        return null;
    }

    public static JSONObject Serialize()
    {
        string _dels = string.Empty;
        // Every ID gets a trailing comma, so 3 and 7 become "3,7,", and unSerialize drops the
        // empty last piece. A piece that is not an integer makes int.Parse throw.
        foreach (int _id in deletedIDS)
            _dels += _id.ToString() + ",";

        JSONObject jsonEntity = new JSONObject();
        jsonEntity.AddField("asset", "del");
        jsonEntity.AddField("ids", _dels);

        return jsonEntity;
    }

    public static void unSerialize(string pData)
    {
        deletedIDS.Clear();
        string[] _dels = pData.Split(',');
        foreach (string _id in _dels)
        {
            if (!string.IsNullOrEmpty(_id))
                deletedIDS.Add(int.Parse(_id));
        }
    }

	public static void addDel(int pID)
	{
		if (!deletedIDS.Contains(pID))
			deletedIDS.Add(pID);
	}

	public static bool hasCreatedOrDeleted(int pID)
	{
        if (deletedIDS.Contains(pID))
            return true;
        if (haveIDS.Contains(pID))
            return true;
        if (pID == 0)
            return false;
		return false;
	}

    public static void addHave(int pID)
    {
        if (!haveIDS.Contains(pID))
            haveIDS.Add(pID);
    }

    public static GameObject LoadEntity(JSONObject entityData, bool firstRun = false)
    {
		string _entityName = entityData.GetField("asset", null).str;
		#region EXIST FILTER
		// A "del" record carries no entity. It replaces deletedIDS and returns null.
		if (_entityName == "del")
		{
            unSerialize(entityData.GetStringField("ids"));
			return null;
		}

        int _id = entityData.HasField("ID") ? (int)entityData.GetField("ID", null).n : 0;
        // Saved entries (firstRun) are not filtered by ID, though prefabs with an EntityGarbage
        // component are dropped from them. Default entries are skipped when their ID was deleted
        // or already loaded from the save.
        if (!firstRun && hasCreatedOrDeleted(_id))
            return null;
        GameObject requiredEntity = GetEntityPrefab(_entityName);
		if (firstRun && requiredEntity != null)
		{
			EntityGarbage _isGarbage = requiredEntity.GetComponent<EntityGarbage>();
			if (_isGarbage != null)
				return null;
		}
        if (requiredEntity == null)
        {
            Debug.LogError("prefab " + _entityName + " not found!");
            return null;
        }
        // ID 0 is not recorded, so entries without an ID do not block later ones.
        if (_id != 0)
            addHave(_id);
		GameObject newEntity = (GameObject)Instantiate(requiredEntity);
        // Stripping the clone suffix keeps the instance name equal to the prefab name that
        // GetEntityPrefab matches.
        newEntity.name = newEntity.name.Replace("(Clone)", string.Empty);

        EntityBase newEntityBase = newEntity.GetComponent<EntityBase>();
        if (newEntityBase)
            newEntityBase.LoadParameters(entityData);
        return newEntity;
		#endregion
    }

    public void beforeLoad()
    {
        // Calls Awake again on each EntityBase already in the scene before loading.
        EntityBase[] _entities = FindObjectsOfType(typeof(EntityBase)) as EntityBase[];
        foreach (EntityBase entity in _entities)
        {
            if (entity != null && entity.gameObject != null)
                entity.Awake();
        }
    }

    public static void LoadEntities(JSONObject serializedEntities)
    {
        haveIDS.Clear();
        deletedIDS.Clear();
        instance.beforeLoad();
        // Old profiles are rewritten in place first, so their entries carry numeric IDs and X/Z
        // fields.
        if (Profile.oldProfile && serializedEntities != null)
            convert(serializedEntities);

        if (serializedEntities != null)
        {
            foreach (JSONObject entityData in serializedEntities.list)
            {
                if (entityData != null)
                    LoadEntity(entityData, true);
            }
        }

        // The coroutine runs on instance, so the default entities load over the following frames,
        // after this method returns.
        instance.StartCoroutine(updateEntities());
    }

    static public IEnumerator updateEntities()
    {
        yield return null;
        yield return null;
        int i = 0;
        JSONObject serializedEntities = new JSONObject(Profile.instance.defaultEntities.text);
        foreach (JSONObject entityData in serializedEntities.list)
        {
            LoadEntity(entityData);
            // Yields after every 17 entries: the check is true when i was 16, and then i starts
            // again at 0.
            if (i++ > 15)
            {
                i = 0;
                yield return null;
            }
        }
        // The loading flags are set only after every default entry is processed. PostLoader gets
        // the player's own account or the visited friend.
        NetworkProfile.Loading = false;
        Profile.Loaded = true;
        if (Profile.MyFarm)
            PostLoader(WrapperBase.myAcc);
        else
            PostLoader(Profile.curFriend);
        Game.DoGameLoaded();
    }

    public static void PostLoader(Friend pFriend)
    {
        // Runs once all entities exist, because attaching parents and registering mobs look them
        // up in the scene. Chests are placed only for a non-null friend, and
        // GetComponentsInChildren(true) also registers inactive mobs.
        EntityBase[] _pets = PlayerEntities.getEnteties();
        foreach (EntityBase _pet in _pets)
            _pet.AttachToParent();
        PlayerEntities.instance.renestPets = false;

        preloader.instance.hide();

        if (Terrains.instance)
            Terrains.instance.disableColliders();

        if (pFriend != null)
            Chestprocessor.instance.PlaceNewChests(pFriend);
        FlowersProcessor.instance.generate();
        EntityMOB[] mobInScene = Scene.instance.GetComponentsInChildren<EntityMOB>(true);
        foreach (EntityMOB mob in mobInScene)
            Mobs.addMob(mob);

        SpecialOffer.loaded();
        collectEnteties();
    }

    /// <summary>
    /// Rewrites an old saved list against the default list in four passes: match scenery, give IDs
    /// to other defaults, normalise IDs and positions, then remap parent references.
    /// </summary>
    private static void convert(JSONObject pData)
    {
        if (Profile.instance == null || Profile.instance.defaultEntities == null)
            return;

        JSONObject pDefaults = new JSONObject(Profile.instance.defaultEntities.text);
        Vector2 _tempPos = Vector2.zero;
        deletedIDS.Clear();
        Dictionary<string, int> trueIDS = new Dictionary<string, int>();

        // Each default Bush, Tree, Tree_small, Swamp, Stone or Snag is matched to a saved entry of
        // the same asset whose position lies within sqrMagnitude 0.1 (about 0.32 units). A match
        // removes the saved copy and keeps the ID off the deleted list. No match marks the default
        // ID as deleted.
        foreach (JSONObject obj2 in pDefaults.list)
        {
            if (obj2.HasField("asset"))
            {
                string _asset = obj2.GetField("asset", null).str;
                int _id = (int)obj2.GetField("ID", null).n;
                Vector2 _defPos = new Vector2();
                _defPos.x = obj2.GetField("X", null).n;
                _defPos.y = obj2.GetField("Z", null).n;
                switch (_asset)
                {
                    case "Bush":
                    case "Tree":
                    case "Tree_small":
                    case "Swamp":
                    case "Stone":
                    case "Snag":
                        JSONObject _equal = null;
                        foreach (JSONObject obj in pData.list)
                        {
                            if (obj.HasField("asset"))
                            {
                                _tempPos = Vector2.zero;
                                if (obj.HasField("positionX"))
                                    _tempPos.x = obj.GetField("positionX", null).n;
                                else if (obj.HasField("X"))
                                    _tempPos.x = obj.GetField("X", null).n;
                                if (obj.HasField("positionZ"))
                                    _tempPos.y = obj.GetField("positionZ", null).n;
                                else if (obj.HasField("Z"))
                                    _tempPos.y = obj.GetField("Z", null).n;

                                if (obj.GetField("asset", null).str == _asset)
                                {
                                    if ((_defPos - _tempPos).sqrMagnitude < 0.1f)
                                    {
                                        _equal = obj;
                                        break;
                                    }
                                }
                            }
                        }
                        if (_equal != null)
                        {
                            addHave(_id);
                            pData.list.Remove(_equal);
                        }
                        else
                            addDel(_id);
                        break;
                    default:
                        // Other assets give their default ID to the first saved entry of the same
                        // asset that has no numeric ID. That entry's string ID is kept in trueIDS
                        // under asset plus string, and Dictionary.Add throws if that key repeats.
                        foreach (JSONObject obj in pData.list)
                        {
                            if (obj.HasField("asset") && obj.GetField("asset", null).str == _asset)
                            {
                                var _checkID = obj.HasField("ID") ? (int)obj.GetField("ID", null).n : 0;
                                if (_checkID == 0)
                                {
                                    string _truID = obj.GetStringField("ID");
                                    if (!string.IsNullOrEmpty(_truID))
                                        trueIDS.Add(_asset + _truID, _id);
                                    obj.SetField("ID", _id);
                                    break;
                                }
                            }
                        }
                        break;
                }
            }
        }

        // Marks as deleted any default scenery whose ID was not matched. haveIDS is then cleared,
        // so matched defaults are still loaded later.
        foreach (JSONObject obj in pDefaults.list)
        {
            _tempPos = Vector2.zero;
            int _id = (int)obj.GetField("ID", null).n;
            string _asset = obj.GetField("asset", null).str;
            switch (_asset)
            {
                case "Bush":
                case "Tree":
                case "Tree_small":
                case "Swamp":
                case "Stone":
                case "Snag":
                    if (!haveIDS.Contains(_id))
                        addDel(_id);
                    break;
            }
        }
        haveIDS.Clear();

        foreach (JSONObject obj in pData.list)
        {
            if (obj != null)
            {
                int _id = obj.HasField("ID") ? (int)obj.GetField("ID", null).n : 0;
                string _asset = obj.GetField("asset", null).str;
                // Copies territoryNumber into terrID and gives entries still without a numeric ID
                // a fresh EntityBase.nextID. The position is stored as X and Z, taking positionX
                // and positionZ first.
                if (obj.HasField("territoryNumber"))
                    obj.AddField("terrID", (int)obj.GetField("territoryNumber", null).n);
                if (_id == 0)
                {
                    _id = EntityBase.nextID;
                    string _truID = obj.HasField("ID") ? obj.GetField("ID", null).str : string.Empty;
                    if (!string.IsNullOrEmpty(_truID))
                        trueIDS.Add(_asset + _truID, _id);
                    obj.SetField("ID", _id);
                }
                _tempPos = Vector2.zero;
                if (obj.HasField("positionX"))
                    _tempPos.x = obj.GetField("positionX", null).n;
                else if (obj.HasField("X"))
                    _tempPos.x = obj.GetField("X", null).n;
                if (obj.HasField("positionZ"))
                    _tempPos.y = obj.GetField("positionZ", null).n;
                else if (obj.HasField("Z"))
                    _tempPos.y = obj.GetField("Z", null).n;
                obj.SetField("X", _tempPos.x);
                obj.SetField("Z", _tempPos.y);
            }
        }

        string _parentID;
        GameObject _prefab;
        EntityBase _prefab2;
        // A parent reference may be a string in p_id, parent_id or PARENT_ID. When the prefab's
        // myBuilding plus that string is a key in trueIDS, p_id becomes the numeric ID: myBuilding
        // Barn with parent 5 looks up Barn5. References with no match are left unchanged.
        foreach (JSONObject obj in pData.list)
        {
            if (obj != null)
            {
                _parentID = string.Empty;
                string _asset = obj.GetField("asset", null).str;
                if (obj.HasField("p_id"))
                    _parentID = obj.GetField("p_id", null).str;
                else if (obj.HasField("parent_id"))
                    _parentID = obj.GetField("parent_id", null).str;
                else if (obj.HasField("PARENT_ID"))
                    _parentID = obj.GetField("PARENT_ID", null).str;

                if (!string.IsNullOrEmpty(_parentID))
                {
                    _prefab = GetEntityPrefab(_asset);
                    if (_prefab != null)
                    {
                        _prefab2 = _prefab.GetComponent<EntityBase>();
                        if (_prefab2 != null && !string.IsNullOrEmpty(_prefab2.myBuilding))
                            if (trueIDS.ContainsKey(_prefab2.myBuilding + _parentID))
                                obj.SetField("p_id", trueIDS[_prefab2.myBuilding + _parentID]);
                    }
                }
            }
        }
    }

	/// <summary>
	/// DestroyImmediate removes the object at once, so the following FindObjectsOfType no longer
	/// returns it. The list is refreshed only after loading has finished.
	/// </summary>
	public static void DestroyEntity(GameObject destroyEntity)
	{
        if (destroyEntity)
            DestroyImmediate(destroyEntity);
        if (Profile.Loaded)
            collectEnteties();
    }

    public static void disableAllClickers()
    {
        clickIco[] _clickers;
        // Includes inactive children, so every clickIco under PlayerEntities is deactivated.
        _clickers = PlayerEntities.instance.gameObject.GetComponentsInChildren<clickIco>(true);
        foreach (clickIco _clicker in _clickers)
            _clicker.gameObject.SetActive(false);
    }
}
