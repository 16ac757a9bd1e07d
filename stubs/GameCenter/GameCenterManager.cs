// Stand-in for the Game Center plug-in (a sign-in service, not rebuilt): keeps and prints what it
// is asked, with each achievement's progress. init() makes the object "GameCenterManager" that
// takes the answers as native callbacks: OnAuthenticated, OnAuthenticationFailed.
using System.Collections.Generic;
using UnityEngine;

public class AchievementTemplate {
	public string id;
	public float progress;
}

public class GameCenterManager : MonoBehaviour {
	public static readonly EventDispatcher dispatcher = new EventDispatcher();
	public static readonly List<AchievementTemplate> achievements = new List<AchievementTemplate>();

	public static void init() {
		Services.Ask("GameCenterManager.init()");
		if (GameObject.Find("GameCenterManager") == null) {
			GameObject go = new GameObject("GameCenterManager");
			go.AddComponent<GameCenterManager>();
			DontDestroyOnLoad(go);
		}
	}

	public static void registerAchievement(string achievementId) {
		Services.Ask("GameCenterManager.registerAchievement(" + achievementId + ")");
		Achievement(achievementId);
	}

	public static void submitAchievement(float percent, string achievementId, bool isCompleteNotification) {
		// No Game Center request is made, unlike the plug-in: progress is kept in the list and the
		// event fires at once.
		Services.Ask("GameCenterManager.submitAchievement(" + percent + ", " + achievementId + ")");
		AchievementTemplate tpl = Achievement(achievementId);
		tpl.progress = percent;
		dispatcher.dispatch("game_center_achievement_progress", tpl);
	}

	public static void reportScore(int score, string leaderboardId) {
		Services.Ask("GameCenterManager.reportScore(" + score + ", " + leaderboardId + ")");
	}

	public static void showAchievements() {
		Services.Ask("GameCenterManager.showAchievements()");
	}

	public static void showLeaderBoard(string leaderboardId) {
		Services.Ask("GameCenterManager.showLeaderBoard(" + leaderboardId + ")");
	}

	private static AchievementTemplate Achievement(string achievementId) {
		AchievementTemplate tpl = achievements.Find(a => a.id == achievementId);
		if (tpl == null) {
			tpl = new AchievementTemplate { id = achievementId };
			achievements.Add(tpl);
		}
		return tpl;
	}

	private void OnAuthenticated(string data) {
		dispatcher.dispatch("game_center_player_authenticated");
	}

	private void OnAuthenticationFailed(string data) {
		dispatcher.dispatch("game_center_player_authentification_failed");
	}
}
