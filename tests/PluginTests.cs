/*
 * Drives the iOS Play Services and cloud example scenes through StartTest. Each test starts a
 * fresh game, then presses example buttons or sends native callbacks as pipe-separated strings. It
 * checks the printed "_GP" lines, the managers' parsed state and the on-screen labels. Button
 * tests run under IPhonePlayer, and a second start without that platform checks that the same
 * presses print nothing.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The iOS plug-in, through its example scenes and native callbacks.</summary>
public class PluginTests : StartTest {
	/// <summary>
	/// Id the example buttons pass to the native calls, and the id of the first board in the loaded
	/// data below.
	/// </summary>
	const string Board = "YOUR_LEADERBOARD_ID";

	/// <summary>
	/// Score section of one board in the loaded-data message, where only the all-time global score
	/// varies; with Blocks(12) the board reports score 12 and rank 3 for that span and collection.
	/// </summary>
	static string Blocks(int allTimeGlobal) {
		return "5|9|0|0|5|9|0|1|6|8|1|0|6|8|1|1|" + allTimeGlobal + "|3|2|0|7|4|2|1";
	}

	[Fact]
	public void ConnectionConnectsAndLoadsThePlayer() {
		// The start call with the client id is printed during setup, before any button is pressed.
		Assert.Contains("_GPstart(YOUR_CLIENT_ID.apps.googleusercontent.com)", Start("CompletedTutorial=1", "--scene", "IOSPlayServiceExample", "--platform", "IPhonePlayer"));
		string output = Do("gui GooglePlay Connect");
		Assert.Contains("_GPconnect()", output);
		// Connect only moves the state to connecting; the OnPlayerConnected callback completes it
		// and triggers the player load.
		Assert.Equal(GPConnectionState.STATE_CONNECTING, IOSGooglePlayConnection.state);
		output = Do("send IOSGooglePlayConnection OnPlayerConnected");
		Assert.Equal(GPConnectionState.STATE_CONNECTED, IOSGooglePlayConnection.state);
		Assert.Contains("_GPloadPlayer()", output);
		Assert.Contains("GooglePlay Disconnect", Host.Buttons);
		Assert.Contains("_GPdisconnect()", Do("gui GooglePlay Disconnect"));
		Do("send IOSGooglePlayConnection OnPlayerDisconnected");
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, IOSGooglePlayConnection.state);
		Assert.Contains("Player disconnected", Host.Labels);

		Do("load LevelGeneration");
		// After another scene loads, one connect callback must still give exactly one player load;
		// splitting on the call and subtracting one counts its occurrences, so two pieces mean one
		// call.
		Assert.Equal(1, Do("send IOSGooglePlayConnection OnPlayerConnected").Split("_GPloadPlayer()").Length - 1);
	}

	[Fact]
	public void PlayerLoadedShowsNameOrError() {
		Start("", "--scene", "IOSPlayServiceExample");
		// Fields are status, then id and name: status 0 fills the player, and status 4 shows an
		// error label instead.
		Do("send IOSGooglePlayManager OnPlayerLoaded 0|p1|Alice");
		Assert.Equal("Alice", IOSGooglePlayManager.instance.player.name);
		Assert.Contains("Alice", Host.Labels);
		Do("send IOSGooglePlayManager OnPlayerLoaded 4|p2|Bob");
		Assert.Contains("error: STATUS_ERROR 4", Host.Labels);
		// An empty callback prints a no-data line and leaves the previous error label in place.
		string output = Do("send IOSGooglePlayManager OnPlayerLoaded");
		Assert.Contains("no data avaiable", output);
		Assert.Contains("error: STATUS_ERROR 4", Host.Labels);
	}

	[Fact]
	public void LeaderboardsLoadAndFailedLoadKeepsThem() {
		Start("", "--scene", "IOSPlayServiceExample");
		Do("gui Load LeaderBoards");
		// Two boards are sent, each as id, name and score section, and the list ends with
		// endofline.
		string output = Do("send IOSGooglePlayManager OnLeaderboardDataLoaded 0|" + Board + "|Time attack|" + Blocks(12) + "|other|Other|" + Blocks(1) + "|endofline");
		Assert.Contains("name: Time attack", output);
		Assert.Equal(2, IOSGooglePlayManager.instance.leaderBoards.Count);
		GPLeaderBoard board = IOSGooglePlayManager.instance.GetLeaderBoard(Board);
		GPScore best = board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
		Assert.Equal(new[] { 12, 3 }, new[] { best.score, best.rank });
		Assert.Equal(8, board.GetCurrentPlayerScore(GPBoardTimeSpan.WEEK, GPCollectionType.FRIENDS).rank);
		Assert.Null(IOSGooglePlayManager.instance.GetLeaderBoard("missing"));

		// A failed load with status 1 must not replace the boards, so the same board object is
		// still returned.
		output = Do("send IOSGooglePlayManager OnLeaderboardDataLoaded 1");
		Assert.Same(board, IOSGooglePlayManager.instance.GetLeaderBoard(Board));
	}

	[Fact]
	public void AchievementsLoad() {
		Start("", "--scene", "IOSPlayServiceExample");
		Do("gui Load Achivments");
		// Two achievements are sent; for a1 the test reads back name First, 3 current steps and 10
		// total steps.
		string output = Do("send IOSGooglePlayManager OnAchievementsLoaded 0|a1|First|Win once|0|1|3|10|a2|Second|Win twice|1|0|0|5|endofline");
		Assert.Contains("Total Achivments: 2", output);
		GPAchievement first = IOSGooglePlayManager.instance.GetAchievement("a1");
		Assert.Equal(new object[] { "First", 3, 10 }, new object[] { first.name, first.currentSteps, first.totalSteps });
		Assert.Null(IOSGooglePlayManager.instance.GetAchievement("a3"));
		// A non-zero status prints no total and keeps the two achievements already loaded.
		Assert.DoesNotContain("Total Achivments", Do("send IOSGooglePlayManager OnAchievementsLoaded 2"));
		Assert.Equal(2, IOSGooglePlayManager.instance.achievements.Count);
	}

	[Fact]
	public void AchievementAndScoreEventsCarryTheirIds() {
		Start("", "--scene", "IOSPlayServiceExample");
		// Status 0 reads as STATUS_OK and a code such as 3 as STATUS_ERROR 3, with the id after
		// the pipe.
		Assert.Contains("OnAchivmentUpdated: Id: a1\n status: STATUS_OK", Do("send IOSGooglePlayManager OnAchievementUpdated 0|a1"));
		Assert.Contains("OnAchivmentUnlocked!! Id: a2\n status: STATUS_ERROR 3", Do("send IOSGooglePlayManager OnAchievementUnlocked 3|a2"));
		Assert.Contains("OnScoreSubmited, leaderbord: lb status: STATUS_OK", Do("send IOSGooglePlayManager OnScoreSubmitted 0|lb"));
		// A score callback with no data prints nothing.
		Assert.DoesNotContain("OnScoreSubmited", Do("send IOSGooglePlayManager OnScoreSubmitted"));
	}

	[Fact]
	public void ExampleButtonsReachTheNativeSideOnIPhoneOnly() {
		// Example buttons, in the same order as the native calls expected below.
		string[] buttons = { "Achivments UI", "Leader Boards UI", "L-Board UI by Name", "Load LeaderBoards", "SubmitScore",
			"Report Achivment", "Increment Achivment", "Reveal Achivment", "Load Achivments" };
		Start("", "--scene", "IOSPlayServiceExample", "--platform", "IPhonePlayer");
		string output = Do(buttons.Select(b => "gui " + b).ToArray());
		Assert.Equal(new[] { "_GPshowAchievements()", "_GPshowLeaderBoards()", "_GPshowLeaderBoard(" + Board + ")", "_GPloadLeaderBoards()",
			"_GPsubmitScore(" + Board + ", 501)", "_GPreportAchievement(YOUR_LEADERBOARD_ID)", "_GPincrementAchievement(YOUR_DAMNHARD_ACHIEVEMENT_ID, 1)",
			"_GPrevealAchievement(YOUR_HOWDIDYOU_ACHIEVEMENT_ID)", "_GPloadAchivments()" }, output.Split('\n').Where(l => l.StartsWith("_GP")));

		// Without the IPhonePlayer platform, the same presses reach no native call.
		Start("", "--scene", "IOSPlayServiceExample");
		Assert.DoesNotContain("_GP", Do(buttons.Select(b => "gui " + b).ToArray()));
	}

	[Fact]
	public void CloudStatesRequestsAndAnswers() {
		Start("", "--scene", "IOSGoogleCloudUseExample", "--platform", "IPhonePlayer");
		// The cloud buttons act on state key 0, and update sends the text Hello cloud data.
		string output = Do("gui Load All States", "gui Load Sate", "gui Update state", "gui Delete state");
		Assert.Equal(new[] { "_GPloadAllStates()", "_GPloadState(0)", "_GPupdateState(0, Hello cloud data)", "_GPdeleteState(0)" },
			output.Split('\n').Where(l => l.StartsWith("_GP")));
		// A loaded state prints under the OnStateUpdated heading; the fields are status, key and
		// data, and a conflict adds a second data field.
		Assert.Contains("OnStateUpdated:  STATUS_OK\n State ID: 2\n State Data: saved", Do("send IOSGoogleCloudManager OnStateLoaded 0|2|saved"));
		Assert.Contains("State Data: Hello cloud data", Do("send IOSGoogleCloudManager OnStateUpdated 0|0|Hello cloud data"));
		Assert.Contains("State Data: mine\n State Conflict: theirs", Do("send IOSGoogleCloudManager OnStateConflict 0|0|mine|theirs"));
		Assert.Contains("OnKeyDeleted:  STATUS_OK\n for state key: 0", Do("send IOSGoogleCloudManager OnKeyDeleted 0|0"));
		// Sending the same delete callback a second time prints no OnKeyDeleted line.
		Assert.DoesNotContain("OnKeyDeleted:", Do("send IOSGoogleCloudManager OnKeyDeleted 0|0"));
	}

	[Fact]
	public void ScoreDataParsesNumbersAndRefusesText() {
		// Score and rank are kept as text and parsed on each call, so text that is not a number
		// throws FormatException.
		var data = new LeaderBoardScoreData { leaderBoardScore = "12.5", rank = "3" };
		Assert.Equal(12.5f, data.GetFloatScore());
		Assert.Equal(3, data.GetRank());
		data.leaderBoardScore = "42";
		Assert.Equal(42, data.GetIntScore());
		data.rank = "first";
		Assert.Throws<FormatException>(() => data.GetRank());
		Assert.Throws<FormatException>(() => new LeaderBoardScoreData { leaderBoardScore = "many" }.GetIntScore());
	}

	[Fact]
	public void UtilityOpensRatingPageAndPreloaderOnIPhone() {
		// With IPhonePlayer each utility call prints one native line; the rating page without an
		// argument uses the default Apple id.
		Start("", "--platform", "IPhonePlayer");
		string output = Capture(() => {
			IOSNativeUtility.RedirectToAppStoreRatingPage();
			IOSNativeUtility.RedirectToAppStoreRatingPage("123456");
			IOSNativeUtility.ShowPreloader();
			IOSNativeUtility.HidePreloader();
		});
		Assert.Equal("_IOSredirectToAppStoreRatingPage(YOUR_APPLE_ID)\n_IOSredirectToAppStoreRatingPage(123456)\n_IOSshowPreloader()\n_IOShidePreloader()\n", output);
		Start("");
		Assert.Empty(Capture(IOSNativeUtility.ShowPreloader));
	}

	[Fact]
	public void PrimeRuleOfTheAchievements() {
		Start("CompletedTutorial=1", "--scene", "TimeAttack");
		_TimeAttack run = GameObject.Find("_GameManager").GetComponent<_TimeAttack>();
		// 1 and 4 are not prime, while 2 and 13 are; the time attack manager and the highscore
		// item must agree.
		int[] numbers = { 1, 2, 4, 13 };
		bool[] prime = { false, true, false, true };
		Assert.Equal(prime, numbers.Select(run.IsPrimeNumber));
		Assert.Equal(prime, numbers.Select(new _HighscoreItem().IsPrimeNumber));
	}
}
