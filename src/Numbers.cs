using UnityEngine;

/// <summary>
/// Saves numbers as two offset copies under two keys, like the checked pairs in the scripts, so
/// that an edited save no longer matches.
/// </summary>
public static class Numbers
{
	public static void SetInt(string key1, string key2, int value)
	{
		// A value of 3 is stored as 214 and -94; the copies always differ by 308.
		PlayerPrefs.SetInt(key1, value + 211);
		PlayerPrefs.SetInt(key2, value - 97);
	}
	
	/// <summary>
	/// -1 where nothing is saved. A broken pair posts error 0 and also gives -1.
	/// </summary>
	public static int GetInt(string key1, string key2)
	{
		if (!PlayerPrefs.HasKey(key1) && !PlayerPrefs.HasKey(key2))
			return -1;
		int value1 = PlayerPrefs.GetInt(key1);
		int value2 = PlayerPrefs.GetInt(key2);
		if (PlayerPrefs.HasKey(key1) && PlayerPrefs.HasKey(key2) && value1 - value2 == 308)
			return value1 - 211;
		PostError(0);
		return -1;
	}
	
	/// <summary>
	/// Keeps the error index for the error scene, which shows its message.
	/// </summary>
	public static void PostError(int i)
	{
		PlayerPrefs.SetInt(Keys.key_error, i);
		Application.LoadLevel("Error");
	}
}
