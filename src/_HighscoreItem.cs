/*
 * Runs once when the time-attack results screen starts. It shows how many levels the run passed
 * and grants one-time achievements for finishing with zero levels or with a prime count. It then
 * stores a new local best, submits the run to the platform leaderboard and resets the shared
 * time-attack state in ApplicationModel. PlayerPrefs flags keep each achievement from being
 * awarded twice. On iOS, Game Center calls run only once ApplicationModel.isGameCenterInit is set,
 * while Android reports through the Google Play manager without that check. The reset comes last
 * because every earlier step reads ApplicationModel.LevelsPassed.
 */
using System;
using System.Collections;
using UnityEngine;

public class _HighscoreItem : MonoBehaviour {
	private const String LEADERBOARD_NAME = "TimeAttack";

	private const String ClientID = "YOUR_CLIENT_ID.apps.googleusercontent.com";
	private const String LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

	private const String PRIME_ACHIEVEMENT = "YOUR_PRIME_ACHIEVEMENT_ID";
	private const String DAMNHARD_ACHIEVEMENT = "YOUR_DAMNHARD_ACHIEVEMENT_ID";
	private const String THATSEASY_ACHIEVEMENT = "YOUR_THATSEASY_ACHIEVEMENT_ID";
	private const String SEENALL_ACHIEVEMENT = "YOUR_SEENALL_ACHIEVEMENT_ID";
	private const String HOWDIDYOU_ACHIEVEMENT = "YOUR_HOWDIDYOU_ACHIEVEMENT_ID";
	private const String TIMEATTACKED_ACHIEVEMENT = "YOUR_TIMEATTACKED_ACHIEVEMENT_ID";
	private const String AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT = "YOUR_AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT_ID";

	public UILabel scNumber;
	public UILabel scName;
	public UILabel scMoves;
	public UILabel scScore;
	public UILabel scTime;
	public UILabel scoreLabel;

	// LOCALIZATION
	public UILabel TranslatedLabel;

	void Start(){

		// Copied to the label now, because the reset at the end of Start sets LevelsPassed to 0.
		scoreLabel.text = ApplicationModel.LevelsPassed.ToString();

		if (Application.platform == RuntimePlatform.IPhonePlayer) {

			GameCenterManager.registerAchievement(PRIME_ACHIEVEMENT);
			GameCenterManager.registerAchievement(DAMNHARD_ACHIEVEMENT);
			GameCenterManager.registerAchievement(THATSEASY_ACHIEVEMENT);
			GameCenterManager.registerAchievement(SEENALL_ACHIEVEMENT);
			GameCenterManager.registerAchievement(HOWDIDYOU_ACHIEVEMENT);
			GameCenterManager.registerAchievement(TIMEATTACKED_ACHIEVEMENT);
			GameCenterManager.registerAchievement(AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT);

			// An absent key reads as 0, which means auto-init is allowed; _MenuLogic.OnAuthFailed
			// sets it to 1, and the menu's show buttons set it back to 0.
			int DidIWantGameCenter = PlayerPrefs.GetInt("DoIWantGameCenter");
			// The static flag outlives scene loads, so it stops init from being called again each
			// time this screen opens.
			if (DidIWantGameCenter == 0 && !ApplicationModel.isGameCenterInit){
				GameCenterManager.init();
				ApplicationModel.isGameCenterInit = true;
			}
		}

		// CHECK TO SEE IF YOU GOT THE ACHIEVEMENT
		int ANBFTAlreadyGotten = PlayerPrefs.GetInt("SentAintNobody");
		// Earned by a run that passes zero levels. The SentAintNobody flag limits this branch to
		// once, and _MenuLogic.Start later resubmits while the flag is 1.
		if (ANBFTAlreadyGotten == 0 && ApplicationModel.LevelsPassed == 0) {
			PlayerPrefs.SetInt("SentAintNobody",1);
			PlayerPrefs.Save();
			SoundManager.PlaySFX(SoundManager.LoadFromGroup("Achievement"));

			// SEND ACHIEVEMENT
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				if (ApplicationModel.isGameCenterInit){
					GameCenterManager.submitAchievement(100.0f, AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT, true);
				}
			} else if (Application.platform == RuntimePlatform.Android) {
				GooglePlayManager.instance.reportAchievementById(AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT);
			}

		}

		// CHECK TO SEE IF YOU GOT THE ACHIEVEMENT
		int PrimeAlreadyGotten = PlayerPrefs.GetInt("SentIsPrime");
		// Example: a run of 7 levels qualifies, while a run of 9 or 1 does not.
		if (PrimeAlreadyGotten == 0 && IsPrimeNumber(ApplicationModel.LevelsPassed)) {
			PlayerPrefs.SetInt("SentIsPrime",1);
			PlayerPrefs.Save();
			SoundManager.PlaySFX(SoundManager.LoadFromGroup("Achievement"));

			// SEND ACHIEVEMENT
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				if (ApplicationModel.isGameCenterInit){
					GameCenterManager.submitAchievement(100.0f, PRIME_ACHIEVEMENT, true);
				}
			} else if (Application.platform == RuntimePlatform.Android) {
				GooglePlayManager.instance.reportAchievementById(PRIME_ACHIEVEMENT);
			}
		}

		// CHECK FOR HIGHEST SCORE AND SUBMIT IT AS A SCORE
		int HighestScore = PlayerPrefs.GetInt("HighestScore");
		// Raises the stored best only. For example, a stored 5 and a run of 8 store 8 and set
		// SentHighestScore to 1, which _MenuLogic.ShowLeaderboards later submits and clears; a run
		// of 3 changes nothing.
		if (HighestScore < ApplicationModel.LevelsPassed){
			PlayerPrefs.SetInt("SentHighestScore",1);
			PlayerPrefs.SetInt("HighestScore", ApplicationModel.LevelsPassed);
			PlayerPrefs.Save();
		}

		// SUBMIT TO LEADERBOARDS
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if (ApplicationModel.isGameCenterInit){
				GameCenterManager.reportScore(ApplicationModel.LevelsPassed, LEADERBOARD_ID);
			}
		} else if (Application.platform == RuntimePlatform.Android) {
			GooglePlayManager.instance.submitScore("leaderboard_timeattack",ApplicationModel.LevelsPassed);
		}

		//RESET STATIC VARIABLES
		ApplicationModel.TotalMovesTA = 0;
		ApplicationModel.LevelsPassed = 0;
		ApplicationModel.Diff = 0;
		// TotalTime goes back to 70 here, while the other counters go back to zero or false.
		ApplicationModel.TotalTime = 70;
		ApplicationModel.GameOver = false;
		ApplicationModel.SendHighScore = false;

	}

	/// <summary>
	/// Uses trial division up to num / 2 and keeps looping after the first divisor is found. Values
	/// below 2 return false. For 2 and 3 mid is 1, so the loop body never runs and they return
	/// true. For 9, mid is 4 and i = 3 divides it, giving false.
	/// </summary>
	public bool IsPrimeNumber(int num){
		bool isPrimeNumber = num >= 2;
		int mid = num / 2 ; //no need to go beyond mid
		int i = 0;
		for (i = 2; i <= mid ; i++)
		{
			if (num % i == 0) {
				isPrimeNumber = false;
			}
		}
		return isPrimeNumber;
	}

	/// <summary>
	/// Coroutine that waits one second, clears TimeAttackStarted, then loads the Highscores screen.
	/// </summary>
	IEnumerator GameOverTime(){
		yield return new WaitForSeconds(1); // WAIT FOR TIME ATTACK START TO STOP

		ApplicationModel.TimeAttackStarted = false;
		SMGameEnvironment.Instance.SceneManager.LoadScreen("Highscores", "SMBlindsTransition");
	}
}
