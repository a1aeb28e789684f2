/*
 * Drives the car picker (scene "1") and the two track pickers (scene "2" and scene "MapPicker")
 * through tap and run commands. Each test then checks which car or map ID was saved and whether
 * the menu, level 0, was loaded. A picker only saves when the item in front is tapped. An item
 * above the player level, or not allowed with the other saved choice, is either refused or left
 * out of the row.
 */
using UnityEngine;
using Xunit;

// The car picker and the two track pickers.
public class PickerTests
{
	/// <summary>
	/// Each copy of this tap command turns the row one step to the right.
	/// </summary>
	const string RightArrow = "tap 1200 690\n";

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from an empty save.
	/// </summary>
	public PickerTests() { Play.NewSave(); }

	[Fact]
	public void ArrowTurnsOneCarAndTheCarInFrontIsSaved()
	{
		string o = Play.Run("1", RightArrow + "run 4\ntap carPicker\n");
		Assert.Equal(1, Global.LoadCarID());
		Assert.Contains("load level 0", o);
	}

	[Fact]
	public void CarAboveThePlayerLevelIsNotSaved()
	{
		// Four steps right reach car 4, which needs player level 8, so tapping it saves nothing
		// and only shows the requirement.
		string o = Play.Run("1", RightArrow + RightArrow + RightArrow + RightArrow + "run 4\ntap carPicker\n");
		Assert.Contains("label: \"Player level requirement: 8\"", o);
		Assert.DoesNotContain("load level", o);
		Assert.Equal(-1, Global.LoadCarID());
		Global.SavePlayerLevel(8);
		// One tap on the left arrow lands on the same car 4, so the row wraps around. At level 8
		// the tap is accepted.
		Play.Run("1", "tap 40 690\nrun 4\ntap carPicker\n");
		Assert.Equal(4, Global.LoadCarID());
	}

	[Fact]
	public void OnlyCarsAllowedOnTheChosenMapAreShown()
	{
		// With map 2 saved, one step right saves car 2, so car 1 is not in this row.
		Global.SaveMapID(2);
		Play.Run("1", RightArrow + "run 4\ntap carPicker\n");
		Assert.Equal(2, Global.LoadCarID());
	}

	[Fact]
	public void ExitButtonLoadsTheMenu()
	{
		string o = Play.Run("1", "tap 640 690\nrun 0.4\nprefs\nrun 0.2\n");
		// The menu loads only after the prefs dump printed 0.4 into the run, so the exit is
		// delayed, and it saves no car.
		Assert.True(o.IndexOf("load level 0") > o.IndexOf("> prefs"));
		Assert.Equal(-1, Global.LoadCarID());
	}

	[Fact]
	public void TrackPickerSavesTheTappedMapsIndex()
	{
		Global.SaveCarID(1);
		// Two steps give ID 3, not 2, so the saved value is the map's own index rather than its
		// place in the row.
		string o = Play.Run("2", RightArrow + RightArrow + "run 4\ntap mapPicker\n");
		Assert.Equal(3, Global.LoadMapID());
		Assert.Contains("load level 0", o);
	}

	[Fact]
	public void TrackPickerHidesMapsAboveThePlayerLevel()
	{
		Play.Run("2", "tap 40 690\nrun 4\ntap mapPicker\n");
		Assert.Equal(4, Global.LoadMapID());
	}

	[Fact]
	public void SecondTrackPickerOffersTheCarsMaps()
	{
		Global.SaveCarID(2);
		// In this scene the tappable object is still named carPicker, but it saves a map ID.
		string o = Play.Run("MapPicker", RightArrow + "run 4\ntap carPicker\n");
		Assert.Equal(3, Global.LoadMapID());
		Assert.Contains("load level 0", o);
	}
}
