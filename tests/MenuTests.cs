/*
 * Each test starts from a new save and runs a scene through Play.Run: "0" for the main menu,
 * "menu" for the track menu. The scripts tap named buttons, wait, show objects, press keys or run
 * prefs. Tests look for "load level N", "quit" or shown state in the output, or read the save back
 * through Global. Runs in one test share the save, so a later run sees what an earlier one stored.
 */
using UnityEngine;
using Xunit;

// The main menu and the track menu.
public class MenuTests
{
	public MenuTests() { Play.NewSave(); }

	[Fact]
	public void FreeDriveChoiceSavesModeAndOpensThePickers()
	{
		string o = Play.Run("0", "tap modeDrive\nrun 1\ntap selectCar\n");
		Assert.Equal(1, Global.LoadGameMode());
		Assert.Contains("load level 1", o);
		// A new run still finds free drive saved, so selectTrack opens level 2.
		o = Play.Run("0", "tap selectTrack\n");
		Assert.Contains("load level 2", o);
	}

	[Fact]
	public void ChoiceShowsPreviewAndDeselectDropsIt()
	{
		Global.SaveGameMode(1);
		Global.SaveCarID(2);
		Global.SaveMapID(3);
		// deselectCar removes the saved car's preview, hides startObj and saves car −1.
		string o = Play.Run("0", "show menuCar2\nshow startObj\ntap deselectCar\nrun 0.1\nshow menuCar2\nshow startObj\n");
		Assert.Contains("menuCar2(Clone) active=True", o);
		Assert.Contains("startObj active=True", o);
		Assert.Contains("nothing is menuCar2", o);
		Assert.Contains("startObj active=False", o);
		Assert.Equal(-1, Global.LoadCarID());
	}

	[Fact]
	public void PickersDoNothingOutsideFreeDrive()
	{
		// modeLevel, tapped last, saves mode 2, so selectCar loads nothing.
		string o = Play.Run("0", "tap modeDrive\nrun 1\ntap modeLevel\ntap selectCar\n");
		Assert.DoesNotContain("load level", o);
		Assert.Equal(2, Global.LoadGameMode());
	}

	[Fact]
	public void FreeDriveStartLoadsTheRaceOfTheMap()
	{
		Global.SaveGameMode(1);
		Global.SaveCarID(0);
		Global.SaveMapID(3);
		// Loaded level is map plus 10 here: map 3 gives 13, map 5 gives 15 below.
		Assert.Contains("load level 13", Play.Run("0", "tap start\n"));
		// Closing the more tab brings free drive back with its start button.
		Assert.Contains("load level 13", Play.Run("0", "tap moreTab\nrun 1\ntap moreTab\nrun 1\ntap start\n"));
	}

	[Fact]
	public void LevelModeShowsOneButtonPerLevelAndSavesTheLevel()
	{
		Global.SavePlayerLevel(3);
		// Tapping the level button stores map 5, car 0 and the timing and point values read back
		// below.
		string o = Play.Run("0", "tap modeLevel\nrun 2\ntap levelButton\nshow carPrePlane\nshow mapPrePlane\ntap start\n");
		Assert.Contains("numberText: \"3\"", o);
		Assert.Contains("material=car0", o);
		Assert.Contains("material=map5", o);
		Assert.Contains("load level 15", o);
		Assert.Equal(5, Global.LoadMapID());
		Assert.Equal(0, Global.LoadCarID());
		Assert.Equal(0, Global.LoadCheckpointID());
		Assert.Equal(10, Global.LoadMaxLocalPoints());
		Assert.Equal(60, Global.LoadTimeStart());
		Assert.Equal(10, Global.LoadTimePlus());
		Assert.Equal(1, Global.LoadPointsPlus());
		Assert.Equal(10, Global.LoadActionPointsPlus());
	}

	[Fact]
	public void MoreTabOpensTheShopTuningAndStatsOnlyWhenOpen()
	{
		// moreTuning is off screen until the tab opens; shop, tuning and stats load 3, 4 and 5.
		string o = Play.Run("0", "tap moreTuning\ntap moreTab\nrun 2\nshow morePlane\ntap moreShop\n");
		Assert.Contains("nothing on screen is moreTuning", o);
		Assert.Contains("morePlane active=True pos=(77.39, 29.", o);
		Assert.Contains("load level 3", o);
		Assert.Contains("load level 4", Play.Run("0", "tap moreTab\nrun 2\ntap moreTuning\n"));
		Assert.Contains("load level 5", Play.Run("0", "tap moreTab\nrun 2\ntap moreStats\n"));
	}

	[Fact]
	public void LeavingQuitsAfterHalfASecond()
	{
		string o = Play.Run("0", "tap exitButton\nrun 0.4\nprefs\nrun 0.2\n");
		// Quit follows prefs at 0.4 s, so exit waits about half a second.
		Assert.True(o.IndexOf("quit") > o.IndexOf("> prefs"));
		// Carriage returns are dropped so EndsWith works on either line ending.
		Assert.EndsWith("quit\n", Play.Run("0", "key escape\nrun 1\n").Replace("\r", ""));
	}

	[Fact]
	public void TrackMenuPlaysOnlyTheChosenTracksParticles()
	{
		// Start does nothing until a track is chosen; then only particles3 plays.
		string o = Play.Run("menu", "tap start\ntap track03\nshow particles3\nshow particles1\ntap start\n");
		Assert.Contains("nothing on screen is start", o);
		Assert.Contains("particles3 active=True", o);
		Assert.Contains("ParticleSystem: isPlaying=True", o);
		Assert.Contains("ParticleSystem: isPlaying=False", o);
		Assert.Contains("titleText: \"Loading...\"", o);
		Assert.Contains("load level 3", o);
		Assert.Contains("quit", Play.Run("menu", "key escape\n"));
	}
}
