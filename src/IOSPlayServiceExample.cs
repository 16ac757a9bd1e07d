/*
 * Example behaviour that connects to Google Play through IOSGooglePlayConnection and drives
 * IOSGooglePlayManager from on-screen buttons. Start registers the connection and manager
 * listeners, loads the player at once if already connected, and then starts the connection with
 * the client id. Button presses send requests whose replies arrive as events and update the label
 * or the log. The two load buttons register one-shot listeners that remove themselves in their
 * handlers. OnDestroy unregisters the listeners added in Start.
 */
using UnityEngine;
                  

public class IOSPlayServiceExample : MonoBehaviour {
	
	//Get from Google Play Console
	private const string ClientID    = "YOUR_CLIENT_ID.apps.googleusercontent.com";
	
	//Get from Google Play Console https://play.google.com/apps/publish/
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	/// <summary>
	/// These ids are passed as-is to the report, increment and reveal buttons below.
	/// </summary>
	private const string PRIME_ACHIEVEMENT = "YOUR_LEADERBOARD_ID";
	private const string DAMNHARD_ACHIEVEMENT = "YOUR_DAMNHARD_ACHIEVEMENT_ID";
	private const string THATSEASY_ACHIEVEMENT = "YOUR_THATSEASY_ACHIEVEMENT_ID";
	private const string SEENALL_ACHIEVEMENT = "YOUR_SEENALL_ACHIEVEMENT_ID";
	private const string HOWDIDYOU_ACHIEVEMENT = "YOUR_HOWDIDYOU_ACHIEVEMENT_ID";
	private const string TIMEATTACKED_ACHIEVEMENT = "YOUR_TIMEATTACKED_ACHIEVEMENT_ID";
	private const string AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT = "YOUR_AINTNOBODYGOTTIMEFORTHAT_ACHIEVEMENT_ID";
	
		
	/// <summary>
	/// The label drawn at the top left is changed by the connect, disconnect and player-loaded
	/// handlers.
	/// </summary>
	private string playerLabel = "Player disconnected";
	/// <summary>
	/// The score is increased before each submit, so the first submitted value is 501, then 502,
	/// and so on.
	/// </summary>
	private int score =500;

	
	// Use this for initialization
	void Start () {
		// Connection events arrive from IOSGooglePlayConnection, and the game results arrive from
		// IOSGooglePlayManager.
		IOSGooglePlayConnection.instance.addEventListener("player_connected", OnPlayerConnected);
		IOSGooglePlayConnection.instance.addEventListener("player_disconnected", OnPlayerDisconnected);
		
		
		IOSGooglePlayManager.instance.addEventListener(IOSGooglePlayManager.ACHIEVEMENT_UPDATED, OnAchivmentUpdated);
		IOSGooglePlayManager.instance.addEventListener(IOSGooglePlayManager.ACHIEVEMENT_UNLOCKED, OnAchivmentUnlocked);
		
		IOSGooglePlayManager.instance.addEventListener(IOSGooglePlayManager.PLAYER_LOADED, OnPlayerInfoLoaded);
		IOSGooglePlayManager.instance.addEventListener(IOSGooglePlayManager.SCORE_SUBMITED, OnScoreSubmited);
		
		
		
		// If a connection already exists when this object starts, the player is loaded directly
		// instead of waiting for player_connected.
		if(IOSGooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			OnPlayerConnected();	
		}
	
		
		// start receives the client id, and connection results come back through the listeners
		// registered above.
		IOSGooglePlayConnection.instance.start(ClientID);
	}
	
	void OnGUI() {
		
		//--------------------------------------
		// GUI METHODS
		//--------------------------------------
	
		
		GUI.Label(new Rect(20, 25, 150, 50), playerLabel);			
		
		// The button text follows the current connection state and is rebuilt on every OnGUI pass.
		string con_btn_text = "GooglePlay Connect";
		if(IOSGooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			con_btn_text = "GooglePlay Disconnect";
		}
		
		if(GUI.Button(new Rect(10, 70, 150, 50), con_btn_text)) {

			Debug.Log("GooglePlayManager State  -> " + IOSGooglePlayConnection.state);
			// The same button connects or disconnects, depending on the state at the moment of the
			// click.
			if(IOSGooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				IOSGooglePlayConnection.instance.disconnect();
			} else {
				IOSGooglePlayConnection.instance.connect();
			}
		}
		
		
		
		// Achivments UI 
		if(GUI.Button(new Rect(10, 130, 150, 50), "Achivments UI")) {
			IOSGooglePlayManager.instance.showAchivmentsUI();
		}
		
		
		// Leader board UI 
		if(GUI.Button(new Rect(10, 190, 150, 50), "Leader Boards UI")) {
			IOSGooglePlayManager.instance.showLeaderBoardsUI();
		}
		
		
		// Leader board UI by Name
		if(GUI.Button(new Rect(170, 190, 150, 50), "L-Board UI by Name")) {
			IOSGooglePlayManager.instance.showLeaderBoardUI(LEADERBOARD_ID);
		}
		
		
		
		//Load leader boards
		if(GUI.Button(new Rect(170, 70, 150, 50), "Load LeaderBoards")) {
			// The listener is added just before the request, so the handler runs for this load and
			// then removes itself.
			IOSGooglePlayManager.instance.addEventListener(IOSGooglePlayManager.LEADERBOARDS_LOEADED, OnLeaderBoardsLoaded);
			IOSGooglePlayManager.instance.loadLeaderBoards ();
		}
		
		//Submit scores
		if(GUI.Button(new Rect(170, 130, 150, 50), "SubmitScore")) {
			score++;
			IOSGooglePlayManager.instance.submitScore(LEADERBOARD_ID, score);
		}
		
	
		// Achivments
		if(GUI.Button(new Rect(330, 70, 150, 50), "Report Achivment")) {
			// reportAchievement sends the id with no step count, while incrementAchievement below
			// adds one step per press.
			IOSGooglePlayManager.instance.reportAchievement(PRIME_ACHIEVEMENT);
		}
		
		if(GUI.Button(new Rect(330, 130, 150, 50), "Increment Achivment")) {
			IOSGooglePlayManager.instance.incrementAchievement(DAMNHARD_ACHIEVEMENT, 1);
		}
		
		if(GUI.Button(new Rect(330, 190, 150, 50), "Reveal Achivment")) {
			IOSGooglePlayManager.instance.revealAchievement(HOWDIDYOU_ACHIEVEMENT);
		}
		
		if(GUI.Button(new Rect(330, 250, 150, 50), "Load Achivments")) {
			// Like the leaderboard load, this adds a one-shot listener that removes itself in
			// OnAchivmentsLoaded.
			IOSGooglePlayManager.instance.addEventListener(IOSGooglePlayManager.ACHIEVEMENTS_LOADED, OnAchivmentsLoaded);
			IOSGooglePlayManager.instance.loadAchivments();
		}

		
		// The colour is saved, turned red for the exit button only, and restored afterwards so
		// later controls keep the old tint.
		Color temp = GUI.color;
		GUI.color = Color.red;
		if(GUI.Button(new Rect(10, 310, 150, 50), "ExitApp")) {
			Application.Quit();
		}
		GUI.color = temp;
		
	}
	
	
	
	//--------------------------------------
	// EVENTS
	//--------------------------------------
	
	
	
	private void OnAchivmentsLoaded(CEvent e) {
		// Removing the listener first keeps repeated load presses from piling up handlers.
		IOSGooglePlayManager.instance.removeEventListener(IOSGooglePlayManager.ACHIEVEMENTS_LOADED, OnAchivmentsLoaded);
		
		// The count comes from the manager's achievements dictionary, which is refilled only on a
		// successful load.
		Debug.Log ("OnAchivmentsLoaded...  Total Achivments: " + IOSGooglePlayManager.instance.achievements.Count);
	}
	
	private void OnAchivmentUpdated(CEvent e) {
		GooglePlayResult result = e.data as GooglePlayResult;		
		Debug.Log("OnAchivmentUpdated: Id: " + result.achievementId + "\n" + " status: " + result.message);
	}
	
	private void OnAchivmentUnlocked(CEvent e) {
		GooglePlayResult result = e.data as GooglePlayResult;		
		Debug.Log("OnAchivmentUnlocked!! Id: " + result.achievementId + "\n" + " status: " + result.message);
	}
	
	private void OnLeaderBoardsLoaded(CEvent e) {
		IOSGooglePlayManager.instance.removeEventListener(IOSGooglePlayManager.LEADERBOARDS_LOEADED, OnLeaderBoardsLoaded);
	
		// GetLeaderBoard returns null when the load failed or no board with this id was in the
		// reply.
		GPLeaderBoard board = IOSGooglePlayManager.instance.GetLeaderBoard(LEADERBOARD_ID);
		if(board != null) {
			Debug.Log ("Getting info for leaderboard..");
			Debug.Log ("id: " + LEADERBOARD_ID);
			Debug.Log ("name: " + board.name);
				
			// The board is asked for the current player's all-time global score.
			Debug.Log ("public score for all time: " + board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL));
		} else {
			Debug.Log ("Something wrong");
		}
	}
	
	
	private void OnScoreSubmited(CEvent e) {
		GooglePlayResult result = e.data as GooglePlayResult;
		Debug.Log ("OnScoreSubmited, leaderbord: " + result.leaderboardId + " status: " + result.message);
	}
	                      
	private void OnPlayerInfoLoaded(CEvent e) {
		GooglePlayResult result = e.data as GooglePlayResult;
		if(result.isSuccess) {
			// On success, the name is read from the player that the manager stored before
			// dispatching PLAYER_LOADED.
			playerLabel = IOSGooglePlayManager.instance.player.name;
		} else {
			playerLabel = "error: " + result.message;
		}
	}
	
	
	private void OnPlayerDisconnected() {
		playerLabel = "Player disconnected";
	}
	
	
	private void OnPlayerConnected() {
		// Connecting only triggers the player load, and the label changes later in
		// OnPlayerInfoLoaded.
		IOSGooglePlayManager.instance.loadPlayer();
	}
	
	void OnDestroy() {
		// IsDestroyed is checked before instance is touched during teardown.
		if(!IOSGooglePlayConnection.IsDestroyed) {
			IOSGooglePlayConnection.instance.removeEventListener("player_connected", OnPlayerConnected);
			IOSGooglePlayConnection.instance.removeEventListener("player_disconnected", OnPlayerDisconnected);	
		}
		
		
		// These are the four manager listeners added in Start, and each is removed with the same
		// event name and handler.
		if(!IOSGooglePlayManager.IsDestroyed) {
			IOSGooglePlayManager.instance.removeEventListener(IOSGooglePlayManager.ACHIEVEMENT_UPDATED, OnAchivmentUpdated);
			IOSGooglePlayManager.instance.removeEventListener(IOSGooglePlayManager.ACHIEVEMENT_UNLOCKED, OnAchivmentUnlocked);
			
			IOSGooglePlayManager.instance.removeEventListener(IOSGooglePlayManager.PLAYER_LOADED, OnPlayerInfoLoaded);
			IOSGooglePlayManager.instance.removeEventListener(IOSGooglePlayManager.SCORE_SUBMITED, OnScoreSubmited);
		}
		
	}
}
