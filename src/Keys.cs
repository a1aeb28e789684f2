using System;

/// <summary>
/// PlayerPrefs keys. Every saved number is written under a pair of keys, one per offset copy.
/// </summary>
public static class Keys
{
	public static string key_error = "error";
	
	public static string key_mapID1 = "mapID1";
	public static string key_mapID2 = "mapID2";
	public static string key_carID1 = "carID1";
	public static string key_carID2 = "carID2";
	public static string key_gameMode1 = "gameMode1";
	public static string key_gameMode2 = "gameMode2";
	public static string key_checkpointID1 = "checkpointID1";
	public static string key_checkpointID2 = "checkpointID2";
	public static string key_timeStart1 = "timeStart1";
	public static string key_timeStart2 = "timeStart2";
	public static string key_timePlus1 = "timePlus1";
	public static string key_timePlus2 = "timePlus2";
	public static string key_pointsPlus1 = "pointsPlus1";
	public static string key_pointsPlus2 = "pointsPlus2";
	public static string key_actionPointsPlus1 = "actionPointsPlus1";
	public static string key_actionPointsPlus2 = "actionPointsPlus2";
	public static string key_maxLocalPoints1 = "maxLocalPoints1";
	public static string key_maxLocalPoints2 = "maxLocalPoints2";
	public static string key_playerLevel1 = "playerLevel1";
	public static string key_playerLevel2 = "playerLevel2";
	public static string key_globalPoints1 = "globalPoints1";
	public static string key_globalPoints2 = "globalPoints2";
	
	/// <summary>
	/// One row per vehicle type. Per item type, two keys for the bit mask of owned items come
	/// first (indexes 0 to 7), then two keys for the active item (indexes 8 to 15).
	/// </summary>
	public static string[][] keyArray = new string[][]
	{
		VehicleKeys(type.car),
		VehicleKeys(type.tank),
		VehicleKeys(type.crawler),
		VehicleKeys(type.drifter),
		VehicleKeys(type.bigfoot)
	};
	
	private static string[] VehicleKeys(type vehicle)
	{
		int types = Enum.GetValues(typeof(itemType)).Length;
		string[] keys = new string[4 * types];
		for (int i = 0; i < types; i++)
		{
			keys[2 * i] = vehicle + "_owned_" + (itemType)i + "1";
			keys[2 * i + 1] = vehicle + "_owned_" + (itemType)i + "2";
			keys[2 * i + 2 * types] = vehicle + "_active_" + (itemType)i + "1";
			keys[2 * i + 1 + 2 * types] = vehicle + "_active_" + (itemType)i + "2";
		}
		return keys;
	}
}
