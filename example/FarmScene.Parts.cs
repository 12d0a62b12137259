using UnityEngine;

public partial class FarmScene
{
	/// <summary>
	/// The parts the scene holds where the game would: the HUD anchor, the backdrop, the hint window, the wharf's
	/// window with its speed-up button and the walking character on the farm (sound is on the camera).
	/// </summary>
	partial void BuildParts()
	{
		hud.gameObject.AddComponent<ControlAnchor>();
		GameObject.Find("DragButton").AddComponent<Collider>();
		guid.BgFill.gameObject.AddComponent<bgFill>().disablers = new GameObject[] { GameObject.Find("ExpBar") };
		guid.hintWindow.gameObject.AddComponent<HintTween>();

		guid.wharfWindow = Add<WharfWindow>("WharfWindow", gui);
		Add<SpeedUpClick>("WharfSpeedUp", guid.wharfWindow.transform);
		woken.Add(guid.wharfWindow.gameObject);
		GameObject.Find("Wharf").GetComponent<EntityWharf>().WhoAmI = EntityTypes.BUILDING;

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
