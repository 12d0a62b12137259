/*
 * Serializable recipe data: a name plus the ingredients HOContainer shows as hint buttons.
 */
using UnityEngine;

[System.Serializable]
public class HORecipe
{
	public ItemPrice[] ingridients;
	public string name;
}
