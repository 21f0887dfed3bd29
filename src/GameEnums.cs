/*
 * Holds shared key strings, such as the one UpgradeHandler passes to PlayerPrefsX for bought
 * characters, and the enums for game mode, world lighting, difficulty and theme.
 */
using UnityEngine;

public static class GameEnums {

    public static string totalCoins = "totalCoins";
	/// <summary>
	/// The stored key is named vehicleBought, so changing this string makes saved purchase flags
	/// unreachable.
	/// </summary>
	public static string charactersBought = "vehicleBought";
	public static string controlInput  = "_controlInput";
	public static string ProfileName  = "_ProfileName";
	public static string ProfilePic  = "_ProfilePic";
	public static string MultiplayWins  = "_multiWins";
	public static string challangesCompleted  = "challangesDone";
	public static string InputFiledCount =  "InputFiledCount";
	public static string helpShowed  = "helpShowed";
	public static string levelsKey =  "levelsUnlocked";
	public static string bestDistance =  "_bestDistance";
	public static string bestScore =  "_bestScore";



}

/// <summary>
/// UpgradeHandler.PlayGame branches on GameManager._mode among these values.
/// </summary>
public enum GameMode { normal, oneWayLoop, twoWayLoop, challenge, multiplay, help, carRandom }

public enum WorldMode { day, night }

public enum Difficulty { easy, medium, hard, extremeHard }

public enum themeType { oneway, twoway }
