/*
 * Gives a mailbox entity that registers itself with Gifts when launched, asks Gifts to check the
 * box state and plays the first view of its default state. Saving and loading, actions, harvesting
 * and boosts are left as no-ops.
 */
using UnityEngine;

public class EntityMailBox: EntityBase {
	public override void AfterWake() {
		this.WhoAmI = EntityTypes.MAILBOX;
	}
	
	public override void Show() {
		if (texturedObject != null && !texturedObject.activeSelf) {
			texturedObject.SetActive(true);
		}
	}
	
	public override void Hide() {
		if (texturedObject != null && texturedObject.activeSelf) {
			texturedObject.SetActive(false);
		}
	}

	void Start() {
		lounch();
	}

	public override JSONObject Serialize() {
		return null;
	}

	public override void LoadParameters(JSONObject data) {}

	public override bool canAffect(AnimationSituation pAction) {
		return false;
	}

	public override void Affect(AnimationSituation pAction) {}

	/// <summary>
	/// Has no launch guard: each call registers again and rechecks the box, but it changes state
	/// only when none is set.
	/// </summary>
	public override void lounch(bool forcibly = false) {
		Gifts.mailBoxObject = GetComponent<EntityBase>();
		Gifts.instance.checkBoxState();
		if (currentState == null) {
			ChangeState(defaultState);
		}
	}

	public override PlaintState ActionState() {
		return PlaintState.NONE;
	}

	public override bool setJob(string pName) {
		return false;
	}

	public override bool IsReadyForDrop(DropType dropType = DropType.FIELD){
		return false;
	}
	
	public override void harvest(){}

	public override void boost() {}

	public override int boostPrice() {
		return 0;
	}
	
	public override void ChangeState(string stateName) {
		currentState = GetStateByName(stateName);
		if (currentState != null) {
			// Plays only the first view of the state's first situation; asking for the current
			// state again replays it.
			PercentView pv =  currentState.situations[0].views[0];
			if (pv != null) {
				playAnimation(pv);
			}
		}
	}
	
	public override void NextState() {}

	public override bool revert {
		get;
		set;
	}

	public override void stop() {}

	public override void AttachToParent() {}

	public override void ChangeViewState(AnimationSituation pSituation) {}

	public override void placed() {
		afterPlaced();
	}

	public override void OnClick() {}
}
