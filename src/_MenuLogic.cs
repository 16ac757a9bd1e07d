/*
 * Drives the main menu. Start applies the sound settings, sets up ads, and awards cross-mode
 * achievements from PlayerPrefs flags. It also sends a player who has not finished the tutorial
 * into it, and on iOS it registers achievements, hooks Game Center events and starts
 * authentication. The public methods are button handlers: they load scenes, open achievement and
 * leaderboard screens, toggle the difficulty panel and set ApplicationModel.Diff. Game Center
 * state is shared through the static ApplicationModel.isGameCenterInit and the PlayerPrefs key
 * DoIWantGameCenter. OnAuthFailed sets that key to 1 to stop auto-init, and the show buttons set
 * it back to 0.
 */
using UnityEngine;
using System;

public class _MenuLogic : MonoBehaviour {
	
	private const String ANDROID_INTERSTITIAL_AD_UNIT_ID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
	private const String ANDROID_BANNERS_AD_UNIT_ID = "YOUR_ANDROID_BANNERS_AD_UNIT_ID";
	
	private const String IOS_INTERSTITIAL_AD_UNIT_ID = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
	private const String IOS_BANNERS_AD_UNIT_ID = "YOUR_IOS_BANNERS_AD_UNIT_ID";

	private const String ClientID = "YOUR_CLIENT_ID.apps.googleusercontent.com";
	private const String LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	
	private const String PRIME_ACHIEVEMENT = "YOUR_PRIME_ACHIEVEMENT_ID";
	private const String DAMNHARD_ACHIEVEMENT = "YOUR_DAMNHARD_ACHIEVEMENT_ID";
	private const String THATSEASY_ACHIEVEMENT = "YOUR_THATSEASY_ACHIEVEMENT_ID";
	private const String SEENALL_ACHIEVEMENT = "YOUR_SEENALL_ACHIEVEMENT_ID";
	private const String HOWDIDYOU_ACHIEVEMENT = "YOUR_HOWDIDYOU_ACHIEVEMENT_ID";
	private const String TIMEATTACKED_ACHIEVEMENT = "YOUR_TIMEATTACKED_ACHIEVEMENT_ID";
	private const String AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT = "YOUR_AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT_ID";
	
	/// <summary>
	/// Records which panel ToggleDifficulty last showed; false means the regular menu is visible.
	/// </summary>
	private Boolean ShowDifficulty = false;
	public GameObject DifficultyButtons;
	public GameObject RegularMenu;

	/// <summary>
	/// True between the interstitial loaded and opened events.
	/// </summary>
	private Boolean IsInterstisialsAdReady = false;

	// LOCALIZATION
	public UILabel TranslatedLabel;

	private Boolean HideUI;
	private GameObject HideTop;
	private GameObject HideBottom;
	
	/// <summary>
	/// The order matters. Sound settings come first so the achievement sounds below play at the
	/// stored volume. Award checks then run before the tutorial redirect, and Game Center setup
	/// runs last.
	/// </summary>
	void Start() {

		// SETUP CHOICE OF MUSIC
		RefreshMusicalChoice();

		GoogleMobileAd.Init (ANDROID_BANNERS_AD_UNIT_ID, IOS_BANNERS_AD_UNIT_ID);
		GoogleMobileAd.SetInterstisialsUnitID (ANDROID_INTERSTITIAL_AD_UNIT_ID, IOS_INTERSTITIAL_AD_UNIT_ID);
		GoogleMobileAd.AddTestDevice("YOUR_TEST_DEVICE_ID");

		// IF YOU'VE COMPLETED THE TUTORIAL
		int CompletedTutorial = PlayerPrefs.GetInt("CompletedTutorial");
		int SeenItAll = PlayerPrefs.GetInt("Iveseenitall");

		// KEEP IT PENDING WHILE GAME CENTER IS NOT INITIALISED
		if (SeenItAll == 0 && (ApplicationModel.isGameCenterInit || Application.platform != RuntimePlatform.IPhonePlayer)) {
			// Reached only while the seen-all award is unsent, and on iOS only once Game Center is
			// initialised. Otherwise the check stays pending and is retried on a later Start.
			int TAdone = PlayerPrefs.GetInt("PlayedTimeAttack");
			int Easydone = PlayerPrefs.GetInt("BeatEasy");
			int Mediumdone = PlayerPrefs.GetInt("BeatMedium");
			int Harddone = PlayerPrefs.GetInt("BeatHard");
			int Damndone = PlayerPrefs.GetInt("BeatDamn");

			// All five mode flags must be exactly 1.
			if (TAdone == 1 && Easydone == 1 && Mediumdone == 1 && Harddone == 1 && Damndone == 1) {

				// CHECK TO SEE IF YOU GOT THE ACHIEVEMENT
				SoundManager.PlaySFX (SoundManager.LoadFromGroup ("Achievement"));

				// SEND ACHIEVEMENT
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					if(ApplicationModel.isGameCenterInit){
						GameCenterManager.submitAchievement(100.0f, SEENALL_ACHIEVEMENT, true);
					}
				} else if (Application.platform == RuntimePlatform.Android) {
					GooglePlayManager.instance.reportAchievementById(SEENALL_ACHIEVEMENT);
				}

				// Stored only after submitting, so the award is never rechecked; on iOS the outer
				// condition has already confirmed init.
				PlayerPrefs.SetInt("Iveseenitall",1);
				PlayerPrefs.Save();
			}
		}

		// CHECK TO SEE IF YOU GOT THE ACHIEVEMENT
		int PrimeAlreadyGotten = PlayerPrefs.GetInt("SentIsPrime");
		// This branch runs when the flag is already 1, so every menu Start with the flag set plays
		// the sound and resubmits. An award earned while Game Center was not initialised therefore
		// still reaches it later. Setting the flag to 1 again leaves it unchanged.
		if (PrimeAlreadyGotten == 1) {
			SoundManager.PlaySFX(SoundManager.LoadFromGroup("Achievement"));

			// SEND ACHIEVEMENT
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				if (ApplicationModel.isGameCenterInit){
					GameCenterManager.submitAchievement(100.0f, PRIME_ACHIEVEMENT, true);
				}
			} else if (Application.platform == RuntimePlatform.Android) {
				GooglePlayManager.instance.reportAchievementById(PRIME_ACHIEVEMENT);
			}

			PlayerPrefs.SetInt("SentIsPrime",1);
			PlayerPrefs.Save();
		}

		// CHECK TO SEE IF YOU GOT THE ACHIEVEMENT
		int ANBFTAlreadyGotten = PlayerPrefs.GetInt("SentAintNobody");
		// Same resubmit-on-every-Start pattern as the prime award above.
		if (ANBFTAlreadyGotten == 1) {
			SoundManager.PlaySFX (SoundManager.LoadFromGroup ("Achievement"));

			// SEND ACHIEVEMENT
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				if (ApplicationModel.isGameCenterInit){
					GameCenterManager.submitAchievement(100.0f, AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT, true);
				}
			}
			else if (Application.platform == RuntimePlatform.Android) {
				GooglePlayManager.instance.reportAchievementById(AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT);
			}

			PlayerPrefs.SetInt("SentAintNobody",1);
			PlayerPrefs.Save();
		}

		// EVENTS
		GoogleMobileAd.addEventListener ("on_interstitial_ad_loaded", OnInterstisialsLoaded);
		// These listeners are paired with removeEventListener calls in OnDestroy, which must name
		// the same handlers.
		GoogleMobileAd.addEventListener ("on_interstitial_ad_opened", OnInterstisialsOpen);
		
		// IF YOU HAVEN'T COMPLETED THE TUTORIAL
		if (CompletedTutorial == 0 && !ApplicationModel.ShowTutorial) {
			// GO THROUGH THE TUTORIAL
			ApplicationModel.ShowTutorial = true;
			// ShowTutorial stops this redirect from repeating while it is set. BackToMenu clears
			// it and sets CompletedTutorial to 1, which ends the redirect for good.
			SMGameEnvironment.Instance.SceneManager.LoadLevel("LevelGeneration", "SMBlindsTransition");
		}

		// LOCALIZATION
		if (TranslatedLabel != null) {
			TranslatedLabel.text = Language.Get("TRANSLATEDBY");
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer) {

			//REGISTER ACHIEVEMENTS
			GameCenterManager.registerAchievement(PRIME_ACHIEVEMENT);
			GameCenterManager.registerAchievement(DAMNHARD_ACHIEVEMENT);
			GameCenterManager.registerAchievement(THATSEASY_ACHIEVEMENT);
			GameCenterManager.registerAchievement(SEENALL_ACHIEVEMENT);
			GameCenterManager.registerAchievement(HOWDIDYOU_ACHIEVEMENT);
			GameCenterManager.registerAchievement(TIMEATTACKED_ACHIEVEMENT);
			GameCenterManager.registerAchievement(AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT);

			// IOS ADDED EVENTS
			GameCenterManager.dispatcher.addEventListener("game_center_achievements_loaded", OnAchievementsLoaded);
			// OnAuth sets isGameCenterInit; OnAuthFailed stores DoIWantGameCenter = 1 so later
			// Starts skip auto-init.
			GameCenterManager.dispatcher.addEventListener("game_center_achievement_progress", OnAchievementProgress);
			GameCenterManager.dispatcher.addEventListener("game_center_achievements_reset",  OnAchievementsReset );               
			GameCenterManager.dispatcher.addEventListener("game_center_leader_board_score_loaded", OnLeaderBoarScoreLoaded);
			GameCenterManager.dispatcher.addEventListener("game_center_player_authenticated",    OnAuth);
			GameCenterManager.dispatcher.addEventListener("game_center_player_authentification_failed",    OnAuthFailed);
			
			// AUTHORIZE 
			int DidIWantGameCenter = PlayerPrefs.GetInt("DoIWantGameCenter");
			// The flag is set right after calling init, without waiting for OnAuth.
			if (DidIWantGameCenter == 0 && !ApplicationModel.isGameCenterInit){
				GameCenterManager.init();
				ApplicationModel.isGameCenterInit = true;
			}
		
		}
	}

	/// <summary>
	/// Clears tutorial mode and resets time-attack counters if a run was under way. It shows an
	/// interstitial after a played game and, when the tutorial is left unfinished, posts a
	/// skipped-tutorial event and marks the tutorial done before returning to the main menu.
	/// </summary>
	public void BackToMenu(){

		// IF YOU WERE PLAYING A TUTORIAL
		Boolean WasInTutorial = ApplicationModel.ShowTutorial;
		// Captured before clearing, because the skipped-tutorial check below needs the old value.
		ApplicationModel.ShowTutorial = false;
		
		//RESET STATIC VARIABLES
		if (ApplicationModel.TimeAttackStarted) {
			ApplicationModel.TimeAttackStarted = false;
			ApplicationModel.TotalMovesTA = 0;
			ApplicationModel.LevelsPassed = 0;
			ApplicationModel.Diff = 0;
			ApplicationModel.GameOver = false;
			ApplicationModel.SendHighScore = false;
		}

		//SHOW INTERSTITIAL ADS
		if (ApplicationModel.PlayedGameYet) {
			GoogleMobileAd.StartInterstitialAd();
			// Cleared so that only one interstitial is shown per played game.
			ApplicationModel.PlayedGameYet = false;
		}

		// SEND SKIPPED TUTORIAL EVENT
		if (WasInTutorial) {
			int CompletedTutorial = PlayerPrefs.GetInt("CompletedTutorial");
			if (CompletedTutorial == 0) {
				// Requires a GameManager-tagged object with a _GameManager component in the
				// current scene.
				_GameManager myGame = GameObject.FindWithTag("GameManager").GetComponent<_GameManager>();
				if (myGame.myCountly != null) {
					CountlyEvent SkippedIntroTutorial = new CountlyEvent();
					SkippedIntroTutorial.Key = "SkippedIntroTutorial";
					SkippedIntroTutorial.Count = 1;
					myGame.myCountly.PostEvent(SkippedIntroTutorial);
				}
				// Leaving the tutorial counts as completing it, so Start no longer redirects into
				// it.
				PlayerPrefs.SetInt("CompletedTutorial",1);
				PlayerPrefs.Save();
			}
		}
		
		SMGameEnvironment.Instance.SceneManager.LoadScreen("MainMenu", "SMBlindsTransition");
	}

	public void HighscoresScreen(){
		SMGameEnvironment.Instance.SceneManager.LoadScreen("Highscores", "SMBlindsTransition");
	}

	public void FirstLevel(){
		SMGameEnvironment.Instance.SceneManager.LoadLevel("LevelGeneration", "SMBlindsTransition");
	}
	
	/// <summary>
	/// Loads the same scene as FirstLevel, but with ShowTutorial set.
	/// </summary>
	public void TutorialLevel(){
		ApplicationModel.ShowTutorial = true;
		SMGameEnvironment.Instance.SceneManager.LoadLevel("LevelGeneration", "SMBlindsTransition");
	}
	
	public void SecondLevel(){
		SMGameEnvironment.Instance.SceneManager.LoadLevel("LevelGenerationHarder", "SMBlindsTransition");
	}

	public void TimeAttack(){
		SMGameEnvironment.Instance.SceneManager.LoadLevel("TimeAttack", "SMBlindsTransition");
	}

	public void ReplayLevel(){
		SMGameEnvironment.Instance.SceneManager.LoadLastPlayedLevel ("SMBlindsTransition");
	}

	public void OpenMelteRen(){
		Application.OpenURL("http://www.studio-site.example/");
	}

	public void OpenIxriZo(){
		Application.OpenURL(Language.Get("PXLDJLINK"));
	}
	
	public void QuitApp(){
		Application.Quit();
	}

	/// <summary>
	/// On Android it connects if needed and opens the achievements UI straight away. On iOS
	/// pressing the button clears the opt-out flag. If Game Center is not yet initialised it only
	/// calls init, and isGameCenterInit is then set by OnAuth rather than here.
	/// </summary>
	public void ShowAchievs(){
		if (Application.platform == RuntimePlatform.Android) {
			
			if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)  {
				GooglePlayConnection.instance.connect();
			}
			
			GooglePlayManager.instance.showAchivmentsUI();
			
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {

			int DidIWantGameCenter = PlayerPrefs.GetInt("DoIWantGameCenter");
			
			if(DidIWantGameCenter == 1){
				PlayerPrefs.SetInt("DoIWantGameCenter",0);
				PlayerPrefs.Save();
			}
			
			if(ApplicationModel.isGameCenterInit){
				GameCenterManager.showAchievements();
			} else {
				GameCenterManager.init ();
			}
			
		}
	}

	/// <summary>
	/// First flushes a pending best score, which the results screen marks with SentHighestScore =
	/// 1, then opens the leaderboard. On iOS the flush waits until Game Center is initialised.
	/// </summary>
	public void ShowLeaderboards(){
		// CHECK FOR HIGHEST SCORE AND SUBMIT IT AS A SCORE
		int HighestScore = PlayerPrefs.GetInt("HighestScore");
		int SentHighest = PlayerPrefs.GetInt("SentHighestScore");
		// KEEP IT PENDING WHILE GAME CENTER IS NOT INITIALISED
		if (SentHighest == 1 && (ApplicationModel.isGameCenterInit || Application.platform != RuntimePlatform.IPhonePlayer)) {
			// SUBMIT TO LEADERBOARDS
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				if (ApplicationModel.isGameCenterInit){
					GameCenterManager.reportScore(HighestScore, LEADERBOARD_ID);
				}
			} else if (Application.platform == RuntimePlatform.Android) {
				GooglePlayManager.instance.submitScore("leaderboard_timeattack",HighestScore);
			}
			
			// Cleared only when the submit branch ran, so on iOS without init the score stays
			// pending for the next press.
			PlayerPrefs.SetInt("SentHighestScore",0);
			PlayerPrefs.Save();
		}

		if (Application.platform == RuntimePlatform.Android) {

			if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)  {
				GooglePlayConnection.instance.connect();
			}
			
			// Android submits to "leaderboard_timeattack" above but opens the board here by
			// LEADERBOARD_ID.
			GooglePlayManager.instance.showLeaderBoardById(LEADERBOARD_ID);
			
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {

			int DidIWantGameCenter = PlayerPrefs.GetInt("DoIWantGameCenter");
			
			if(DidIWantGameCenter == 1){
				PlayerPrefs.SetInt("DoIWantGameCenter",0);
				PlayerPrefs.Save();
			}

			if(ApplicationModel.isGameCenterInit){
				GameCenterManager.showLeaderBoard (LEADERBOARD_ID);
			} else {
				GameCenterManager.init ();
			}
		}
	}

	/// <summary>
	/// The first call ever also hides the TryNewDifficulty prompt and records that in PlayerPrefs.
	/// Every call swaps between the difficulty buttons and the regular menu.
	/// </summary>
	public void ToggleDifficulty(){
		int TriedDiff = PlayerPrefs.GetInt("HasChangedDiffBefore");
		if (TriedDiff == 0) {
			PlayerPrefs.SetInt("HasChangedDiffBefore",1);
			PlayerPrefs.Save();
			_GameManager myGame = GameObject.FindWithTag("GameManager").GetComponent<_GameManager>();
			myGame.TryNewDifficulty.SetActive(false);
		}

		if (ShowDifficulty) {
			NGUITools.SetActive(DifficultyButtons, false);
			NGUITools.SetActive(RegularMenu, true);
			ShowDifficulty = false;
		} else {
			NGUITools.SetActive(DifficultyButtons, true);
			NGUITools.SetActive(RegularMenu, false);
			ShowDifficulty = true;
		}
	}

	/// <summary>
	/// The four setters store Diff as 0, 2, 4 or 6 for easy, medium, hard and damn. Each also
	/// resets the win streak and reloads the current scene.
	/// </summary>
	public void SetEasy(){
		ApplicationModel.Diff = 0;
		ApplicationModel.LevelsBeatInARow = 0;
		Application.LoadLevel(Application.loadedLevel);
	}

	public void SetMedium(){
		ApplicationModel.Diff = 2;
		ApplicationModel.LevelsBeatInARow = 0;
		Application.LoadLevel(Application.loadedLevel);
	}

	public void SetHard(){
		ApplicationModel.Diff = 4;
		ApplicationModel.LevelsBeatInARow = 0;
		Application.LoadLevel(Application.loadedLevel);
	}

	public void SetDamn(){
		ApplicationModel.Diff = 6;
		ApplicationModel.LevelsBeatInARow = 0;
		Application.LoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// Removes every listener added in Start. The Game Center removals run on every platform, even
	/// though the adds happen on iOS only.
	/// </summary>
	void OnDestroy() {
		GoogleMobileAd.removeEventListener ("on_interstitial_ad_loaded", OnInterstisialsLoaded);
		GoogleMobileAd.removeEventListener ("on_interstitial_ad_opened", OnInterstisialsOpen);
		GameCenterManager.dispatcher.removeEventListener("game_center_achievements_loaded", OnAchievementsLoaded);
		GameCenterManager.dispatcher.removeEventListener("game_center_achievement_progress", OnAchievementProgress);
		GameCenterManager.dispatcher.removeEventListener("game_center_achievements_reset",  OnAchievementsReset );
		GameCenterManager.dispatcher.removeEventListener("game_center_leader_board_score_loaded", OnLeaderBoarScoreLoaded);
		GameCenterManager.dispatcher.removeEventListener("game_center_player_authenticated",    OnAuth);
		GameCenterManager.dispatcher.removeEventListener("game_center_player_authentification_failed",    OnAuthFailed);
	}

	private void OnInterstisialsLoaded() {
		IsInterstisialsAdReady = true;	
	}
	
	private void OnInterstisialsOpen() {	
		IsInterstisialsAdReady = false;
	}

	private void OnAchievementsLoaded() {
		
		Debug.Log("Achievemnts was loaded from IOS Game Center");
		
		foreach(AchievementTemplate tpl in GameCenterManager.achievements) {
			
			Debug.Log (tpl.id + ":  " + tpl.progress);
		}     
	}
	
	
	private void OnAchievementsReset() {
		Debug.Log("All  Achievemnts was reseted");
	}


	private void OnAchievementProgress(CEvent e) {
		Debug.Log ("OnAchievementProgress");
		
		AchievementTemplate tpl = e.data as AchievementTemplate;
		Debug.Log(tpl.id + ":  "  + tpl.progress.ToString());
		
	}
	
	private void OnLeaderBoarScoreLoaded(CEvent e) { 
		// IGNORE THIS
		LeaderBoardScoreData tpl = e.data as LeaderBoardScoreData;		
	}

	/// <summary>
	/// This callback and the guarded init calls are the places that set isGameCenterInit to true.
	/// </summary>
	private void OnAuth() {
		ApplicationModel.isGameCenterInit = true;
	}
	
	/// <summary>
	/// Stores the opt-out, so later Starts skip auto-init until the player presses the achievements
	/// or leaderboards button.
	/// </summary>
	private void OnAuthFailed() {
		
		int DidIWantGameCenter = PlayerPrefs.GetInt("DoIWantGameCenter");
		
		if(DidIWantGameCenter == 0){
			PlayerPrefs.SetInt("DoIWantGameCenter",1);
			PlayerPrefs.Save();
		}

	}

	/// <summary>
	/// The PlayerPrefs values read as "off" switches, so the default 0 means on. useSFX 0 gives an
	/// SFX volume of 5, any other value gives 0. useMusic 0 gives a music volume of 0.2, any other
	/// value gives 0. Requires a SoundManager-tagged object in the scene.
	/// </summary>
	public void RefreshMusicalChoice(){

		int useSFX = PlayerPrefs.GetInt ("useSFX");
		int useMusic = PlayerPrefs.GetInt ("useMusic");

		SoundManager SoundManagerObj = GameObject.FindWithTag("SoundManager").GetComponent<SoundManager>();

		if (useSFX == 0) {
			SoundManagerObj.maxSFXVolume = 5f;
			SoundManagerObj.volumeSFX = 5f;
			SoundManager.SetVolumeSFX(5f);
		} else {
			SoundManagerObj.maxSFXVolume = 0;
			SoundManagerObj.volumeSFX = 0;
			SoundManager.SetVolumeSFX(0);
		}

		if (useMusic == 0) {
			SoundManager.SetVolumeMusic (0.2f);
		} else {
			SoundManager.SetVolumeMusic (0.000f);
		}
	}
}
