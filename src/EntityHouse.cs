/*
 * Models a house entity whose only real work is showing or hiding its textured object and
 * attaching itself under the player entities object. The other game actions do nothing or return
 * false, zero, NONE or null. Both LoadParameters and lounch lead to AttachToParent.
 */
using UnityEngine;

public class EntityHouse : EntityBase
{
	public EntityHouse()
		: base()
	{ }

	//----------------------------------------------------------------
	// literal methods
	//----------------------------------------------------------------
	public override void AfterWake()
	{
		WhoAmI = EntityTypes.HOUSE;
	}

	public override void Show()
	{
		// A house without a textured object is skipped silently, and checking activeSelf avoids
		// redundant SetActive calls.
		if (texturedObject != null)
		{

			if (!texturedObject.activeSelf)
			{
				texturedObject.SetActive(true);
			}
		}
	}

	public override void Hide()
	{
		if (texturedObject != null)
		{

			if (texturedObject.activeSelf)
			{
				texturedObject.SetActive(false);
			}
		}
	}

	public override JSONObject Serialize()
	{
		// No JSON is produced for a house.
		return null;
	}	

	public override bool canAffect(AnimationSituation pAction)
	{
		return false;
	}

	public override void Affect(AnimationSituation pAction)
	{
	}

	public override void LoadParameters(JSONObject data)
	{
		
		// The data argument is ignored; loading only reparents the entity.
		AttachToParent();
	}

	public override void lounch(bool forcibly = false)
	{
		AttachToParent();
	}

	public override PlaintState ActionState()
	{
		return PlaintState.NONE;
	}

	public override bool setJob(string pName)
	{
		return false;
	}

	public override bool IsReadyForDrop(DropType dropType = DropType.FIELD)
	{
		return false;
	}

	public override void harvest()
	{
	}

	public override void boost()
	{
	}

	public override int boostPrice()
	{
		return 0;
	}

	public override void ChangeState(string stateName)
	{
		
	}

	public override void NextState()
	{
	}

	public override bool revert
	{
		get;
		set;
	}


	public override void stop()
	{
	}

	public override void AttachToParent()
	{
		// An existing parent is kept, so repeated calls from LoadParameters and lounch change
		// nothing after the first.
		if (myTrans.parent == null)
		{
			myTrans.parent = PlayerEntities.instance.gameObject.transform;
		}
	}

	public override void ChangeViewState(AnimationSituation pSituation)
	{
	}

	public override void placed()
	{
		afterPlaced();
	}

	public override void OnClick()
	{
	}
}
