using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Shows what a drop gave: a DropSprite of the item rises from the object on screen and goes away after a second.
/// </summary>
public class DropContainer : MonoBehaviour
{
	public DropSprite dropPrefab;

	public void DropItem(string pName, GameObject pObject, int pCount)
	{
		DropSprite drop = (DropSprite)Instantiate(dropPrefab);
		drop.name = pName + " " + pCount;
		drop.transform.parent = transform;
		drop.transform.position = Camera.main.WorldToScreenPoint(pObject.transform.position);
		drop.myEntity = pObject.GetComponent<EntityBase>();
		drop.init(pName);
		HOTween.To(drop.transform, 1f, new TweenParms().Prop("position", drop.transform.position + new Vector3(0, 60, 0)).OnComplete(() => Destroy(drop.gameObject)));
	}
}
