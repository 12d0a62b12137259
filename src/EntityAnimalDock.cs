using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Home of wild animals, its EntityWildAnimal children. While its state grows, its first animal can be dragged onto
/// an entity of type affectingEntity to apply affectAction; the dock then moves on to its next state (a rest) and
/// follows its first animal out of it: a resting dock shows that animal's timer and sells its speed-up. Saved with
/// its state and that timer, which its animals take again when it launches.
/// </summary>
public class EntityAnimalDock : EntityBase
{
	public AnimationSituation affectAction;
	public EntityTypes affectingEntity;
	/// <summary>
	/// Seconds an animal stays on the garbage it clears before it leaves for home.
	/// </summary>
	public float workTime = 3f;
	[System.NonSerialized]
	public List<EntityWildAnimal> animals = new List<EntityWildAnimal>();

	public void added(EntityWildAnimal animal)
	{
		if (!animals.Contains(animal))
		{
			animals.Add(animal);
		}
	}

	public void Affect(EntityBase pEntity)
	{
		if (pEntity == null || !pEntity.canAffect(affectAction))
		{
			return;
		}
		pEntity.Affect(affectAction);
		if (affectAction == AnimationSituation.DESTROY && animals.Count > 0)
		{
			StartCoroutine(work(animals[0], pEntity));
		}
		NextState();
	}

	/// <summary>
	/// The animal stays on the garbage (which is cleared once no animal is left on it), then goes home with a
	/// firework.
	/// </summary>
	IEnumerator work(EntityWildAnimal animal, EntityBase pEntity)
	{
		// Control drops the animal after this call, which sends it walking home.
		yield return null;
		animal.enabled = false;
		animal.transform.parent = pEntity.transform;
		yield return new WaitForSeconds(workTime);
		animal.enabled = true;
		animal.DoGoBack();
	}

	public Vector3 getBase()
	{
		return transform.position;
	}

	public Transform getParent()
	{
		return transform;
	}

	public override void AfterWake()
	{
		WhoAmI = EntityTypes.WILD_DOCK;
		foreach (EntityWildAnimal animal in GetComponentsInChildren<EntityWildAnimal>(true))
		{
			animal.myBuildingObject = this;
			added(animal);
		}
	}

	void Update()
	{
		if (!lounched || currentState == null || currentState.plaintState == PlaintState.GROW || animals.Count == 0)
		{
			return;
		}
		EntityWildAnimal animal = animals[0];
		currentTimer = animal.currentTimer;
		if (animal.currentState != null && animal.currentState.name == currentState.nextState)
		{
			NextState();
		}
	}

	public override void ChangeState(string stateName)
	{
		currentState = GetStateByName(stateName);
		currentTimer = -1;
		currentSituation = null;
		if (currentState.situations.Length > 0)
		{
			playAnimation(currentState.situations[0].views[0]);
		}
		if (Control.instance != null)
		{
			Control.instance.updateState(this);
		}
	}

	public override void lounch(bool forcibly = false)
	{
		if (lounched && !forcibly)
		{
			return;
		}
		lounched = true;
		long timer = currentTimer;
		ChangeState(currentState == null ? defaultState : currentState.name);
		AttachToParent();
		foreach (EntityWildAnimal animal in animals)
		{
			animal.ChangeState(currentState.name);
			if (timer > 0)
			{
				animal.currentTimer = timer;
			}
		}
	}

	public override void OnClick()
	{
		Control.instance.ChangeCurrentTarget(gameObject);
		Control.instance.doShowMenu();
	}

	public override int boostPrice()
	{
		return animals.Count > 0 ? animals[0].boostPrice() : 0;
	}

	public override void boost()
	{
		if (animals.Count > 0)
		{
			animals[0].boost();
		}
	}

}
