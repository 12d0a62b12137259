/*
 * Holds the player's experience, level, tutorial step and profile flags, and converts them to and
 * from a JSON profile string. AddExperience and Unserialize both end in UpdateLevel, which derives
 * the level from the PlayerExperience thresholds and caps experience at the last threshold.
 * UpdateLevel also opens the level-up window on a real level change and raises
 * ExperienceChangeEvent. LevelUpEvent is raised later, by wasLevelUp, when that window closes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
public class Player : MonoBehaviour {
	public int experience;
	public int level;
    public int tutstep;
	public string lastScene;
	public static bool needLike = true;
	public static int version;
    public static int BonusDayNo;
    public static string lastBonusDay = string.Empty;
	
	public int questNo;
	public static PlayerHandler ExperienceChangeEvent;
	public static PlayerHandler LevelUpEvent;
	public static Player instance;
	
	public string serializedProfile = string.Empty;
	
	public void Awake() {
		instance = this;
	}
	
	public static void UpdateLevel() {
		int lvl = instance.level;
		// The level is recomputed only below the last index: with 10 thresholds, a player at level
		// 9 keeps level 9.
		if (lvl < PlayerExperience.instance.types.Length - 1) {
			instance.level = PlayerExperience.GetLevel(instance.experience);
		}
		// At the cap, the bar range becomes the last two thresholds, so progress reads 100.
		if (instance.experience >= PlayerExperience.instance.types[PlayerExperience.instance.types.Length - 1].experience) {
			instance.experience = PlayerExperience.instance.types[PlayerExperience.instance.types.Length - 1].experience;
			PlayerExperience.maxExp = PlayerExperience.instance.types[PlayerExperience.instance.types.Length - 1].experience;
			PlayerExperience.minExp = PlayerExperience.instance.types[PlayerExperience.instance.types.Length - 2].experience;
		}
		// The window opens only on a change from a level above 0 once the profile is loaded.
		if (lvl != instance.level && lvl > 0 && Profile.Loaded) {
			GUID.instance.showLevelUp();
			Quests.fillQuests();
			Section[] ss = Sections.instance.gameObject.GetComponentsInChildren<Section>();
			foreach(Section v in ss) {
				v.CheckCollider();
			}
		} 
		ExperienceChangeEvent();
	}
	
	public static void wasLevelUp() {
		LevelUpEvent();
	}
	
	public static void AddExperience(int amount) {
		instance.experience += amount;
		if (instance.experience >= PlayerExperience.instance.types[PlayerExperience.instance.types.Length - 1].experience) {
			instance.experience = PlayerExperience.instance.types[PlayerExperience.instance.types.Length - 1].experience;
		}
		UpdateLevel();
	}
	
	public static void Unserialize() {
		JSONObject serialized = new JSONObject(instance.serializedProfile);
		if (serialized.HasField("experience")) {
			instance.experience = (int)serialized.GetField("experience", null).n;
		} else {
			instance.experience = 0;
		}
		if (serialized.HasField("qno")) {
			instance.questNo = (int)serialized.GetField("qno", null).n;
		}
		// needLike is true only when the key is present, and Serialize writes the key only while
		// the flag is set.
		needLike = serialized.HasField("needLike");
		if (serialized.HasField("version")) {
			version = (int)serialized.GetField("version", null).n;
		} else {
			version = 0;
		}
		if (serialized.GetField("level", null) != null) {
			instance.level = (int)serialized.GetField("level", null).n;
		}else {
			instance.level = 0;
		}
		// Story quest progress is read from the profile only when the story list holds no data of
		// its own.
		if (StoryList.serializedData == string.Empty) {
			foreach (KeyValuePair<string, StoryQuest> pair in StoryList.instance.Quests) {
				if (serialized.GetField("sq_"+pair.Key, null) != null) {
					pair.Value.isComplete = (int)serialized.GetField("sq_"+pair.Key, null).n; 
				}
				if (serialized.GetField("sq_seen_"+pair.Key, null) != null) {
					pair.Value.seen = true;
				}
			}
		}
		// Runs before the tutorial step is read, so the checks below use the recomputed level.
		UpdateLevel();
        // A stored tutorial step is kept only below level 7; otherwise the step is 0.
        if (serialized.GetField("tutstep", null) != null && instance.level < 7) { 
			instance.tutstep = (int)serialized.GetField("tutstep", null).n;
		} else {
			instance.tutstep = 0;
		}
		// Training is only switched on here, never off.
		if (instance.tutstep > 0 || instance.level < 4) {
			Traning.Active = true;
		}
		if (serialized.GetField("scene", null) != null) {
			instance.lastScene = serialized.GetField("scene", null).str;
		} else {
			instance.lastScene = "start";
		}
        if (serialized.HasField("BONUSDAY"))
        {
            lastBonusDay = serialized.GetField("BONUSDAY", null).str;
        }
        if (serialized.HasField("BONUSDAYNO"))
        {
            BonusDayNo = (int)serialized.GetField("BONUSDAYNO", null).n;
        }
		if (instance.experience >= PlayerExperience.instance.types[PlayerExperience.instance.types.Length - 1].experience) {
			instance.experience = PlayerExperience.instance.types[PlayerExperience.instance.types.Length - 1].experience;
		}
	}
	
	public static string Serialize() {
		// Each save bumps the version, which counts up from the value loaded.
		version++;
		JSONObject res = new JSONObject(JSONObject.Type.OBJECT);
		res.AddField("experience", instance.experience);
		res.AddField("level", instance.level);
        res.AddField("BONUSDAY", lastBonusDay);
        res.AddField("BONUSDAYNO", BonusDayNo);
		// The quest number is saved only below level 9, and tutstep only when it is above 0; on
		// load, a missing tutstep becomes 0.
		if (instance.level < 9)
			res.AddField("qno", instance.questNo);
		if (instance.tutstep > 0)
            res.AddField("tutstep", instance.tutstep);
		res.AddField("version", version);
		if (needLike)
			res.AddField("needLike", 1);
		instance.serializedProfile = res.print();
		return instance.serializedProfile;
	}
	
	public void doRate() {
		StartCoroutine(rater());
	}
	
	IEnumerator rater() {
		// Asks the localized rate page for a link, passing the game name, platform and language as
		// query parameters.
		string link = Language.GetValue("RATE_PAGE", string.Empty, string.Empty) + "/?game=" + Game.gameName + "&platform=" + Application.platform.ToString() + "&locale=" + Language.curLang;		
		WWW www = new WWW(link);
		yield return www;
		// A non-empty reply is opened as a URL and clears needLike.
		if (www.error == null && www.text != null && www.text != string.Empty) {
			needLike = false;
			Debug.Log(www.text);
			Application.OpenURL(www.text);
		}
		else {
			Debug.LogError(www.text + " - " + www.error);
		}
	}
}
