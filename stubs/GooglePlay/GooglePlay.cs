// Stand-in for the Google Play plug-in on Android (a sign-in service, not rebuilt): keeps and
// prints what it is asked; connect() answers at once as connected.
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayConnectionResult {
	public int code;
}

public static class AndroidNative {
	public static void showMessage(string title, string message) {
		Services.Ask("AndroidNative.showMessage(" + title + ", " + message + ")");
	}
}

public class GooglePlayConnection : Singleton<GooglePlayConnection> {
	private GPConnectionState _state = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState state { get { return instance._state; } }

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	public void connect() {
		Services.Ask("GooglePlayConnection.connect()");
		_state = GPConnectionState.STATE_CONNECTED;
	}
}

public class GooglePlayManager : Singleton<GooglePlayManager> {
	/// <summary>
	/// Nothing in this stub fills these, so lookups give null until some other code adds entries.
	/// </summary>
	private Dictionary<string, GPAchievement> _achievements = new Dictionary<string, GPAchievement>();
	private Dictionary<string, GPLeaderBoard> _leaderBoards = new Dictionary<string, GPLeaderBoard>();

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	public Dictionary<string, GPAchievement> achievements { get { return _achievements; } }

	public GPAchievement GetAchievement(string achievementId) {
		GPAchievement achievement;
		return _achievements.TryGetValue(achievementId, out achievement) ? achievement : null;
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId) {
		GPLeaderBoard board;
		return _leaderBoards.TryGetValue(leaderboardId, out board) ? board : null;
	}

	public void reportAchievementById(string achievementId) {
		Services.Ask("GooglePlayManager.reportAchievementById(" + achievementId + ")");
	}

	public void submitScore(string leaderboardName, int score) {
		Services.Ask("GooglePlayManager.submitScore(" + leaderboardName + ", " + score + ")");
	}

	public void showAchivmentsUI() {
		Services.Ask("GooglePlayManager.showAchivmentsUI()");
	}

	public void showLeaderBoardById(string leaderboardId) {
		Services.Ask("GooglePlayManager.showLeaderBoardById(" + leaderboardId + ")");
	}
}
