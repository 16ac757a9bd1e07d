/*
 * Links Unity code to native Google Play game functions on iPhone and turns their string replies
 * into cached objects and events. The public methods forward each call to an imported native
 * function only when running on the iPhone player. Private handlers split a separator-joined reply
 * and build a GooglePlayResult from its first field. They then refresh the player, leaderboard or
 * achievement cache and dispatch the matching event name with that result. Listeners read the
 * caches through the properties or the lookup methods once the event fires.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;


public class IOSGooglePlayManager : Singleton<IOSGooglePlayManager> {
	
	//--------------------------------------
	//  Events
	//--------------------------------------
	
	public const string SCORE_SUBMITED = "score_submited";
	/// <summary>
	/// These are the event names passed to dispatch, and listeners must register with these exact
	/// strings.
	/// </summary>
	public const string LEADERBOARDS_LOEADED = "leaderboards_loeaded";
	public const string PLAYER_LOADED = "player_loaded";
	
	public const string ACHIEVEMENT_UPDATED = "achievement_updated";
	public const string ACHIEVEMENTS_LOADED = "achievements_loaded";
	public const string ACHIEVEMENT_UNLOCKED = "achievement_unlocked";

	
	//--------------------------------------
	//  PRIVATE VARIABLES
	//--------------------------------------
	

	private GooglePlayerTemplate _player;



	
	
	//--------------------------------------
	//  DllImport
	//--------------------------------------
	
	
	//Player
	[DllImport ("__Internal")]
	private static extern void _GPloadPlayer();
	
	
	//Achievements
	[DllImport ("__Internal")]
	private static extern void _GPshowAchievements();
	
	/// <summary>
	/// "__Internal" binds each extern to a function linked into the iOS app binary itself.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern void _GPloadAchivments();
	
	[DllImport ("__Internal")]
	private static extern void _GPrevealAchievement(string achievementId);
	
	[DllImport ("__Internal")]
	private static extern void _GPreportAchievement(string achievementId);
	
	[DllImport ("__Internal")]
	private static extern void _GPincrementAchievement(string achievementId, int steps);
	
	
	//Leader boards
	[DllImport ("__Internal")]
	private static extern void _GPshowLeaderBoards();
	
	[DllImport ("__Internal")]
	private static extern void _GPshowLeaderBoard(string leaderboardId);
	
	[DllImport ("__Internal")]
	private static extern void _GPsubmitScore(string leaderboardId, int score);
	
	[DllImport ("__Internal")]
	private static extern void _GPloadLeaderBoards();

	//--------------------------------------
	//  VARIABLES 
	//--------------------------------------
		
	private Dictionary<string, GPLeaderBoard> _leaderBoards = new Dictionary<string, GPLeaderBoard>();
	/// <summary>
	/// Both maps are keyed by id and are cleared and refilled only when a load reply reports
	/// success.
	/// </summary>
	private Dictionary<string, GPAchievement> _achievements = new Dictionary<string, GPAchievement>();
	
		
	//--------------------------------------
	// INITIALIZE
	//--------------------------------------
	
	void Awake() {
		// This keeps the manager and its caches alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	
	/// <summary>
	/// Create only writes a log line.
	/// </summary>
	public void Create() {
		Debug.Log("GooglePlayManager was created");
	}

	
	
	//--------------------------------------
	//  PUBLIC METHODS
	//--------------------------------------
	


	public void showAchivmentsUI() {
		// On any other platform, such as the editor, the call is skipped and no reply event will
		// follow.
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPshowAchievements();
		}
	}
	
	public void showLeaderBoardsUI() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPshowLeaderBoards();
		}
		
	}
	
	
	public void showLeaderBoardUI(string leaderboardName) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPshowLeaderBoard(leaderboardName);
		}
	} 
	
	public void loadPlayer() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPloadPlayer();
		}
	}
	
	
	public void submitScore(string leaderboardId, int score) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPsubmitScore(leaderboardId, score);
		}
	}
	
	public void loadLeaderBoards() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPloadLeaderBoards();
		}
	}
	
	public void reportAchievement(string achievementId) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPreportAchievement(achievementId);
		}
	}
	
	public void revealAchievement(string achievementId) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPrevealAchievement(achievementId);
		}
	}
	
	/// <summary>
	/// numsteps is passed through unchanged to the native increment.
	/// </summary>
	public void incrementAchievement(string achievementName, int numsteps) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPincrementAchievement(achievementName, numsteps);
		}
	}
	
	public void loadAchivments() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPloadAchivments();
		}
	}
	
		
	/// <summary>
	/// This returns null when no successful load has happened yet or when the id is unknown, and
	/// ContainsKey avoids a KeyNotFoundException.
	/// </summary>
	public GPLeaderBoard GetLeaderBoard(string leaderboardId) {	
		if(_leaderBoards.ContainsKey(leaderboardId)) {
			return _leaderBoards[leaderboardId];
		}
		
		return null;
	}
	
	public GPAchievement GetAchievement(string achievementId) {	
		if(_achievements.ContainsKey(achievementId)) {
			return _achievements[achievementId];
		}
		
		return null;
	}
	
	//--------------------------------------
	//  GET / SET
	//-------------------------------------- 	
	public GooglePlayerTemplate player {
		get {
			return _player;
		}
	}
	
	/// <summary>
	/// The property returns the field's dictionary instance, so a caller holding it sees later
	/// Clear and refill.
	/// </summary>
	public Dictionary<string, GPLeaderBoard> leaderBoards {
		get {
			return _leaderBoards;
		}
	}
	
	public Dictionary<string, GPAchievement> achievements {
		get {
			return _achievements;
		}
	}
	
	
	//--------------------------------------
	//  PRIVATE METHODS
	//--------------------------------------	
	
	
	private void OnAchievementsLoaded(string data) {
		// The reply is split on the first character of DATA_SEPARATOR, and field 0 is the status
		// handed to GooglePlayResult.
		string[] storeData = data.Split(IOSNative.DATA_SEPARATOR [0]);
		
		GooglePlayResult result =  new GooglePlayResult(storeData[0]);
		// On failure the old cache is kept, but ACHIEVEMENTS_LOADED is still dispatched with the
		// failed result.
		if(result.isSuccess) {
			_achievements.Clear();
			// Each achievement uses 7 fields. With "ok|a1..a7|b1..b7|endofline", records start at
			// 1 and 8, and the loop stops at index 15 on END_OF_LINE or at the array's end.
			for(int i = 1; i < storeData.Length; i+=7) {
				if(storeData[i] == IOSNative.END_OF_LINE)  {
					break;
				}
				

				GPAchievement achievement = new GPAchievement(storeData[i],
				                                              storeData[i+1],
				                                              storeData[i+2],
				                                              storeData[i+3],
				                                              storeData[i+4],
				                                              storeData[i+5],
				                                              storeData[i+6]);
				
				// Dictionary.Add throws ArgumentException if the same id appears twice in one
				// reply.
				_achievements.Add(achievement.id, achievement);
			}
		}
		
		
		dispatch(ACHIEVEMENTS_LOADED, result);
	}
	
	
	private void OnAchievementUpdated(string data) {
		string[] storeData = data.Split(IOSNative.DATA_SEPARATOR [0]);
		Debug.Log(data);
		
		GooglePlayResult result =  new GooglePlayResult(storeData[0]);
		// Field 1 is the achievement id the status refers to.
		result.achievementId = storeData[1];
		
		
		dispatch(ACHIEVEMENT_UPDATED, result);
	}
	
	private void OnAchievementUnlocked(string data) {
		string[] storeData = data.Split(IOSNative.DATA_SEPARATOR [0]);
		
		GooglePlayResult result =  new GooglePlayResult(storeData[0]);
		result.achievementId = storeData[1];

		
		
		dispatch(ACHIEVEMENT_UNLOCKED, result);
	}
	
	
	/// <summary>
	/// A leaderboard record spans 26 fields: id, name, then six groups of four (score, rank, time
	/// span, collection type).
	/// </summary>
	private void OnLeaderboardDataLoaded(string data) {
		string[] storeData = data.Split(IOSNative.DATA_SEPARATOR [0]);
		
		GooglePlayResult result =  new GooglePlayResult(storeData[0]);
		if(result.isSuccess) { 
			_leaderBoards.Clear();
			
			// For example, a record at 1 uses fields 1 to 26, and the next record starts at 27.
			for(int i = 1; i < storeData.Length; i+= 26) {
				if(storeData[i] == IOSNative.END_OF_LINE)  {
					break;
				}
				
				GPLeaderBoard lb = new GPLeaderBoard(storeData[i], 
				                                   storeData[i+1]); 
				
				
				// The groups start right after id and name. For i = 1, group 0 uses fields 3 to 6
				// and group 5 uses fields 23 to 26.
				int scoreIndex  = i +2;
				for(int j = 0; j < 6; j++) {
					// Convert.ToInt32 throws FormatException on non-numeric text. The score is
					// tagged with the board id from storeData[i] and the literal "0".
					GPScore gs = new GPScore(Convert.ToInt32(storeData[scoreIndex]), 
					                         Convert.ToInt32(storeData[scoreIndex+1]), 
					                         (GPBoardTimeSpan) Convert.ToInt32(storeData[scoreIndex+2]), 
					                         (GPCollectionType) Convert.ToInt32(storeData[scoreIndex+3]),
					                         storeData[i],
					                         "0");
					
					
					lb.UpdateScore(gs);
					// The group's rank is also stored as the current player's rank for that time
					// span and collection type.
					lb.UpdateCurrentPlayerRank(Convert.ToInt32(storeData[scoreIndex+1]), 
					                           (GPBoardTimeSpan) Convert.ToInt32(storeData[scoreIndex+2]), 
					                           (GPCollectionType) Convert.ToInt32(storeData[scoreIndex+3]));
					
					scoreIndex += 4;
				}
		
				// The board is added only after all six groups are parsed, and a repeated id
				// throws.
				_leaderBoards.Add(lb.id, lb);
			}
			
			Debug.Log("Loaded: " + _leaderBoards.Count + " Leaderboards");
		}
		
		dispatch(LEADERBOARDS_LOEADED, result);
	}
	
	private void OnScoreSubmitted(string data) {
		// An empty reply is only logged, and no SCORE_SUBMITED event is sent.
		if(data.Equals(string.Empty)) {
			Debug.Log ("GooglePlayManager OnScoreSubmitted, no data avaiable");
			return;
		}
		
		string[] storeData = data.Split(IOSNative.DATA_SEPARATOR [0]);
		
		GooglePlayResult result =  new GooglePlayResult(storeData[0]);
		// Field 1 names the leaderboard the submitted score belongs to.
		result.leaderboardId = storeData[1];
			
		dispatch(SCORE_SUBMITED, result);
	}
	
	private void OnPlayerLoaded(string data) {
		// An empty reply is logged and dropped, so PLAYER_LOADED listeners are not called.
		if(data.Equals(string.Empty)) {
			Debug.Log ("GooglePlayManager OnPlayerLoaded, no data avaiable");
			return;
		}
		
		string[] storeData = data.Split(IOSNative.DATA_SEPARATOR [0]);
		
		GooglePlayResult result =  new GooglePlayResult(storeData[0]);
		// The player is replaced before dispatch, so PLAYER_LOADED listeners can read it through
		// the player property. Fields 1 and 2 fill the first two constructor arguments.
		_player = new GooglePlayerTemplate(storeData[1], storeData[2], string.Empty, string.Empty);
		
		dispatch(PLAYER_LOADED, result);
		Debug.Log ("GooglePlayManager -> PLAYER_LOADED");
	}
	
}
