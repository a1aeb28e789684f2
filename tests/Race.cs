using System.Text.RegularExpressions;
using UnityEngine;

// Saves what the menu saves before a race, and reads values out of the host's show lines.
static class Race
{
	public static string FreeDrive(int car, int map, string session)
	{
		Global.SaveGameMode(1);
		Global.SaveCarID(car);
		Global.SaveMapID(map);
		return Play.Run((10 + map).ToString(), session);
	}

	// Level mode as Menu1.SetLevelParams leaves it, on checkpoint set 2 (straight ahead).
	public static string LevelMode(int car, string session)
	{
		Global.SaveGameMode(2);
		Global.SaveCarID(car);
		Global.SaveMapID(7);
		Global.SaveCheckpointID(2);
		Global.SaveMaxLocalPoints(30);
		Global.SaveTimeStart(60);
		Global.SaveTimePlus(10);
		Global.SavePointsPlus(3);
		Global.SaveActionPointsPlus(8);
		return Play.Run("17", session);
	}

	// The values of NAME=... in the output, in order.
	public static float[] Values(string output, string name)
	{
		var found = new System.Collections.Generic.List<float>();
		foreach (Match m in Regex.Matches(output, "\\b" + name + "=(-?[0-9.]+)"))
			found.Add(float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture));
		return found.ToArray();
	}
}
