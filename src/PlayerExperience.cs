/*
 * Maps experience to levels through a list of thresholds and keeps the current level's range in
 * the shared minExp and maxExp. getLabel and GetProgress read that range, so they reflect the last
 * GetLevel or UpdateLevel call.
 */
using System;
using UnityEngine;

[Serializable]
public class ExperienceType {
	public int experience = 100;
	public ItemPrice[] Bonus;
}
 
public class PlayerExperience : MonoBehaviour {
	public ExperienceType[] types;
	public static PlayerExperience instance;
	
	public static int maxExp;
	public static int minExp;
	
	void Awake() {
		instance = this;	
	}
	
	
	public static int GetLevel(int experience) {
		int retValue = 0;
		for (int i = 0; i < instance.types.Length; i++) {
			// The level is the first index whose threshold exceeds the experience, or else the
			// last index. With thresholds 100, 300 and 600, experience 150 gives level 1 with a
			// range of 100 to 300, and experience 50 gives index 0, which is raised to level 1.
			if (instance.types[i].experience > experience || i == instance.types.Length - 1) {
				retValue = i;
				maxExp = instance.types[i].experience;
				if (i > 0) {
					minExp = instance.types[i-1].experience;
				} else {
					minExp = 0;
				}
				break;
			}
		}
		if (retValue >= instance.types.Length)
			retValue = instance.types.Length - 1;
		if (retValue == 0) {
			retValue = 1;
		}
		
		return retValue;
	}
	
	public static ItemPrice[] getBonus(int pLevel) {
		// Level N uses entry N-1.
		if (pLevel-1 < instance.types.Length)
			return instance.types[pLevel-1].Bonus;
		return null;
	}
	
	public static string getLabel(int exp){
		return (exp-minExp).ToString() + " / " + (maxExp-minExp).ToString();
	}
		
	public static float GetProgress(int experience) {
		return ((float)(experience-minExp)/(float)(maxExp-minExp))*100;
	}
}
