using UnityEngine;
using Xunit;

public class PlayerExperienceTests
{
	PlayerExperience Table(params int[] thresholds)
	{
		EngineHost.Reset();
		PlayerExperience table = new GameObject("experience").AddComponent<PlayerExperience>();
		table.types = new ExperienceType[thresholds.Length];
		for (int i = 0; i < thresholds.Length; i++)
		{
			table.types[i] = new ExperienceType();
			table.types[i].experience = thresholds[i];
		}
		return table;
	}

	[Fact]
	public void GetLevelFindsTheBandAndSetsTheBarRange()
	{
		Assert.Same(Table(0, 100, 250), PlayerExperience.instance);

		Assert.Equal(2, PlayerExperience.GetLevel(120));
		Assert.Equal(100, PlayerExperience.minExp);
		Assert.Equal(250, PlayerExperience.maxExp);
		Assert.Equal(50f, PlayerExperience.GetProgress(175));
		Assert.Equal("75 / 150", PlayerExperience.getLabel(175));

		Assert.Equal(1, PlayerExperience.GetLevel(0));
		Assert.Equal(0, PlayerExperience.minExp);
		Assert.Equal(100, PlayerExperience.maxExp);
		Assert.Equal(40f, PlayerExperience.GetProgress(40));
	}

	[Fact]
	public void GetLevelStopsAtTheLastEntry()
	{
		Table(0, 100, 250);
		Assert.Equal(2, PlayerExperience.GetLevel(5000));
		Assert.Equal(250, PlayerExperience.maxExp);
		Assert.Equal(100, PlayerExperience.minExp);

		Table(0);
		Assert.Equal(1, PlayerExperience.GetLevel(10));
		Assert.Equal(0, PlayerExperience.maxExp);
	}
}
