using UnityEngine;
using System;

public class GooglePlayResult {

	private int _response;
	private string _message;

	public string leaderboardId = string.Empty;
	public string achievementId = string.Empty;


	/// <summary>
	/// The code is the first field of a native payload; non-numeric text throws FormatException.
	/// </summary>
	public GooglePlayResult(string code) {
		_response = Convert.ToInt32(code);

		if(isSuccess) {
			_message = "STATUS_OK";
		} else {
			_message = "STATUS_ERROR " + _response;
		}
	}

	public string message {
		get {
			return _message;
		}
	}

	public bool isSuccess {
		get {
			return _response == IOSStoreResultCode.STATUS_OK;
		}
	}
}
