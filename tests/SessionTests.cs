/*
 * Jobs 9-11: the session start, the intro and the first tutorial.
 */
using UnityEngine;
using Xunit;

public class SessionTests
{
	[Fact]
	public void FirstSessionSeedsPantryTentsAndBattery()
	{
		using (var game = new Game())
		{
			Assert.Equal(5, ItemsActivity.getInstance().getPantryNumObject("SNACK"));
			Assert.Equal(2, ItemsActivity.getInstance().getPantryNumObject("WATER_BOTTLE"));
			Assert.Equal(3, PlayerPrefs.GetInt("TENT_count"));
			Assert.Equal(100, PlayerPrefs.GetInt("battery_level"));
		}
	}
}
