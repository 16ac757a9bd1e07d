using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Tutorial, time attack, highscores and the main menu, from the start.</summary>
public class MenuTests : StartTest {
	/// <summary>
	/// Prefs in key=value form, separated by spaces, handed to Start; SeenAll starts with a space
	/// so it can be appended straight after Played.
	/// </summary>
	const string Played = "CompletedTutorial=1";
	const string SeenAll = " PlayedTimeAttack=1 BeatEasy=1 BeatMedium=1 BeatHard=1 BeatDamn=1";

	[Fact]
	public void FirstStartPlaysTheTutorialThrough() {
		Start("");
		Assert.Equal("LevelGeneration", Scene);
		Assert.True(ApplicationModel.ShowTutorial && Active("TapIcon") && Active("TutorialLevel0"));
		Assert.Equal(Language.Get("SAME_SHAPE_COLOR"), GM.TutorialLabel.text);
		Do("tap 1 0", "wait 1", "press _GameManager NewLevel");
		Assert.True(Active("TutorialLevel1"));
		Do("tap 1 0", "wait 1", "press _GameManager NewLevel");
		Assert.Equal(2, Tiles().Count);
		Do("tap 1 0", "wait 0.3");
		Assert.Equal(3, Tiles().Count);
		Assert.Equal(Language.Get("JUMP_FAR"), GM.TutorialLabel.text);
		Do("tap 2 0", "wait 0.3", "tap 1 0", "wait 1", "press _GameManager NewLevel");
		Assert.Equal(Language.Get("HORIZONTAL"), GM.TutorialLabel.text);
		Do("tap 1 1", "wait 0.3");
		Assert.True(Active("NoDiagonal") && At(2, 2) != null);
		Do("tap 2 2", "wait 0.3", "tap 2 1", "wait 0.3", "tap 1 1", "wait 1", "press _GameManager NewLevel");
		Assert.Equal(Language.Get("OBJECTIVE"), GM.TutorialLabel.text);
		// No analytics event may be sent while the tutorial runs; the first one, TutorialBeat, is
		// only expected once the last tutorial level is solved and MainMenu is loaded.
		Assert.Empty(Countly.Sent);
		Do("tap 2 2", "wait 0.3", "tap 1 2", "wait 0.3", "tap 1 0");
		Assert.Equal("MainMenu", Scene);
		Assert.Equal(1, Pref("CompletedTutorial"));
		Assert.Equal("TutorialBeat", Countly.Sent[0].Key);
		Assert.False(ApplicationModel.ShowTutorial);

		// A second start with empty prefs leaves the tutorial through BackToMenu, which must still
		// set CompletedTutorial to 1 and send exactly one event, SkippedIntroTutorial.
		Start("");
		Do("press Menu BackToMenu");
		Assert.Equal("MainMenu", Scene);
		Assert.Equal(1, Pref("CompletedTutorial"));
		Assert.Equal("SkippedIntroTutorial", Countly.Sent.Single().Key);
	}

	[Fact]
	public void TimeAttackRunsTheClockThenScores() {
		Start(Played + " PlayedTimeAttack=0", "--scene", "TimeAttack", "--platform", "Android");
		UILabel time = GameObject.Find("TimeLabel").GetComponent<UILabel>();
		// At 0.02 s a frame, 0.9 s is 45 frames and the next 0.5 s is 25 more, so the label must
		// show 1:10 after frame 45 and 1:09 after frame 70.
		Do("wait 0.9");
		Assert.Equal("1:10", time.text);
		Do("wait 0.5");
		Assert.Equal("1:09", time.text);
		Assert.Equal(1, Pref("PlayedTimeAttack"));
		// Solving with 5 levels passed must give 6 passed and Diff 1; the 9 to 10 second range
		// leaves room for the clock still counting during the one-second wait.
		ApplicationModel.LevelsPassed = 5;
		Solve();
		float left = ApplicationModel.TotalTime;
		Do("wait 1");
		Assert.Equal(6, ApplicationModel.LevelsPassed);
		Assert.Equal(1, ApplicationModel.Diff);
		Assert.InRange(ApplicationModel.TotalTime, left + 9, left + 10);
		Assert.Equal("6", GameObject.Find("ScoreLabel").GetComponent<UILabel>().text);
		Assert.Equal(ApplicationModel.TotalMovesTA.ToString(), GameObject.Find("MovesLabel").GetComponent<UILabel>().text);

		// With half a second left and 7 levels passed, 1.3 s is enough to end the run: a GameOver
		// notice, the achievement report, then Highscores a second later with 7 as the
		// TimeAttackScored sum.
		ApplicationModel.TotalTime = 0.5f;
		ApplicationModel.LevelsPassed = 7;
		Do("wait 1.3");
		Assert.Contains(GM.NotifText.visible, s => s.StartsWith("GameOver!"));
		Assert.Contains("GooglePlayManager.reportAchievementById(YOUR_PRIME_ACHIEVEMENT_ID)", Services.Asked);
		Do("wait 1");
		Assert.Equal("Highscores", Scene);
		Assert.Equal(7, Countly.Sent.Single(e => e.Key == "TimeAttackScored").Sum);

		// A fresh run given only 0.1 s must report the other time achievement within 2.2 s and
		// leave TimeAttackStarted false.
		Start(Played, "--scene", "TimeAttack", "--platform", "Android");
		ApplicationModel.TotalTime = 0.1f;
		Do("wait 2.2");
		Assert.Contains("GooglePlayManager.reportAchievementById(YOUR_AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT_ID)", Services.Asked);
		Assert.False(ApplicationModel.TimeAttackStarted);
	}

	[Fact]
	public void HighscoresStoreAndSubmitTheRun() {
		Start(Played + " HighestScore=3", "--platform", "Android");
		// A run of 5 against a stored best of 3 must store 5, set the three Sent flags to 1, 1 and
		// 0, submit 5 to the Android leaderboard, then reset LevelsPassed to 0 and TotalTime to
		// 70.
		ApplicationModel.LevelsPassed = 5;
		Do("load Highscores");
		Assert.Equal("5", GameObject.Find("scoreLabel").GetComponent<UILabel>().text);
		Assert.Equal(new[] { 5, 1, 1, 0 }, new[] { Pref("HighestScore"), Pref("SentHighestScore"), Pref("SentIsPrime"), Pref("SentAintNobody") });
		Assert.Contains("GooglePlayManager.submitScore(leaderboard_timeattack, 5)", Services.Asked);
		Assert.Equal(0, ApplicationModel.LevelsPassed);
		Assert.Equal(70, ApplicationModel.TotalTime);

		// On iPhone a run of 2 below the best of 3 keeps HighestScore at 3 but still reports 2 to
		// Game Center; loading Highscores a second time must leave SentAintNobody at 1.
		Start(Played + " HighestScore=3", "--platform", "IPhonePlayer");
		ApplicationModel.LevelsPassed = 2;
		Do("load Highscores");
		Assert.Equal(3, Pref("HighestScore"));
		Assert.Contains("GameCenterManager.reportScore(2, YOUR_LEADERBOARD_ID)", Services.Asked);
		Do("load Highscores");
		Assert.Equal(1, Pref("SentAintNobody"));
	}

	[Fact]
	public void MainMenuStartSetsUpSoundAdsAndAchievements() {
		Start(Played + " useSFX=1 useMusic=0 SentIsPrime=1" + SeenAll, "--platform", "Android");
		Assert.Equal(new[] { 0f, 0.2f }, new[] { SoundManager.sfxVolume, SoundManager.musicVolume });
		Assert.Contains("GoogleMobileAd.Init(YOUR_ANDROID_BANNERS_AD_UNIT_ID, YOUR_IOS_BANNERS_AD_UNIT_ID)", Services.Asked);
		// Splitting at '(' and '_' takes the third piece:
		// "GooglePlayManager.reportAchievementById(YOUR_SEENALL_ACHIEVEMENT_ID)" gives
		// "GooglePlayManager.reportAchievementById", "YOUR", "SEENALL", ..., so this checks that
		// SEENALL is reported before PRIME.
		Assert.Equal(new[] { "SEENALL", "PRIME" }, Services.Asked.Where(a => a.Contains("report")).Select(a => a.Split('(', '_')[2]));
		Assert.Equal(1, Pref("Iveseenitall"));
		Assert.Equal("English", GameObject.Find("TranslatedLabel").GetComponent<UILabel>().text);

		// On iPhone, seven achievements must be registered and init requested, with Iveseenitall
		// still 0 until MainMenu is loaded again and SEENALL is submitted at 100.
		Start(Played + SeenAll, "--platform", "IPhonePlayer");
		Assert.Equal(7, GameCenterManager.achievements.Count);
		Assert.Contains("GameCenterManager.init()", Services.Asked);
		Assert.Equal(0, Pref("Iveseenitall"));
		Do("load MainMenu");
		Assert.Contains("GameCenterManager.submitAchievement(100, YOUR_SEENALL_ACHIEVEMENT_ID)", Services.Asked);
		Assert.Equal(1, Pref("Iveseenitall"));
		// The flag is cleared by hand so that only the OnAuthenticated message can set it back; a
		// failed authentication must then store DoIWantGameCenter as 1.
		ApplicationModel.isGameCenterInit = false;
		Do("send GameCenterManager OnAuthenticated");
		Assert.True(ApplicationModel.isGameCenterInit);
		Do("send GameCenterManager OnAuthenticationFailed");
		Assert.Equal(1, Pref("DoIWantGameCenter"));

		// With DoIWantGameCenter already 1, starting must not ask Game Center to init, and these
		// prefs must give volumes 5 and 0.
		Start(Played + " DoIWantGameCenter=1 useSFX=0 useMusic=1", "--platform", "IPhonePlayer");
		Assert.DoesNotContain("GameCenterManager.init()", Services.Asked);
		Assert.Equal(new[] { 5f, 0f }, new[] { SoundManager.sfxVolume, SoundManager.musicVolume });
	}

	[Fact]
	public void MenuButtonsGoWhereTheySay() {
		Start(Played);
		Do("press Menu HighscoresScreen");
		Assert.Equal("Highscores", Scene);
		Do("press Menu FirstLevel");
		Assert.Equal("LevelGeneration", Scene);
		Do("press Menu BackToMenu");
		Assert.Contains("GoogleMobileAd.StartInterstitialAd()", Services.Asked);
		// ReplayLevel after playing SecondLevel must reload LevelGenerationHarder, the level last
		// played.
		Do("press Menu SecondLevel", "press Menu BackToMenu", "press Menu ReplayLevel");
		Assert.Equal("LevelGenerationHarder", Scene);
		Do("press Menu TimeAttack");
		Assert.True(ApplicationModel.TimeAttackStarted);
		Do("press Menu BackToMenu");
		Assert.False(ApplicationModel.TimeAttackStarted);
		Assert.Equal("MainMenu", Scene);
		Do("press Menu TutorialLevel");
		Assert.True(ApplicationModel.ShowTutorial && Active("TutorialLevel0"));

		// Runs the start program with MainMenu and a script of lines split at '\n'; the output
		// must hold both OpenURL lines printed by the Application stub and Application.Quit, and
		// no "> show".
		string output = RunStart("--scene MainMenu", "press Menu OpenMelteRen\npress Menu OpenIxriZo\npress Menu QuitApp\nshow\n");
		Assert.Contains("OpenURL: http://www.studio-site.example/", output);
		Assert.Contains("OpenURL: " + Language.Get("PXLDJLINK"), output);
		Assert.Contains("Application.Quit", output);
		Assert.DoesNotContain("> show", output);
	}

	[Fact]
	public void AchievementsAndLeaderboardsUI() {
		Start(Played + " SentHighestScore=1 HighestScore=9", "--platform", "Android");
		Do("press Menu ShowAchievs", "press Menu ShowLeaderboards");
		// Skip(3) drops the three calls made while starting; with SentHighestScore=1 and
		// HighestScore=9 the leaderboard press must submit 9 before showing the board and leave
		// the flag at 0.
		Assert.Equal(new[] { "GooglePlayConnection.connect()", "GooglePlayManager.showAchivmentsUI()",
			"GooglePlayManager.submitScore(leaderboard_timeattack, 9)", "GooglePlayManager.showLeaderBoardById(YOUR_LEADERBOARD_ID)" },
			Services.Asked.Skip(3));
		Assert.Equal(0, Pref("SentHighestScore"));

		Start(Played + " DoIWantGameCenter=1 SentHighestScore=1 HighestScore=9", "--platform", "IPhonePlayer");
		Do("press Menu ShowAchievs", "press Menu ShowLeaderboards");
		// Before authentication the two presses on iPhone must clear DoIWantGameCenter, keep
		// SentHighestScore at 1 and end with an init request; afterwards the last three calls must
		// show achievements, report 9 and show the board.
		Assert.Equal(new[] { 0, 1 }, new[] { Pref("DoIWantGameCenter"), Pref("SentHighestScore") });
		Assert.Equal("GameCenterManager.init()", Services.Asked.Last());
		Do("send GameCenterManager OnAuthenticated", "press Menu ShowAchievs", "press Menu ShowLeaderboards");
		Assert.Equal(new[] { "GameCenterManager.showAchievements()", "GameCenterManager.reportScore(9, YOUR_LEADERBOARD_ID)",
			"GameCenterManager.showLeaderBoard(YOUR_LEADERBOARD_ID)" }, Services.Asked.Skip(Services.Asked.Count - 3));
		Assert.Equal(0, Pref("SentHighestScore"));
	}
}
