/*
 * Tracks platform achievements for the current game. Start reads a tab-separated settings table
 * that maps item tags to platform IDs, and a successful sign-in loads the platform's achievement
 * list. Gameplay calls the static RegisterEvent, which merges repeats into a static queue. Update
 * then passes one queued event per second to ProgressEvent, which matches it against the
 * configured entries and reports progress. Awake must run before any static call that reaches
 * instance.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

/// <summary>
/// Queued progress report whose count grows as RegisterEvent merges repeats.
/// </summary>
public class achieveEvent
{
	public string name;
	public AchieveType type;
	public int count;
	public achieveEvent(string pName, AchieveType pType)
	{
		name = pName;
		type = pType;
		count = 1;
	}
	public override string ToString()
	{
		return type.ToString() + " " + count.ToString() + " " + name;
	}
}

[System.Serializable]
public class Achieve
{
	public string ItemName;
	public int itemCount;
	public AchieveType aType;
	public string ID;
	/// <summary>
	/// A tag with '-' becomes COLLECT and one with ':' becomes ENTITY, so "corn-10" gives ItemName
	/// "corn" and itemCount 10. A tag with neither separator, or with more than two parts, becomes
	/// NONE, and a non-numeric count leaves itemCount 0.
	/// </summary>
	public Achieve(string pTag, string pID)
	{
		string[] subs = null;
		if (pTag.Contains("-"))
		{
			subs = pTag.Split(new char[] { '-' } );
			aType = AchieveType.COLLECT;
		}
		else
			if (pTag.Contains(":"))
		{
			subs = pTag.Split(new char[] { ':' } );
			aType = AchieveType.ENTITY;
		}		
		if (subs != null && subs.Length == 2)
		{
			ItemName = subs[0].ToString().Trim();
			int.TryParse(subs[1], out itemCount);
		}
		else
			aType = AchieveType.NONE;
		ID = pID.Trim();
	}

	public override string ToString()
	{
		return aType.ToString() + " " + (itemCount > 1 ? itemCount.ToString() + " " : string.Empty) + ItemName + "  " + ID;
	}
}

public class Achives : MonoBehaviour
{
	Dictionary<string, Achieve> achieves;
	static bool _connected = false;
	public TextAsset settings;
	public static Achives instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		if (_connected) Connect();
		// инициализация достижений по конфигу
		string[] start = settings.text.Split('\r');
		int ind = 0;
		achieves = new Dictionary<string, Achieve>();
		foreach (string sub in start)
		{
			// Rows after the header add an entry keyed by the raw tag, with this game's cell as
			// the ID; short rows and empty cells are skipped.
			string[] cs = sub.Split('\t');
			if (ind == 0) //ищем колонку внутри файла с константами
			{
				// Header row: ind becomes the column whose header equals Game.gameName, ignoring
				// case and outer spaces; header cells tag, farmA, farmB with "FarmB" give 2. No
				// match, or a match in column 0, leaves ind 0 and disables achievements.
				int sind = 0;
				foreach (string s in cs)
					if (s.Trim().ToUpper() != Game.gameName.Trim().ToUpper())
						sind++;
					else { ind = sind; break; }
				if (ind == 0) 
				{
					Game.Log("have not achives for " + Game.gameName);
					achieves = null;
					return;
				}
			}
			else
				if (ind < cs.Length && !string.IsNullOrEmpty(cs[ind]))
				achieves[cs[0]] = new Achieve(cs[0], cs[ind]);
			}
		}

	public void doShowStates(string pStat)
	{
		if (!Social.localUser.authenticated)
			Connect();
		else
		{
			Achieve ac = getAchiveByTag(pStat);
			if (ac != null)
				Social.ShowLeaderboardUI();
		}
	}
	public Achieve getAchiveByTag(string pName)
	{
		// achieves is null when no column was found; then no tag matches.
		if (achieves == null)
			return null;
		foreach (Achieve ac in achieves.Values)
			if (ac.ItemName == pName)
				return ac;
		return null;
	}
	public IAchievement getAchieveByID(string pID)
	{
		if (achievements == null) 
		{
			Debug.Log(" there have not achieves list");
			return null;
		}
		foreach (IAchievement ach in achievements )
		{
			if (ach.id == pID)
				return ach;
		}
		return null;
	}
	public static void showAchives()
	{
		if (!Social.localUser.authenticated)
			Connect();
		else
			Social.ShowAchievementsUI();
	}

	public static void Connect()
	{
		if (!Social.localUser.authenticated)
			instance.doConnect();
	}

	public static bool Connected 
	{
		get 
		{
			if (instance == null) 
				return false;
			if (!Social.localUser.authenticated)
				return false ;
			return true;
		}
	}
	void doConnect()
	{
		Social.localUser.Authenticate(OnAuthCB);
	}

	IAchievement[] achievements;

	void LoadAchivesList()
	{
		Social.LoadAchievements(OnLoadAC);
	}

	public static string Serialize()
	{
		return Connected ? "1" : string.Empty;
	}

	public static void UnSerialize(string pData)
	{
		_connected = !string.IsNullOrEmpty(pData);
	}

	// регистрируем событие в системе достижений 
	public static void RegisterEvent(string pItemName, AchieveType pType = AchieveType.COLLECT, int pCount = 1)
	{
		if (!Connected) return;
		RegisterEvent( new achieveEvent(pItemName, pType) { count = pCount } );
	}
	static List<achieveEvent> events = new List<achieveEvent>();
	/// <summary>
	/// -10 means idle; RegisterEvent sets 1 to start a one-second countdown that Update reads.
	/// </summary>
	static float timer = -10;
	// регистрируем событие в системе достижений 
	public static void RegisterEvent(achieveEvent pEvent)
	{
		if (!Connected) return;
		// Each call restarts the wait, so queued events go out one second after the latest
		// registration.
		timer = 1f;
		foreach (achieveEvent ev in events)
			if (ev.name == pEvent.name && ev.type == pEvent.type)
			{
				ev.count += pEvent.count;
				return;
			}
		events.Add(pEvent);
	}

	void ProgressEvent(achieveEvent e)
	{
		// обработка что уже можно выполнить - обработка событий внутриигровых
		if (e.type == AchieveType.ENTITY)
		{
			// For ENTITY events the count is replaced by the number of the player's entities with
			// this name, when there are at least two.
			EntityBase[] eb = PlayerEntities.getEnteties(e.name, string.Empty, -1, 0, 0);
			if (eb != null && eb.Length > 1) e.count = eb.Length;
		}
		
		// With no column for this game there is nothing to progress.
		if (achieves == null) return;
		foreach (Achieve ac in achieves.Values)
		{
			if (e.name == ac.ItemName)
			{
				if (e.type == AchieveType.ENTITY)
				{
					if (e.count >= ac.itemCount) // закончилось измение сущности, можно регистрировать прогресс
					{
						IAchievement iac = getAchieveByID(ac.ID);
						if (iac != null)
						{
							// ENTITY achievements are reported complete at 100 rather than
							// incremented.
							Social.ReportProgress(ac.ID, 100, OnSubmitScore);
							TapJoyInit.TJEvent(TJEvents.achievement, ac.ItemName);
						}
					}
				}
				else
				{
					if (e.type == AchieveType.UNLOCK) continue; // достижение регистрмруется в сцене
					// Other event types add their merged count as steps, so three merged events of
					// 2 add 6. Completed achievements are skipped.
					IAchievement iac = getAchieveByID(ac.ID);
					if (iac != null && !iac.completed)
					{
						((GooglePlayGames.PlayGamesPlatform)Social.Active).IncrementAchievement(iac.id, e.count, OnSubmitScore);
					}
				}
			}
			}
		}

	void Update()
	{
		// From 1 the timer runs down, and each time it lands in (-1, 0] one event is processed and
		// the timer returns to 1. With the queue empty it keeps falling; at -5, about six seconds
		// after the last event, the list is reloaded and the timer parks at -10.
		if (timer >= -5f)
		{
			timer -= Time.deltaTime;
			if (timer > -1f && timer <= 0f && events.Count > 0)
			{
				timer = 1f;
				achieveEvent ev = events[0];
				events.Remove(ev);
				ProgressEvent(ev);
			}
			if (timer <= -5) { timer = -10; LoadAchivesList(); }
		}
	}

	void OnAuthCB(bool result)
	{
		if (result)
		{
			instance.LoadAchivesList();
		}
	}

	public void OnSubmitScore(bool result)
	{
	}

	public void OnSubmitAC(bool result)
	{
		if (result) LoadAchivesList();
		}

	void OnLoadAC(IAchievement[] pAchievements)
	{
		achievements = pAchievements;
	}


}
