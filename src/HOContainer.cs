/*
 * Fills the hint buttons for a hidden-object recipe: button 0 shows the recipe, each following
 * button shows one ingredient with a hint price, and buttons beyond the ingredient count are
 * hidden. When every ingredient has a nonzero count, the reward is granted at once.
 */
using UnityEngine;

public class HOContainer : MonoBehaviour 
{
	public HoButtonScript[] hoButtons;
	
	public void Init(HORecipe recipe)
	{				
		float koef = 0;
		switch(HiddenObjectProcessor.hintCount)
		{
			case 0:
				koef = 0.8f;
				break;
			case 1:
				koef = 0.8f;
				break;
			case 2: 
				koef = 1.6f;
				break;
			case 3:
				koef = 3.2f;
				break;
			default:
				koef = 4;
				break;
		}
		
		// The price grows with the square of the level: with two hints used at level 5, it is 1.6
		// * 25 = 40.
		int price = (int) (koef * Player.instance.level * Player.instance.level);
		int ost = 0;
		for(int ii = 0; ii < hoButtons.Length; ii++)
		{
			hoButtons[ii].gameObject.SetActive(true);
			if(ii == 0)
			{
				hoButtons[ii].init(recipe.name, false, 0, "1");
				continue;
			}
						
			if(recipe.ingridients.Length >= ii)
			{
				hoButtons[ii].init(recipe.ingridients[ii-1].typeName,
					recipe.ingridients[ii-1].count != 0,
					price);
					
				if(recipe.ingridients[ii-1].count == 0)
					ost++;
			}
			else
				hoButtons[ii].gameObject.SetActive(false);
		}
		if(ost == 0)
			HiddenObjectProcessor.Instance.doRewart();
	}
	
	private float f;
	
	/// <summary>
	/// Once a second, while timeStatus is negative, writes the remaining time onto button 0.
	/// </summary>
	void Update()
	{
		f+= Time.deltaTime;
		if(f > 1f)
		{
			f = 0;
			if(HiddenObjectProcessor.timeStatus < 0 && hoButtons[0].gameObject.activeSelf)
			{
				string timeLost = Clocks.ConvertTime( 0 - HiddenObjectProcessor.timeStatus);
				hoButtons[0].showTime(timeLost);
			}
		}
	}
}
