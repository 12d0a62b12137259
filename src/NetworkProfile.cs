/*
 * Loads saved farm data from the game server into the other game systems. loadProfileURI asks the
 * server for a profile location and leaves it in the static profURI. loadNewProfile reads a zip
 * archive and loadOldProfile reads one text file per key, and both fill the shared static data
 * dictionary. doloadMyProfile restores the player's whole profile from data, doLoad replaces only
 * the world with a friend's farm, and CheckTransfer offers a profile stored under this device's
 * ID. Load and loadMyProfile ignore calls while the static Loading flag is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkProfile : MonoBehaviour
{	
	public static NetworkProfile instance;
	bool uriloaded = false;
	string netProfID = string.Empty;
	static Dictionary<string, string> data = new Dictionary<string, string>();
	public static bool Loading = false;
	
	string serverMess = string.Empty;
	public static bool transfer = false;
	public static string profURI = string.Empty;
	
	
	void Awake()
	{
		instance = this;
	}
	
	public IEnumerator loadProfileURI(string pFBID, bool CanCopy)
	{
		uriloaded = false;
		// The rand parameter makes each request URL differ; cc=1 is sent only when CanCopy is
		// true.
		string url = Profile.Server + Profile.ServerURL + "?id=" + pFBID +  "&mode=PATH" + (CanCopy ? "&cc=1" : string.Empty) + "&rand=" + Clocks.time.ToString();
		Game.Log(" prof uri loader = " + url);
		WWW loader = new WWW(url);
		while (!loader.isDone && string.IsNullOrEmpty(loader.error))
			yield return null;
		if (!string.IsNullOrEmpty(loader.error))
		{
			Game.ErrorWhileLoading = true;
			profURI = string.Empty;
		}
		else
		{
			// A reply of "-" means no profile. Otherwise the first line is the URI and an optional
			// second line is kept in serverMess.
			if (loader.text == "-")
				profURI = string.Empty;
			else
			{
				string[] strs = loader.text.Split(new char[]{'\r'});
				profURI = strs[0];
				// Ensures a trailing slash so fname can append file names; an empty first line
				// stays empty, as when the server has no profile.
				if (profURI != string.Empty && profURI[profURI.Length - 1] != '/') profURI = profURI + "/";
				if (strs.Length > 1)
					serverMess = strs[1];
			}
		}
		// Set on every path, error included, because doLoad polls this flag instead of yielding on
		// the coroutine.
		uriloaded = true;
		Game.Log("profuri setted " + profURI);
	}
	
	/// <summary>
	/// Expects uri to end in '/', as loadProfileURI ensures: uri "p/" and file "items" give
	/// "p/user_items.txt?rand=" plus the time.
	/// </summary>
	public string fname(string uri, string file)
	{
		return uri + "user_" + file + ".txt?rand=" + Clocks.time.ToString();
	}
	
	public static void loadMyProfile(Friend pFriend)
	{
		if (Loading) return;
		instance.StartCoroutine(instance.doloadMyProfile(pFriend));
	}

	string getField(string pName)
	{
		if (data.ContainsKey(pName)) return data[pName];
		return string.Empty;
	}

	public IEnumerator doloadMyProfile(Friend pFriend, string pID = "")
	{
		Mage.instance.loader.gameObject.SetActive(true);
		Mage.instance.loader.show();
		
		string vURI = string.Empty;
		
		// A null pFriend means pID is used, which is how loadNetworkProfile loads a profile stored
		// under the transfer ID.
		string fbid = pFriend == null ? pID : pFriend.FBid;
		
		if (Onliner.isOnline)
		{
			yield return StartCoroutine(loadProfileURI(fbid, true));
			
			vURI = profURI;
			// The loading screen is taken down, so the HUD's home button can try again.
			if (vURI == string.Empty)
			{
				GUID.instance.message(Language.GetValue("INTERNET"), Language.GetValue("NOT_CONNECTED"));
				Mage.instance.loader.hide();
				yield break;
			}
			// A URI naming a .zip selects the archive format; any other URI is treated as a folder
			// of per-key files.
			if (vURI.Contains(".zip"))
				yield return StartCoroutine(loadNewProfile(fbid, vURI));
			else
				yield return StartCoroutine(loadOldProfile(fbid, vURI));
		}
		else
		{
			Mage.instance.loader.hide();
			yield break;
		}
		
		// Either loader leaves data empty on failure, so this one check covers both formats.
		if (data == null || data.Count < 1)
		{
			Game.ErrorWhileLoading = true;
			GUID.instance.message(Language.GetValue("INTERNET"), Language.GetValue("NOT_CONNECTED"));
			Loading = false;
			Mage.instance.loader.hide();
			yield break;
		}
		
		Profile.gameVersion = 0;

		Profile.Loaded = false;
		Traning.Stop();
		PlayerEntities.DestroyNow();
		
		yield return null;
		
		// maxID restores the entity ID counter, which is then kept at least 1000, so a saved 250
		// becomes 1000 while 4200 is kept.
		if (data.ContainsKey("maxID"))
		{
			int val;
			int.TryParse(data["maxID"], out val);
			if (val > 0)EntityBase.nextID = val;
		}
		int v = EntityBase.nextID;
		if (v < 1000)
			EntityBase.nextID = 1000;
		
		// All raw fields are assigned before any Unserialize call, because loaders below read
		// these statics; doLoadData and LoadEntities parse the strings set here. Missing keys
		// become empty strings.
		PlayerEntities.instance.serializedEntities = getField("entities");
		
		EntityStorage.Serialized = getField("store");
		
		Mobs.serializedQuests = getField("mobs");
		
		Terrains.SerializedObjects = getField("terrains");
		
		Sections.SerializedObjects = getField("sections");
		
		PlayerItems.instance.serializedItems = getField("items");

		WrapperBase.serializedData = getField("FB");
		Friends.SerializedData = getField("Friends");

		Quests.serializedQuests = getField("quests");

		EntityCar.serializedCar = getField("car");
		Player.instance.serializedProfile = getField("profile");
		
		StoryList.serializedData = getField("story");

		FlowersProcessor.serialized = getField("flowers");
		
		Gifts.serializedData = getField("gift");

		Achives.UnSerialize(getField("ac"));

		Language.doLoad(getField("lang"));

		StoryList.unSerialize();

		Player.Unserialize();
		PlayerItems.Unserialize();
		WrapperBase.instance.unSerialize();
		Friends.instance.unSerialize();
		EntityStorage.instance.lounch(false);
		Mobs.Unserialize();
		
		Terrains.instance.doLoadData(new JSONObject(Terrains.SerializedObjects));

		Sections.instance.loadData();

		Quests.Unserialize();

		Entities.LoadEntities(new JSONObject(PlayerEntities.instance.serializedEntities));

		Profile.MyFarm = true;
		
		Control.Enable();
		if (Mage.instance.loader.gameObject.activeSelf)
			Mage.instance.loader.hide();
	}

	public IEnumerator loadNewProfile(string pID, string pUrl)
	{
		Profile.oldProfile = false;
		Loading = true;
		// data is cleared first and replaced only when the zip finished normally, so a failed
		// download leaves it empty.
		data.Clear();

		zipLoader zip = new zipLoader();
		yield return StartCoroutine(zip.Load(pUrl, pID));
		if (zip.doneNorm)
			data = zip.loaded;
	}

	public IEnumerator loadOldProfile(string pID, string pUrl)
	{
		int cntFail = 0;
		Loading = true;
		bool loaded = true;
		Profile.oldProfile = true;
		WWW loader = null;
		data.Clear();
		// One request per key in Profile.keys. A missing "entities" or "items" file aborts with
		// data cleared, and other missing files are stored as empty strings. More than ten
		// failures also abort, which happens at the eleventh missing optional file.
		foreach (string d in Profile.keys)
		{
			loader = new WWW(fname(pUrl, d));
			yield return loader;
			if (loader == null || !string.IsNullOrEmpty(loader.error) || string.IsNullOrEmpty(loader.text))
			{
				cntFail++;
				Debug.Log(d + " not found");
				if (d == "entities" || d == "items")
				{
					Profile.MyFarm = false;
					GUID.instance.message(Language.GetValue("INTERNET"), Language.GetValue("NOT_CONNECTED"));
					data.Clear();
					loaded = false;
					break;
				}
				else
					data.Add(d, string.Empty);
			}
			else
			{
				data.Add(d, loader.text);
				if (loader.text == string.Empty) 
					Debug.Log(d + " empty");
			}
			
			if (cntFail > 10)
			{
				Game.ErrorWhileLoading = true;
				GUID.instance.message(Language.GetValue("INTERNET"), Language.GetValue("NOT_CONNECTED"));
				data.Clear();
				loaded = false;
				break;
			}
		}
	}
	
	public static void Load(Friend pFriend)
	{
		if (!Loading)
		{
			instance.StartCoroutine(instance.doLoad(pFriend));
		}
	}
	
	public IEnumerator doLoad(Friend pFriend)
	{
		if (!Loading)
		{
			
			Mage.instance.loader.gameObject.SetActive(true);
			Mage.instance.loader.show();
			string vURI = string.Empty;
			
			// The player's own profile is saved before their farm state is replaced by the
			// friend's.
			Profile.instance.saveNow(true, false, "goToFriend");
			
			Loading = true;
			
			WWW loader = null;
			if (Onliner.isOnline)
			{
				data.Clear();
				string[] keys = { "entities", "mobs", "profile", "sections", "terrains" };
				uriloaded = false;
				// Started without yield, so the loop below waits on uriloaded instead.
				StartCoroutine(loadProfileURI(pFriend.FBid, false));
				while (!uriloaded)
					yield return null;

				vURI = profURI;
				
				if (vURI.Contains(".zip"))
					yield return StartCoroutine(loadNewProfile(pFriend.FBid, vURI));
				else
					yield return StartCoroutine(loadOldProfile(pFriend.FBid, vURI));

				if (data == null || data.Count < 1) 
				{
					Game.Log("data empty");
					Game.ErrorWhileLoading = true;
					GUID.instance.message(Language.GetValue("INTERNET"), Language.GetValue("NOT_CONNECTED"));
					Mage.instance.loader.hide();
					Loading = false;
					yield break;
				}

				Profile.Loaded = false;
				Profile.MyFarm = false;
				Profile.curFriend = pFriend;
				
				PlayerEntities.DestroyNow();
				FlowersProcessor.killAll();

				yield return null;

				// Only world data is replaced; items, quests and the player profile stay the
				// player's own.
				PlayerEntities.instance.serializedEntities = data["entities"];
				Mobs.serializedQuests = data["mobs"];
				Terrains.SerializedObjects = data["terrains"];
				Sections.SerializedObjects = data["sections"];

				Mobs.Unserialize();
				Terrains.instance.doLoadData(new JSONObject(Terrains.SerializedObjects));
				Sections.instance.loadData();

				Entities.LoadEntities(new JSONObject(PlayerEntities.instance.serializedEntities));
				// The drag button is switched to the home icon while visiting.
				DragButton.instance.init("but_ico_home");
				
				Control.Enable();
			}
			if (Mage.instance.loader.gameObject.activeSelf)
				Mage.instance.loader.hide();
			
		}
	}

	public IEnumerator CheckTransfer()
	{
		// Transfer profiles are stored under "tr" plus the device's unique identifier. A non-empty
		// profURI means one exists, and the player is offered the choice to load it or dismiss it.
		this.netProfID = "tr" + SystemInfo.deviceUniqueIdentifier.ToString();
		yield return base.StartCoroutine(this.loadProfileURI(this.netProfID, false));
		Debug.Log("for " + netProfID + " uri " + profURI);
		if (profURI != string.Empty) // если нашли профиль неочевидно откуда
			GUID.instance.showLoadNetProfileWindow(this.loadNetworkProfile, this.reAuthorized);
	}

	void loadNetworkProfile()
	{
		this.StartCoroutine(this.doloadMyProfile(null, "tr" + SystemInfo.deviceUniqueIdentifier.ToString()));
	}

	void reAuthorized()
	{
		this.netProfID = string.Empty;
	}
}
