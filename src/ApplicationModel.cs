/*
 * Holds game-wide state as static fields, so any script can read or write it without a reference
 * to an instance; only CanClick starts at a non-default value (true).
 */
using UnityEngine;

public class ApplicationModel : MonoBehaviour {

	public static int Diff, LevelsPassed;

	public static float TotalTime;
	public static bool CanClick = true;

	public static int TotalMovesTA, TimeElapsed;

	public static bool TimeAttackStarted, GameOver, SendHighScore;

	public static bool ShowTutorial;

	public static int TutorialLevel;

	public static int PossibleTiles;

	public static bool PlayedGameYet;

	public static int PlayedWithoutAds;

	public static bool isGameCenterInit;

    public static int LevelsBeatInARow;
}
