/// <summary>
/// The saved game state, each value through Numbers. Unsaved IDs and the game mode are -1, the
/// player level is 1 and the global points 0.
/// </summary>
public static class Global
{
	/// <summary>
	/// Writes the value under the mapID key pair through Numbers.SetInt. Every Save method here
	/// follows this pattern with its own pair. No Save method checks the range, so any int can be
	/// stored.
	/// </summary>
	public static void SaveMapID(int value)
	{
		Numbers.SetInt(Keys.key_mapID1, Keys.key_mapID2, value);
	}
	
	/// <summary>
	/// Gives -1 when neither key exists and also when the pair fails its check. In the second case
	/// Numbers.GetInt has already posted error 0 and requested the Error scene. The returned value
	/// alone does not show which of the two happened.
	/// </summary>
	public static int LoadMapID()
	{
		return Numbers.GetInt(Keys.key_mapID1, Keys.key_mapID2);
	}
	
	public static void SaveCarID(int value)
	{
		Numbers.SetInt(Keys.key_carID1, Keys.key_carID2, value);
	}
	
	public static int LoadCarID()
	{
		return Numbers.GetInt(Keys.key_carID1, Keys.key_carID2);
	}
	
	public static void SaveGameMode(int value)
	{
		Numbers.SetInt(Keys.key_gameMode1, Keys.key_gameMode2, value);
	}
	
	public static int LoadGameMode()
	{
		return Numbers.GetInt(Keys.key_gameMode1, Keys.key_gameMode2);
	}
	
	public static void SaveCheckpointID(int value)
	{
		Numbers.SetInt(Keys.key_checkpointID1, Keys.key_checkpointID2, value);
	}
	
	public static int LoadCheckpointID()
	{
		return Numbers.GetInt(Keys.key_checkpointID1, Keys.key_checkpointID2);
	}
	
	public static void SaveTimeStart(int value)
	{
		Numbers.SetInt(Keys.key_timeStart1, Keys.key_timeStart2, value);
	}
	
	public static int LoadTimeStart()
	{
		return Numbers.GetInt(Keys.key_timeStart1, Keys.key_timeStart2);
	}
	
	public static void SaveTimePlus(int value)
	{
		Numbers.SetInt(Keys.key_timePlus1, Keys.key_timePlus2, value);
	}
	
	public static int LoadTimePlus()
	{
		return Numbers.GetInt(Keys.key_timePlus1, Keys.key_timePlus2);
	}
	
	public static void SavePointsPlus(int value)
	{
		Numbers.SetInt(Keys.key_pointsPlus1, Keys.key_pointsPlus2, value);
	}
	
	public static int LoadPointsPlus()
	{
		return Numbers.GetInt(Keys.key_pointsPlus1, Keys.key_pointsPlus2);
	}
	
	public static void SaveActionPointsPlus(int value)
	{
		Numbers.SetInt(Keys.key_actionPointsPlus1, Keys.key_actionPointsPlus2, value);
	}
	
	public static int LoadActionPointsPlus()
	{
		return Numbers.GetInt(Keys.key_actionPointsPlus1, Keys.key_actionPointsPlus2);
	}
	
	public static void SaveMaxLocalPoints(int value)
	{
		Numbers.SetInt(Keys.key_maxLocalPoints1, Keys.key_maxLocalPoints2, value);
	}
	
	public static int LoadMaxLocalPoints()
	{
		return Numbers.GetInt(Keys.key_maxLocalPoints1, Keys.key_maxLocalPoints2);
	}
	
	public static void SavePlayerLevel(int value)
	{
		Numbers.SetInt(Keys.key_playerLevel1, Keys.key_playerLevel2, value);
	}
	
	public static int LoadPlayerLevel()
	{
		// A saved -1 also reads back as 1, since SetInt(-1) stores 210 and -98, which pass the
		// check and give -1. A broken pair reads as 1 too, after its error is posted.
		int level = Numbers.GetInt(Keys.key_playerLevel1, Keys.key_playerLevel2);
		// A new player starts at level 1.
		return level == -1 ? 1 : level;
	}
	
	public static void SaveGlobalPoints(int value)
	{
		Numbers.SetInt(Keys.key_globalPoints1, Keys.key_globalPoints2, value);
	}
	
	public static int LoadGlobalPoints()
	{
		int points = Numbers.GetInt(Keys.key_globalPoints1, Keys.key_globalPoints2);
		// Unsaved points, a saved -1 and a broken pair all read as 0, so a caller adding to this
		// total starts from zero in each of these cases.
		return points == -1 ? 0 : points;
	}
}
