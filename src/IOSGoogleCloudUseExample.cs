/*
 * Example behaviour that drives IOSGoogleCloudManager from four on-screen buttons and logs the
 * results that come back as events. Awake registers the load, update and conflict handlers once.
 * The delete handler is instead added each time the delete button is pressed and removes itself
 * when its event arrives. Every button works on state key 0.
 */
using UnityEngine;


public class IOSGoogleCloudUseExample : MonoBehaviour  {
	

	//--------------------------------------
	// INITIALIZE
	//--------------------------------------
	
	void Awake() {
		// The loaded and updated events share one handler, because both carry the same
		// GoogleCloudResult fields.
		IOSGoogleCloudManager.instance.addEventListener("state_loaded", OnStateUpdated);
		IOSGoogleCloudManager.instance.addEventListener("state_updated", OnStateUpdated);
		IOSGoogleCloudManager.instance.addEventListener("state_conflict", OnStateConflict);
	}		
		
		
	//--------------------------------------
	// GUI METHODS
	//--------------------------------------
	
	void OnGUI() {
		
		// GUI.Button returns true only on the OnGUI pass in which the click happens, so each press
		// sends one request.
		if(GUI.Button(new Rect(490, 70, 150, 50), "Load All States")) {
			IOSGoogleCloudManager.instance.loadAllStates();
		}  
		
		if(GUI.Button(new Rect(490, 130, 150, 50), "Load Sate")) {
			IOSGoogleCloudManager.instance.loadState(0);
		}  
		
		if(GUI.Button(new Rect(490, 190, 150, 50), "Update state")) {
			// This writes the fixed string to key 0, and the reply comes back through the
			// state_updated listener.
			IOSGoogleCloudManager.instance.updateState(0, "Hello cloud data");
		}  
		
		if(GUI.Button(new Rect(490, 250, 150, 50), "Delete state")) {
			IOSGoogleCloudManager.instance.deleteState(0);
		
			// The listener is added after the delete request, on every press, and is removed again
			// on the first key_deleted event.
			IOSGoogleCloudManager.instance.addEventListener("key_deleted", OnStateDeleted);
		}  
		
		
		
	}	
	
	
	//--------------------------------------
	// EVENT HANDLERS
	//--------------------------------------	
	
	 	
	private void OnStateConflict(CEvent e) {
		GoogleCloudResult result = e.data as GoogleCloudResult;		
		// A conflict result also carries serverConflictData, the server's copy of the state, which
		// is logged next to the local data.
		Debug.Log("OnStateUpdated: " + result.message + "\n" + " State ID: " + result.stateKey + "\n" + " State Data: " + result.stateData + "\n" + " State Conflict: " + result.serverConflictData
		          );
	}
	
	private void OnStateUpdated(CEvent e) {
		GoogleCloudResult result = e.data as GoogleCloudResult;		
		Debug.Log("OnStateUpdated:  " + result.message + "\n" + " State ID: " + result.stateKey + "\n" + " State Data: " + result.stateData
		);
	}
	
	private void OnStateDeleted(CEvent e) {
		// The handler unregisters itself first, so one press yields one log line.
		IOSGoogleCloudManager.instance.removeEventListener("key_deleted", OnStateDeleted);
		GoogleCloudResult result = e.data as GoogleCloudResult;		
		Debug.Log("OnKeyDeleted:  " + result.message + "\n for state key: " + result.stateKey);
	}
	
}
