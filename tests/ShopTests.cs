/*
 * Covers the tuning scene ("4"), the stats scene ("5") and the error screen. Tuning shows each
 * item's price and minimum level, hides buying when level or credits fall short, and saves bought
 * items in the selected car's key row. Stats sells player levels up to a limit. The last test runs
 * the whole program in a temporary working directory so that the prefs.txt file it writes can be
 * edited between runs.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Tuning, stats and the error screen.
public class ShopTests
{
	public ShopTests() { Play.NewSave(); }

	/// <summary>
	/// Reads the pair at index and index + 1 of the car's key row. It returns -1 when nothing is
	/// saved.
	/// </summary>
	static int Saved(int car, int index) { return Numbers.GetInt(Keys.keyArray[car][index], Keys.keyArray[car][index + 1]); }

	[Fact]
	public void CarAboveThePlayerLevelCannotBeTuned()
	{
		// Four steps right reach the car needing level 8. Its motor buttons are hidden.
		string o = Play.Run("4", "tap toRight\ntap toRight\ntap toRight\ntap toRight\nshow motorButtonGroup\n");
		Assert.Contains("textName: \"Car needs player level: 8\"", o);
		Assert.Contains("motorButtonGroup active=False", o);
	}

	[Fact]
	public void UnownedItemShowsItsPriceAndBuyingNeedsLevelAndCredits()
	{
		Global.SaveGlobalPoints(1000);
		// At level 1, the 100-credit motor that needs level 4 shows its price but no buy button.
		string o = Play.Run("4", "tap motor1\nshow buyButtonGroup\n");
		Assert.Contains("textCosts: \"Credits: 100\\nMin lvl: 4\"", o);
		Assert.Contains("buyButtonGroup active=False", o);
		Global.SavePlayerLevel(4);
		// At level 4, motor1 can be bought, but motor2 still cannot.
		o = Play.Run("4", "tap motor2\nshow buyButtonGroup\ntap motor1\nshow buyButtonGroup\ntap toRight\nshow buyButtonGroup\n");
		// Another car hides the buy button of the item shown before.
		var shown = System.Text.RegularExpressions.Regex.Matches(o, "buyButtonGroup active=(\\w+)");
		Assert.Equal(new[] { "False", "True", "False" }, new[] { shown[0].Groups[1].Value, shown[1].Groups[1].Value, shown[2].Groups[1].Value });
	}

	[Fact]
	public void BuyingTakesTheCreditsAndAnOwnedItemBecomesActive()
	{
		Global.SaveGlobalPoints(1000);
		Global.SavePlayerLevel(4);
		// Buying motor1 for car 1 takes 100 of the 1000 credits.
		string o = Play.Run("4", "tap toRight\ntap motor1\ntap buyItem\nshow motor1\ntap motor1\nshow motorFrameGroup\n");
		Assert.Contains("textGlobalPoints: \"You have 900 RCS, lvl 4\"", o);
		Assert.Equal(900, Global.LoadGlobalPoints());
		// Car 1's row now holds 3 at index 0 and 1 at index 8. Car 0's index 8 stays unsaved.
		Assert.Equal(3, Saved(1, 0));
		Assert.Equal(1, Saved(1, 8));
		Assert.Equal(-1, Saved(0, 8));
		// Tapping the owned motor shows no price.
		Assert.Contains("textCosts: \"\"", o);
	}

	[Fact]
	public void BuyingALevelCostsLevelSquaredTimesTen()
	{
		// From level 3, the next level costs 3 × 3 × 10 = 90, which leaves 10 of 100 credits.
		// After that the buy group is hidden.
		Global.SavePlayerLevel(3);
		Global.SaveGlobalPoints(100);
		string o = Play.Run("5", "tap buyLevel\nshow buyLevelGroup\n");
		Assert.Contains("costNextLevelText: \"Next level costs 90 Credits\"", o);
		Assert.Contains("globalPointsText: \"You have 10 Credits\"", o);
		Assert.Contains("currentLevelText: \"Current Player level: 4\"", o);
		Assert.Contains("buyLevelGroup active=False", o);
		Assert.Equal(4, Global.LoadPlayerLevel());
		Assert.Equal(10, Global.LoadGlobalPoints());
	}

	[Fact]
	public void StatsStopAtTheLevelLimit()
	{
		// Level 9 shows the limit text and hides buying even with 1000 credits. The exit button
		// loads the menu.
		Global.SavePlayerLevel(9);
		Global.SaveGlobalPoints(1000);
		string o = Play.Run("5", "tap buyLevel\nshow buyLevelGroup\ntap exitButton\nrun 1\n");
		Assert.Contains("costNextLevelText: \"You reached player level limit\"", o);
		Assert.Contains("buyLevelGroup active=False", o);
		Assert.Contains("load level 0", o);
	}

	[Fact]
	public void DamagedSaveReadByALaterRunShowsTheErrorScreen()
	{
		// Program runs in this temporary directory, so prefs.txt is written and read there.
		string home = Directory.GetCurrentDirectory(), folder = Directory.CreateTempSubdirectory().FullName;
		Directory.SetCurrentDirectory(folder);
		try
		{
			Global.SaveMapID(3);
			Play.Program("0", "");
			// Editing one half of the saved map pair on disk breaks it.
			File.WriteAllText("prefs.txt", File.ReadAllText("prefs.txt").Replace("mapID1 = 214", "mapID1 = 216"));
			// Clearing the in-memory prefs makes the next run read the edited file.
			Play.NewSave();
			string o = Play.Program("0", "tap exitButton\nrun 1\n");
			Assert.Contains("load level Error", o);
			Assert.Contains("errorText: \"The saved data was changed.\"", o);
			Assert.Contains("quit", o);
			// An error code the error screen does not name shows the generic text.
			File.WriteAllText("prefs.txt", "error = 9\n");
			Assert.Contains("errorText: \"Unknown Error\"", Play.Program("Error", ""));
		}
		finally
		{
			Directory.SetCurrentDirectory(home);
			Directory.Delete(folder, true);
		}
	}
}
