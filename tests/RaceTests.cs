/*
 * Runs the race scenes through Race.FreeDrive and Race.LevelMode and checks what they print: the
 * spawned vehicle, the action bar's reset, view and walk buttons, and leaving with escape. It also
 * covers the checkpoint round's markers, HUD actions and payout, camera distances, see-through
 * scenery, and small effects. Free drive has no HUD or round. Level mode starts one with the
 * values LevelMode saves, and ends it on time running out or on the last marker.
 */
using UnityEngine;
using Xunit;

// The race scene, its action bar, leaving it, the checkpoint round, the HUD, the
// cameras and the small effects.
public class RaceTests
{
	/// <summary>
	/// Screen taps on the action bar buttons, named by what each does.
	/// </summary>
	const string View = "tap 384 36\n", Walk = "tap 640 36\n", Reset = "tap 100 36\n", Exit = "tap 1100 36\n";

	public RaceTests() { Play.NewSave(); }

	[Fact]
	public void FreeDriveRaceHasTheChosenVehicleAndNoRound()
	{
		string o = Race.FreeDrive(1, 0, "show tank\ngui\nshow hud\npush tank 0 0 10\nrun 2\nshow cameraHolder\n");
		// The chosen vehicle spawns at half a unit above the origin. The first view is 1 of 4.
		Assert.Contains("tank(Clone) active=True pos=(0, 0.5, 0)", o);
		Assert.Contains("\"View 1/4\"", o);
		Assert.Contains("nothing is hud", o);
		// The camera's target has moved after 2 s of pushing, and its Z value is still above -30.
		Assert.True(Race.Values(o, "Z_targetPos")[0] > -30);
	}

	[Fact]
	public void LevelModeRaceStartsTheRoundWithTheLevelsValues()
	{
		Global.SavePlayerLevel(2);
		// Starting from the menu at player level 2 loads race scene 15. That scene spawns the
		// plain car.
		string o = Play.Run("0", "tap modeLevel\nrun 2\ntap levelButton\ntap start\nshow marker_points\nshow hud\n");
		Assert.Contains("load level 15", o);
		Assert.Contains("car(Clone)", Play.Run("15", "show car\n"));
		// Round start: 0 of 10 points, 5 of 10 action points, 60 s and 10 checkpoints.
		Assert.Contains("bar_point_text: \"0/10\"", o);
		Assert.Contains("bar_action_text: \"5/10\"", o);
		Assert.Contains("time_text: \"60\"", o);
		Assert.Contains("checkpoint_text: \"10\"", o);
		Assert.Contains("hud(Clone) active=True pos=(0, -100, 0)", o);
	}

	[Fact]
	public void ActionBarResetsSwitchesViewsAndWalks()
	{
		// Four view taps cycle 2, 3, 4 and back to 1. The second walk tap hands control back to
		// the car.
		string o = Race.FreeDrive(0, 0, "push car 0 0 10\nrun 1\n" + Reset + "show car\n" + View + "run 0.1\ngui\nshow cameraHolder\n" + View + "show cameraHolder\n"
			+ View + "show cameraHolder\n" + View + "run 0.1\ngui\nshow cameraHolder\n" + Walk + "show firstPersonControls\nshow car\nshow cameraHolder\n" + Walk + "show car\n");
		Assert.Contains("car(Clone) active=True pos=(0, 0.5, 0)", o);
		Assert.Contains("velocity=(0, 0, 0)", o);
		Assert.Contains("\"View 2/4\"", o);
		// View 2 is a follow camera.
		Assert.Contains("SmoothFollow: distance=10, height=5, damping=3, enabled=True", o);
		// View 3 puts the camera holder at head height inside the car.
		Assert.Contains("cameraHolder active=True pos=(0, 1.7, 0.5)", o);
		Assert.Contains("SmoothLookAt: damping=6, enabled=True", o);
		Assert.Contains("\"View 1/4\"", o);
		Assert.Contains("firstPersonControls active=True", o);
		Assert.Contains("useControlling=False", o);
		// While walking, the car does not take input and the camera holder is switched off.
		Assert.Contains("cameraHolder active=False", o);
		Assert.True(o.LastIndexOf("useControlling=True") > o.LastIndexOf("useControlling=False"));
	}

	[Fact]
	public void LeavingAFreeDriveClearsTheChoice()
	{
		// Escape shows the exit camera at once. Level 0 loads only after the prefs dump at 0.4 s,
		// and both choices are reset to -1.
		string o = Race.FreeDrive(0, 0, "key escape\nshow exitCam\nrun 0.4\nprefs\nrun 0.2\n");
		Assert.Contains("exitCam active=True", o);
		Assert.True(o.IndexOf("load level 0") > o.IndexOf("> prefs"));
		Assert.Equal(-1, Global.LoadCarID());
		Assert.Equal(-1, Global.LoadMapID());
	}

	[Fact]
	public void LeavingARoundTakesASecondPress()
	{
		// In level mode, escape ends the round and shows the payout. Level 0 loads only after the
		// Exit button is tapped.
		string o = Race.LevelMode(0, "key escape\nrun 1.1\n" + Exit + "run 1\n");
		Assert.Contains("finalText: \"You got: 0 Credits, Total: 0\"", o);
		Assert.True(o.IndexOf("load level 0") > o.IndexOf(Exit.Trim()));
	}

	[Fact]
	public void MarkersScoreTheirTypeAndTheRoundPaysOut()
	{
		Global.SaveGlobalPoints(50);
		// The payout is added to the 50 saved credits.
		string o = Race.LevelMode(0, "run 1\nplace car marker_points\nrun 0.1\nplace car marker_time\nrun 0.1\nplace car marker_action\nrun 0.1\n"
			+ "press 300 300\nrun 3\nshow car\nrun 70\n");
		// The timer counts down from 60.
		Assert.Contains("time_text: \"59\"", o);
		// A points marker adds 3 toward the saved maximum of 30.
		Assert.Contains("bar_point_text: \"3/30\"", o);
		// A time marker adds 10: 59 + 10 = 69.
		Assert.Contains("time_text: \"69\"", o);
		// An action marker adds 8, capped at 10.
		Assert.Contains("bar_action_text: \"10/10\"", o);
		// Three markers: 10 - 3 = 7 left.
		Assert.Contains("checkpoint_text: \"7\"", o);
		// Driving into a press drains the battery and tyres below 1.
		Assert.True(Race.Values(o, "batteryState")[0] < 1 && Race.Values(o, "tyresState")[0] < 1);
		// Running out of time pays out the 3 round points: 50 + 3 = 53, and this is saved.
		Assert.Contains("finalText: \"You got: 3 Credits, Total: 53\"", o);
		Assert.Equal(53, Global.LoadGlobalPoints());
	}

	[Fact]
	public void TenMarkersEndTheRound()
	{
		string session = "";
		// Ten checkpoint markers take the remaining count from 10 to 0, which ends the round
		// before any timeout.
		for (int i = 0; i < 10; i++) session += "place car checkpoint\nrun 0.1\n";
		string o = Race.LevelMode(0, session);
		Assert.Contains("checkpoint_text: \"0\"", o);
		Assert.Matches("finalText: \"You got: [0-9]+ Credits", o);
	}

	[Fact]
	public void HudActionsCostTwoPointsAndLockWhenShort()
	{
		// Each action costs 2: 5 → 3 → 1. With 1 left, the battery button turns red and the third
		// tap finds no button.
		string o = Race.LevelMode(0, "tap actionBattPlus\ntap actionTyresPlus\nshow button_battery\ntap actionBattPlus\n");
		Assert.Contains("bar_action_text: \"3/10\"", o);
		Assert.Contains("bar_action_text: \"1/10\"", o);
		Assert.Contains("Material button_battery: color=RGBA(1, 0, 0, 1)", o);
		Assert.Contains("nothing on screen is actionBattPlus", o);
	}

	[Fact]
	public void TankFireSpendsAmmoAndScoresTheNearestMarkerAhead()
	{
		// Car 1 is the tank. Ammo costs 2 (5 → 3). Firing scores one marker (10 → 9) and starts
		// the cannon particles.
		string o = Race.LevelMode(1, "show marker_points\ntap actionAmmoPlus\ntap fire\nshow cannon\n");
		Assert.Contains("bar_action_text: \"3/10\"", o);
		Assert.Contains("checkpoint_text: \"9\"", o);
		Assert.Contains("ParticleSystem: isPlaying=True", o);
	}

	[Fact]
	public void CamerasFollowAndLayOutAndSceneryTurnsSeeThrough()
	{
		string o = Race.FreeDrive(0, 2, "push car 0 0 20\nrun 2\npush car 0 0 0\nrun 3\nshow cameraHolder\nshow car\nshow leftGroup\nshow rightGroup\n"
			+ "place house 0 7 28\nplace tree 0 11 20\nrun 0.1\nshow tree\nplace wall 0 15 14\nrun 0.1\nshow wall\n"
			+ "place house 40 5 40\nplace tree -40 5 40\nplace wall 60 5 40\nrun 0.1\nshow tree\nshow house\nshow wall\n");
		// After driving on map 2, the follow camera settles about 40 back and 20 to 25 up.
		Assert.InRange(Race.Values(o, "Z_currentDistance")[0], 39, 40.5f);
		Assert.InRange(Race.Values(o, "Y_currentDistance")[0], 20, 25);
		Assert.Contains("leftGroup active=True pos=(20, -100, -290)", o);
		Assert.Contains("rightGroup active=True pos=(335.56, -100, -290)", o);
		// A tree between camera and car swaps to its transparent material, then swaps back after
		// the car moves on.
		Assert.Contains("Material treeTransparent", o);
		Assert.Contains("Material tree:", o);
		// Each blocking house entry swaps once on its own, then each swaps back.
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(o, "print: matTransparent").Count);
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(o, "print: matDiffuse").Count);
		// Only the wall on the camera's line stays transparent. The wall and house off to the side
		// keep their diffuse material.
		Assert.Contains("wall active=True pos=(0, 15, 14) rot=(0, 0, 0) tag=wall\n  Renderer: enabled=True, material=houseTransparent", o);
		Assert.Contains("wall active=True pos=(60, 5, 40) rot=(0, 0, 0) tag=wall\n  Renderer: enabled=True, material=houseDiffuse", o);
		Assert.Contains("house active=True pos=(40, 5, 40) rot=(0, 0, 0) tag=house\n  Renderer: enabled=True, material=houseDiffuse", o);
	}

	[Fact]
	public void FrameRateTextPlasmaAndSpeedSensor()
	{
		string o = Race.FreeDrive(2, 0, "run 1\nshow plasma\npush crawler 0 0 10\nrun 0.3\n");
		// The frame-rate text, the plasma texture scroll after 1 s, and the crawler's speed sensor
		// printout.
		Assert.Contains("fps: \"50.00\"", o);
		Assert.Contains("mainTextureOffset=(0.1, 0.05)", o);
		Assert.Contains("print: 036    036", o);
	}
}
