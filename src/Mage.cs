/*
 * Boots the scene: Awake stops screen sleep, enables both cameras and shows the preloader, and
 * Init loads the general, quest and shop tables.
 */
using UnityEngine;

public class Mage : MonoBehaviour {
	public static Mage instance;
	public Camera mainCamera;
	public Camera GUICamera;
	public preloader loader;
	
	void Awake() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		instance = this;
		GUICamera.enabled = true;
		mainCamera.enabled = true;
		loader.gameObject.SetActive(true);
		loader.show();
	}
	
	public static void Init() {
		Tables.Load();
		QuestTable.Load();
        ShopTable.Load();
	}
}
