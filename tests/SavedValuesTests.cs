/*
 * Checks that Numbers stores each saved value as a pair of keys and treats any mismatch as
 * tampering, by returning -1, posting error 0 and requesting the Error scene. It also checks the
 * defaults Global gives a new player and the per-vehicle key rows in Keys. Each test resets the
 * engine and the prefs first. The assembly attribute turns off parallel test runs, since every
 * test class shares the same static PlayerPrefs values and engine state.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The checked pairs that every saved value goes through (Numbers) and the defaults a new player
// gets (Global).
public class SavedValuesTests
{
	public SavedValuesTests()
	{
		Engine.Reset();
		Play.NewSave();
	}

	[Fact]
	public void SavedValueComesBackAndNothingSavedIsMinusOne()
	{
		Assert.Equal(-1, Numbers.GetInt("a1", "a2"));
		Numbers.SetInt("a1", "a2", 7);
		Assert.Equal(7, Numbers.GetInt("a1", "a2"));
		// The two stored ints differ, so a pair is not two copies of the value.
		Assert.NotEqual(PlayerPrefs.GetInt("a1"), PlayerPrefs.GetInt("a2"));
		Assert.Null(Engine.levelRequested);
	}

	[Fact]
	public void BrokenPairPostsErrorZeroAndLoadsTheErrorScene()
	{
		Numbers.SetInt("a1", "a2", 7);
		// Shifting one half by 100 breaks the pair. The read returns -1 instead of either value.
		PlayerPrefs.SetInt("a1", PlayerPrefs.GetInt("a1") + 100);
		Assert.Equal(-1, Numbers.GetInt("a1", "a2"));
		Assert.True(PlayerPrefs.HasKey(Keys.key_error));
		Assert.Equal(0, PlayerPrefs.GetInt(Keys.key_error));
		Assert.Equal("Error", Engine.levelRequested);
	}

	[Fact]
	public void HalfAPairIsBrokenToo()
	{
		// A pair with only one half saved counts as broken too.
		PlayerPrefs.SetInt("a1", 5);
		Assert.Equal(-1, Numbers.GetInt("a1", "a2"));
		Assert.Equal("Error", Engine.levelRequested);
	}

	[Fact]
	public void NewPlayerHasLevelOneNoPointsAndNoChoices()
	{
		Assert.Equal(1, Global.LoadPlayerLevel());
		Assert.Equal(0, Global.LoadGlobalPoints());
		Assert.Equal(-1, Global.LoadMapID());
		Assert.Equal(-1, Global.LoadCarID());
		Assert.Equal(-1, Global.LoadGameMode());
		Global.SavePlayerLevel(4);
		Global.SaveGlobalPoints(250);
		Global.SaveCarID(0);
		Assert.Equal(4, Global.LoadPlayerLevel());
		Assert.Equal(250, Global.LoadGlobalPoints());
		Assert.Equal(0, Global.LoadCarID());
	}

	[Fact]
	public void EachVehicleHasItsOwnItemKeys()
	{
		// Five vehicle rows of 16 distinct keys each. An item pair saved in row 0 is not seen by
		// row 1.
		Assert.Equal(5, Keys.keyArray.Length);
		Numbers.SetInt(Keys.keyArray[0][8], Keys.keyArray[0][9], 2);
		Assert.Equal(-1, Numbers.GetInt(Keys.keyArray[1][8], Keys.keyArray[1][9]));
		Assert.All(Keys.keyArray, row => Assert.Equal(16, System.Linq.Enumerable.Count(System.Linq.Enumerable.Distinct(row))));
	}
}
