using UnityEngine;

public enum resolutionType{
	small,
	normal,
	large,
	xlarge
};

/// <summary>
/// Sorts the screen into the height bands that the font pickers use.
/// </summary>
public static class DisplayMetricsUtil
{
	/// <summary>
	/// Up to 480, up to 600, up to 800, and above; the int value indexes a four-font array.
	/// </summary>
	public static resolutionType GetResolutionType()
	{
		if (Screen.height <= 480)
			return resolutionType.small;
		if (Screen.height <= 600)
			return resolutionType.normal;
		if (Screen.height <= 800)
			return resolutionType.large;
		return resolutionType.xlarge;
	}
}
