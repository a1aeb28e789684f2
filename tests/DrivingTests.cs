/*
 * Each test starts from a new save and drives one vehicle in free drive through Race.FreeDrive,
 * whose first argument picks it: 0 car, 1 tank, 2 crawler, 3 drifter, 4 bigfoot, going by the
 * objects each test shows. A text script presses, releases, tilts, pushes, places, waits and
 * shows. Race.Values gives one number per show that prints a field, so index n is the n-th such
 * show in script order.
 */
using UnityEngine;
using Xunit;

// The five vehicles under a finger, tilt and speed, and the upgrades they read.
public class DrivingTests
{
	/// <summary>
	/// A press stays held until released at the same point, so the scripts release one pedal before
	/// pressing the other.
	/// </summary>
	const string Throttle = "press 300 300\n", Brake = "press 900 300\n";

	/// <summary>
	/// xUnit builds a new instance for every test, so each gets a new save; points or player levels
	/// are saved after it.
	/// </summary>
	public DrivingTests() { Play.NewSave(); }

	[Fact]
	public void CarThrottleBrakeReverseSteerAndSpeedCap()
	{
		// Collider shows, in order: 0 and 1 are flCollider after 0.3 and 0.8 s of throttle, 2 is
		// rlCollider, 3 and 4 are flCollider after 0.2 and 0.6 s of braking, 5 follows the tilt, 6
		// is frCollider after the push to 30.
		string o = Race.FreeDrive(0, 0, Throttle + "run 0.3\nshow flCollider\nrun 0.5\nshow flCollider\nshow rlCollider\nshow particles\nshow car\n"
			+ "release 300 300\n" + Brake + "run 0.2\nshow flCollider\nshow backlight1\nrun 0.4\nshow flCollider\n"
			+ "tilt 0.3\nrun 1\nshow flCollider\nshow flWheelHolder\nrelease 900 300\n" + Throttle + "push car 0 0 30\nrun 0.1\nshow frCollider\nshow particles_slip_left\n"
			+ "push car 30 0 0\nrun 0.1\nshow particles_slip_left\nplace car 0 3 0\nrun 0.1\ntilt 0.3 0.5\nrun 0.5\nshow car\n");
		float[] motor = Race.Values(o, "motorTorque"), brake = Race.Values(o, "brakeTorque");
		// Still rising at 0.3 s, so only a range is fixed.
		Assert.InRange(motor[0], 25, 32);
		Assert.Equal(49, motor[1], 2);
		Assert.Equal(36.75, motor[2], 2);
		Assert.Contains("ParticleSystem: isPlaying=True", o);
		Assert.True(Race.Values(o, "volume")[0] > 0.3);
		Assert.True(Race.Values(o, "pitch")[0] > 1.5);
		Assert.Equal(56, brake[3], 2);
		Assert.Contains("materials=[backlightOn]", o);
		// Braking past 0.6 s drives backwards: −29.4 is 0.6 of 49 with the sign turned.
		Assert.Equal(-29.4, motor[4], 2);
		Assert.Equal(21.6, Race.Values(o, "steerAngle")[5], 1);
		Assert.Contains("flWheelHolder active=True pos=(0, 0.5, 0) rot=(0, 21.6,", o);
		// Pushed to 30 with throttle held, the car gets no torque: the speed cap.
		Assert.Equal(0, motor[6]);
		// Straight at speed the rear wheels raise no dust, pushed sideways they do.
		var dust = System.Text.RegularExpressions.Regex.Matches(o, "particles_slip_left active[^>]*isPlaying=(\\w+)");
		Assert.Equal(new[] { "False", "True" }, new[] { dust[0].Groups[1].Value, dust[1].Groups[1].Value });
		// In the air, tilting forward from the take-off pitch pushes the body down.
		Assert.Matches("velocity=\\(30, -[0-9]", o);
	}

	[Fact]
	public void CarWheelVisualsFollowTheGround()
	{
		string o = Race.FreeDrive(0, 0, "show rlWheelHolder\nplace car 0 3 0\nrun 1\nshow rlWheelHolder\n");
		// Contains matches a prefix, so only whole degrees of the rotation are fixed.
		Assert.Contains("rlWheelHolder active=True pos=(0, 0.5, 0) rot=(0, 0, 359.", o);
		Assert.Contains("rlWheelHolder active=True pos=(0, 3, 0) rot=(0, 0, 25.", o);
	}

	[Fact]
	public void TankSplitsTorqueByTiltSpinsOnTheSpotAndMovesItsTrack()
	{
		string o = Race.FreeDrive(1, 0, Throttle + "tilt 0.5\nrun 0.6\nshow rCollider1\nshow lCollider1\nshow smokeParticles\nshow tank\n"
			+ Brake + "run 0.1\nshow rCollider2\nshow lCollider2\nshow link\npush tank 0 0 10\nrun 0.5\nshow link\n");
		float[] motor = Race.Values(o, "motorTorque");
		// Under tilt 0.5, lCollider1 gets more than twice rCollider1's torque, and both drive
		// forward.
		Assert.True(motor[1] > 2 * motor[0] && motor[0] > 0);
		Assert.Contains("ParticleSystem: isPlaying=True", o);
		Assert.Matches("clip=max, loop=True, playOnAwake=True, volume=0.[6-9]", o);
		Assert.Matches("clip=idle, loop=True, playOnAwake=True, volume=0.[0-4]", o);
		// Brake and tilt together steer the sides −45 and 45, spinning on the spot.
		Assert.Equal(new[] { -45f, 45f }, new[] { Race.Values(o, "steerAngle")[2], Race.Values(o, "steerAngle")[3] });
		// The tank's torque multiplier (0.7 with no upgrade) holds in every physics step.
		Assert.Equal(14, motor[3], 2);
		var links = System.Text.RegularExpressions.Regex.Matches(o, "link\\(Clone\\) active=True pos=(\\S+ \\S+ \\S+)");
		// Any change in the position text between the first two link clone matches counts as the
		// track moving.
		Assert.NotEqual(links[0].Groups[1].Value, links[1].Groups[1].Value);
	}

	[Fact]
	public void TankReleasePlaysTheWindDown()
	{
		string o = Race.FreeDrive(1, 0, Throttle + "run 1.2\nrelease 300 300\nshow tank\n");
		Assert.Contains("clip=down, loop=False, playOnAwake=False, volume=1, isPlaying=True", o);
	}

	[Fact]
	public void CrawlerSharesTorqueByGroundContactAndReversesAfterOneSecond()
	{
		string o = Race.FreeDrive(2, 0, Throttle + "run 0.3\nshow flCollider\nshow flWcForward\nrelease 300 300\n"
			+ Brake + "run 0.6\nshow flCollider\nrun 0.6\nshow flCollider\nrelease 900 300\n" + Throttle + "place crawler 0 3 0\nrun 0.1\nshow flWcForward\n");
		// Index 1 is flWcForward; 2 and 3 are flCollider after 0.6 and 1.2 s of braking; 4 is
		// flWcForward in the air.
		float[] motor = Race.Values(o, "motorTorque");
		Assert.Equal(1.4, motor[0], 2);
		Assert.Equal(7, motor[1], 2);
		Assert.Equal(21, Race.Values(o, "brakeTorque")[2], 2);
		Assert.True(motor[3] < 0);
		Assert.Equal(0, motor[4]);
	}

	[Fact]
	public void DrifterIsPushedSidewaysOnlyWithAllWheelsDown()
	{
		string o = Race.FreeDrive(3, 0, "push drifter 1 0 5\nrun 0.1\nshow drifter\nplace drifter 0 5 0\npush drifter 1 0 5\nrun 0.1\nshow drifter\n"
			+ Throttle + "run 0.6\nshow flCollider\n");
		// On the ground the push gives over 1.1; placed 5 up, the same push leaves currentSpeed at
		// 1.
		Assert.True(Race.Values(o, "currentSpeed")[0] > 1.1);
		Assert.Equal(1, Race.Values(o, "currentSpeed")[1], 3);
		Assert.Equal(84, Race.Values(o, "motorTorque")[0], 2);
	}

	[Fact]
	public void BigfootSteersTheRearOppositeAndItsAxlesFollow()
	{
		Global.SavePlayerLevel(8);
		string o = Race.FreeDrive(4, 0, "tilt 0.3\nrun 1\nshow flCollider\nshow rlCollider\nshow frontAufhaengung\nplace bigfoot 0 0.7 0\nrun 1\nshow frontAufhaengung\n");
		float[] steer = Race.Values(o, "steerAngle");
		// Rear wheels steer the same 21.6 as the front, the other way.
		Assert.Equal(21.6, steer[0], 1);
		Assert.Equal(-21.6, steer[1], 1);
		Assert.Contains("frontAufhaengung active=True pos=(0, 1, 0) rot=(5.", o);
		Assert.Contains("frontAufhaengung active=True pos=(0, 1.2, 0) rot=(11.", o);
	}

	[Fact]
	public void UpgradesBoughtInTuningReachTheCar()
	{
		Global.SaveGlobalPoints(1000);
		Global.SavePlayerLevel(8);
		// Scene "4" is the one moreTuning loads in MenuTests; the 1000 saved points pay for the
		// motor and chassis upgrades.
		Play.Run("4", "tap motor1\ntap buyItem\ntap motor1\ntap tuningChassis\nrun 1\ntap chassis1\ntap buyItem\ntap chassis2\ntap buyItem\ntap chassis2\n");
		string o = Race.FreeDrive(0, 0, "show car\n");
		Assert.Contains("torqueMulti=0.9, maxSpeedMulti=0.75, batteryMulti=-15, tyresMulti=-12", o);
		// The tank keeps its own unupgraded values after the same purchases.
		Assert.Contains("torqueMulti=0.7, maxSpeedMulti=0.6, batteryMulti=0", Race.FreeDrive(1, 0, "show tank\n"));
	}
}
