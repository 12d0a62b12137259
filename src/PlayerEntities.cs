/*
 * Manages the entities parented under this object: it creates them from JSON or an asset name,
 * serializes them into one array, destroys them, and looks them up by name, state, territory,
 * position, ID or type. checkSeeds picks the required plantable items that are held in exactly the
 * required amount and that no garden bed is already growing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 
public class PlayerEntities : MonoBehaviour {
	
	public bool renestPets = false;
	
	public static PlayerEntities instance;
	
	public string serializedEntities;
	
	void Awake() {
		instance = this;	
	}
	
	public static GameObject AddEntity(MonoBehaviour sender, JSONObject entityData) {
		GameObject res = Entities.LoadEntity(entityData, false);
		// The sender is told about the new object, and a sender without an OnAddEntity handler is
		// allowed.
		if (sender) 
			sender.SendMessage("OnAddEntity", res, SendMessageOptions.DontRequireReceiver);
		return res;
	}
	
	public static GameObject AddEntity(MonoBehaviour sender, string name, bool frozen = false) {
		JSONObject itemJSON = new JSONObject();
		itemJSON.AddField("asset", name);
		if (frozen) {
			itemJSON.AddField("frozen", true);
		}
		// A named entity becomes the current target and enters move mode with normal control
		// disabled, so it can be placed; failure to enter move mode is only logged.
		GameObject res = AddEntity(sender, itemJSON);
		Control.instance.ChangeCurrentTarget(res);
		Control.Disable();
		res.GetComponent<EntityBase>().AttachToParent();
		if (!ControlMoveTarget.Enable(true)) {
			Debug.Log("cant move");
		}
		return res;
	}
	
	public static string Serialize() {
		JSONObject entities = new JSONObject(JSONObject.Type.ARRAY);
		EntityBase[] ents = getEnteties();
		// The first array element is the Entities data, followed by each entity that returns
		// non-null data.
		entities.Add(Entities.Serialize());
		foreach(EntityBase v in ents) {
			JSONObject ent = v.Serialize();
			if (ent != null) {
				entities.Add(ent);
			}
		}
		return entities.print();
	}
	
	public static void DestroyNow() {
		EntityBase[] EBC = getEnteties();
		foreach(EntityBase epet in EBC) {
				if (epet!=null && epet.gameObject!=null) {
	            	Entities.DestroyEntity(epet.gameObject);
				}
	    }
	}
	
	public static EntityBase[] getEnteties(string pName="", string pState = "", int pTerrID=-1, float pX=0, float pZ=0, bool first=false) {
		// With no name and no state, every entity is returned, inactive ones included; the
		// territory and position filters apply only when a name or state is given.
		if (pName == string.Empty && pState == string.Empty)
			return instance.gameObject.GetComponentsInChildren<EntityBase>(true);
		List<EntityBase> list = new List<EntityBase>();
		EntityBase[] EBC = getEnteties();
		foreach (EntityBase enb in EBC) {
			if ((pName == string.Empty)||((enb.name) == pName)) {
				if ((pState == string.Empty)||((enb.currentState!=null)&&(enb.currentState.name == pState))) {
					if (pTerrID > -1) {
						if (enb.territory_id == pTerrID) {
							// Zero coordinates mean any position, and first stops after the first
							// match.
							if ((pX == 0)||(enb.gameObject.transform.position.x == pX)) {
								if ((pZ == 0)||(enb.gameObject.transform.position.z == pZ)) {
									list.Add(enb);
									if (first)
										break;
								}
							}
						}
					} else {
						list.Add(enb);
						if (first)
							break;
					}
				}
			}
		}
		// No match gives null rather than an empty array.
		if (list.Count < 1)
			return null;
		EBC = new EntityBase[list.Count];
		for (int i = 0; i < list.Count;i++) {
			EBC[i] = list[i];
		}
		return EBC;
	}
	
	/// <summary>
	/// Returns the first entity of type T with that ID, inactive ones included, or null.
	/// </summary>
	public static T GetEntityByID<T>(int pID) where T: EntityBase {
		T[] EBC = instance.gameObject.GetComponentsInChildren<T>(true);
		foreach (EntityBase en in EBC) {
			if (en.ID == pID) {
				return en as T;
			}
		}
		return (T)null;
	}
	
	public static List<T> GetEntities<T>(EntityTypes pType) where T : EntityBase {
		T[] EBC = instance.gameObject.GetComponentsInChildren<T>(true);
		List<T> res = new List<T>();
		foreach (EntityBase en in EBC) {
			if (en.WhoAmI == pType) {
				res.Add(en as T);
			}
		}
		return res;
	}
	
	public static List<string> checkSeeds(List<QuestItem> pReq) {
		ItemPrice[] IP = new ItemPrice[pReq.Count];
		int i = 0;
		foreach (QuestItem qi in pReq) {
			IP[i++] = new ItemPrice(qi.itemName, qi.count);
		}
		return checkSeeds(IP);
	}
	
	public static List<string> checkSeeds(ItemPrice[] req) {
		// A confirmed last seed consumes the flag and skips this check once.
		if (LastSeed.confirmed) {	
			LastSeed.confirmed = false;
			return null;
		}
        if (req.Length > 0) {
			List<string> res = new List<string>();
			foreach (ItemPrice ip in req) {
				// For example, a requirement of 3 wheat passes when the player holds exactly 3
				// wheat, wheat is plantable and no garden bed under the player is in the wheat
				// state.
				if ((PlayerItems.itemCount(ip.typeName) == ip.count)&&(Items.GetItemType(ip.typeName).plantable))  {
					bool allow = true;
					EntityBase[] EBC = Player.instance.GetComponentsInChildren<EntityBase>();
					foreach (EntityBase eb in EBC) {
						if ((eb.WhoAmI == EntityTypes.GARDENBED)&&(eb.currentState.name == ip.typeName)) {
							allow = false;
							break;
						}
					}
					if (allow){
						res.Add(ip.typeName);
					}
				}
			}
			// Returns null rather than an empty list when nothing qualifies.
			if (res.Count > 0)
				return res;
		}
		return null;		
	}
}
