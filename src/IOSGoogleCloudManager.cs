/*
 * Forwards cloud save requests for numbered states (load all, load one, update, delete) to native
 * iOS functions, but only when the platform is iPhone; on any other platform each request does
 * nothing. Native answers come back as calls to the private On methods, each with one
 * separator-joined string. ParseResult turns that string into a GoogleCloudResult, which is
 * dispatched under the matching event name. The shared instance comes from Singleton and survives
 * scene loads, so listeners added once stay registered.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;


public class IOSGoogleCloudManager : Singleton<IOSGoogleCloudManager> {

	//--------------------------------------
	//  Events
	//--------------------------------------

	public const string STATE_LOADED = "state_loaded";
	public const string STATE_UPDATED = "state_updated";
	public const string STATE_CONFLICT = "state_conflict";
	public const string KEY_DELETED = "key_deleted";


	//--------------------------------------
	//  DllImport
	//--------------------------------------

	[DllImport ("__Internal")]
	private static extern void _GPloadAllStates();

	[DllImport ("__Internal")]
	private static extern void _GPloadState(int stateKey);

	[DllImport ("__Internal")]
	private static extern void _GPupdateState(int stateKey, string data);

	[DllImport ("__Internal")]
	private static extern void _GPdeleteState(int stateKey);


	//--------------------------------------
	// INITIALIZE
	//--------------------------------------

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}


	//--------------------------------------
	//  PUBLIC METHODS
	//--------------------------------------

	public void loadAllStates() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPloadAllStates();
		}
	}

	public void loadState(int stateKey) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPloadState(stateKey);
		}
	}

	public void updateState(int stateKey, string data) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPupdateState(stateKey, data);
		}
	}

	public void deleteState(int stateKey) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_GPdeleteState(stateKey);
		}
	}


	//--------------------------------------
	//  PRIVATE METHODS
	//--------------------------------------

	// Each answer is: result code, state key, then the state data and the server's conflicting
	// data where the event has them. Loading all states answers once for each state.
	private void OnStateLoaded(string data) {
		dispatch(STATE_LOADED, ParseResult(data));
	}

	private void OnStateUpdated(string data) {
		dispatch(STATE_UPDATED, ParseResult(data));
	}

	private void OnStateConflict(string data) {
		dispatch(STATE_CONFLICT, ParseResult(data));
	}

	private void OnKeyDeleted(string data) {
		dispatch(KEY_DELETED, ParseResult(data));
	}

	private GoogleCloudResult ParseResult(string data) {
		// Only the first character of IOSNative.DATA_SEPARATOR splits the fields. With S as that
		// character, "0S5Sabc" gives code "0", stateKey 5 and stateData "abc", and
		// serverConflictData stays empty.
		string[] storeData = data.Split(IOSNative.DATA_SEPARATOR [0]);

		// A non-numeric code or key throws FormatException, and a payload with a single field
		// throws IndexOutOfRangeException at the key.
		GoogleCloudResult result = new GoogleCloudResult(storeData[0]);
		result.stateKey = Convert.ToInt32(storeData[1]);
		// Fields that are absent keep the empty-string defaults that GoogleCloudResult sets.
		if(storeData.Length > 2) {
			result.stateData = storeData[2];
		}
		if(storeData.Length > 3) {
			result.serverConflictData = storeData[3];
		}

		return result;
	}

}
