/*
 * Spawns one pickable flower for each setting whose cooldown has run out, at a free place, and
 * keeps them in a static list shared across instances. A position passed to hit picks the first
 * flower within reach, grants its item and starts that flower's cooldown. Cooldowns persist as a
 * JSON string in serialized: generate loads it before spawning and rewrites it afterwards, and
 * hitTo rewrites it after each pickup.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class flowerSetting
{
	public string name;
	public int period;
	public string itemName;
	/// <summary>
	/// Not saved with the inspector settings; cooldowns are kept through serialize and load
	/// instead.
	/// </summary>
	[System.NonSerialized]
	public long lastTime;
}

public class FlowersProcessor : MonoBehaviour 
{
	static List<hiddenGameObject> HObjects = new List<hiddenGameObject>();
	public static FlowersProcessor instance;
	public int minLevel;
	void Awake()
	{
		instance = this;
	}
	public hiddenGameObject hoPrefab;
	public flowerSetting[] flowerSettings;
	
	public static bool hit(Vector3 place)
	{
		foreach(hiddenGameObject hgo in HObjects)
		{
			// A squared distance under 0.35 means within about 0.59 units, and comparing squares
			// avoids a square root.
			if(Vector3.SqrMagnitude(hgo.gameObject.transform.position - place) < 0.35f)
			{
				instance.hitTo(hgo);
				// Returning right after Remove stops the foreach before it continues over the
				// changed list, which would throw.
				HObjects.Remove(hgo);
				hgo.kill();
				return true;
			}
		}
		return false;
	}
	
	public void generate()
	{
		if(Player.instance.level < minLevel)
			return;

		killAll();
		load();
		foreach(flowerSetting fs in flowerSettings)
		{
			// Zero means never picked, and an expired cooldown is reset to zero, so serialize
			// leaves it out.
			if(fs.lastTime < Clocks.time)
			{
				fs.lastTime = 0;
				Vector3 randomPlace = Chestprocessor.findFreePlace(HiddenObjectProcessor.places);
				GameObject hoGo = (GameObject) Instantiate(hoPrefab.gameObject);
				hoGo.transform.parent = gameObject.transform;
				hoGo.name = hoGo.name.Replace("(Clone)",string.Empty);
				hoGo.transform.position = randomPlace; 
				hiddenGameObject hgo = hoGo.GetComponent<hiddenGameObject>();
				hgo.alpha = 1; //fadeOut - не будем делать прозрачными
				hgo.spriteName = fs.name;
				HObjects.Add(hgo);					
			}
		}
		serialize(true);
	}
	
	public static void killAll()
	{
		foreach(hiddenGameObject hgo in HObjects)
		{
			Destroy(hgo.gameObject);
		}	
		HObjects.Clear();
	}
	
	public void hitTo(hiddenGameObject ho)
	{
		foreach(flowerSetting fs in flowerSettings)
		{
			if(fs.name == ho.spriteName)
			{
				// period counts hours: a period of 2 adds 7200 to Clocks.time.
				fs.lastTime = Clocks.time + (fs.period * 60 * 60);
				PlayerItems.AddItem(fs.itemName, 1, ho.gameObject, false, true);
			}
		}
		serialize(true);	
	}
	
	public static string serialized;
	
	public static string serialize(bool pNow)
	{
		// The cached string is rebuilt when empty or when pNow is true, and only cooldowns still
		// in the future are written, keyed by setting name.
		if(serialized == null || serialized == string.Empty || pNow == true)
		{
			JSONObject removes = new JSONObject();
			foreach(flowerSetting fs in instance.flowerSettings)
			{
				if(fs.lastTime > 0 && fs.lastTime > Clocks.time)
				{
					removes.AddField(fs.name, fs.lastTime.ToString());
				}
			}	
			serialized = removes.print();
		}
		
		return serialized;
	}

	public void load()
	{
		if(serialized != null && serialized != string.Empty)
		{
			JSONObject jo = new JSONObject(serialized);
			foreach(flowerSetting fs in flowerSettings)
			{
				if(jo.HasField(fs.name))
				{
					// Settings absent from the JSON keep their in-memory lastTime.
					fs.lastTime = long.Parse( jo.GetField(fs.name).str );
				}
			}
		}
	}	
}
