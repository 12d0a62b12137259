/*
 * Exposes the awakened Scene through instance; Mobs and Quests search its children for visitors.
 */
using UnityEngine;

public class Scene : MonoBehaviour
{
	public static Scene instance;

	void Awake()
	{
		instance = this;
	}
}
