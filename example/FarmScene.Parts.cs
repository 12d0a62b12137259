using UnityEngine;

public partial class FarmScene
{
	/// <summary>
	/// The parts the scene holds where the game would: the HUD anchor, the backdrop, the hint window, the wharf's
	/// window with its time, price and speed-up button, its reward window and the walking character on the farm
	/// (sound is on the camera).
	/// </summary>
	partial void BuildParts()
	{
		hud.gameObject.AddComponent<ControlAnchor>();
		GameObject.Find("DragButton").AddComponent<Collider>();
		guid.BgFill.gameObject.AddComponent<bgFill>().disablers = new GameObject[] { GameObject.Find("ExpBar") };
		guid.hintWindow.gameObject.AddComponent<HintTween>();

		guid.wharfWindow = Add<WharfWindow>("WharfWindow", gui);
		guid.wharfWindow.timeLabel = Label("WharfTimeLeft", guid.wharfWindow.transform);
		guid.wharfWindow.priceLabel = Label("WharfPrice", guid.wharfWindow.transform);
		Add<SpeedUpClick>("WharfSpeedUp", guid.wharfWindow.transform);
		woken.Add(guid.wharfWindow.gameObject);
		guid.wharfRewardWindow = Add<GameWindow>("WharfRewardWindow", gui);
		hidden.Add(guid.wharfRewardWindow.gameObject);

		CharacterControl walker = Add<CharacterControl>("Character", world);
		walker.transform.position = new Vector3(9, 0, 9);
		walker.gameObject.AddComponent<Animation>();
		walker.idleAnimation = "idle";
		walker.walkAnimation = "walk";
		walker.runAnimation = "run";
		Control.character = walker.gameObject;
		Control.characterManager = walker;
	}
}
