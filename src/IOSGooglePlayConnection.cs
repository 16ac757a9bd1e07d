/*
 * Tracks the Google Play sign-in connection on iOS. start, connect and disconnect call native
 * functions only on iPhone, and connect marks the state as connecting first. The native callbacks
 * set the state to connected or disconnected and then dispatch the matching event to listeners.
 * The static state property reads it from the shared instance, which Singleton creates if none
 * exists. Off iPhone, connect leaves the state unchanged, so it stays disconnected.
 */
using UnityEngine;
using System.Runtime.InteropServices;


public class IOSGooglePlayConnection : Singleton<IOSGooglePlayConnection> {

	//--------------------------------------
	//  Events
	//--------------------------------------

	public const string PLAYER_CONNECTED = "player_connected";
	public const string PLAYER_DISCONNECTED = "player_disconnected";


	//--------------------------------------
	//  PRIVATE VARIABLES
	//--------------------------------------

	private GPConnectionState _state = GPConnectionState.STATE_DISCONNECTED;


	//--------------------------------------
	//  DllImport
	//--------------------------------------

	[DllImport ("__Internal")]
	private static extern void _GPstart(string clientId);

	[DllImport ("__Internal")]
	private static extern void _GPconnect();

	[DllImport ("__Internal")]
	private static extern void _GPdisconnect();


	//--------------------------------------
	// INITIALIZE
	//--------------------------------------

	void Awake() {
		// Keeps the connection and its listeners alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}


	//--------------------------------------
	//  PUBLIC METHODS
	//--------------------------------------

	public void start(string clientId) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPstart(clientId);
		}
	}

	public void connect() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			// The state changes again only when OnPlayerConnected or OnPlayerDisconnected runs.
			_state = GPConnectionState.STATE_CONNECTING;
			_GPconnect();
		}
	}

	public void disconnect() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			// The state stays as it is until OnPlayerDisconnected arrives.
			_GPdisconnect();
		}
	}


	//--------------------------------------
	//  GET / SET
	//--------------------------------------

	public static GPConnectionState state {
		get {
			return instance._state;
		}
	}


	//--------------------------------------
	//  PRIVATE METHODS
	//--------------------------------------

	private void OnPlayerConnected(string data) {
		// The native data string is not read; only the state and the event change.
		_state = GPConnectionState.STATE_CONNECTED;
		dispatch(PLAYER_CONNECTED);
	}

	private void OnPlayerDisconnected(string data) {
		_state = GPConnectionState.STATE_DISCONNECTED;
		dispatch(PLAYER_DISCONNECTED);
	}

}
