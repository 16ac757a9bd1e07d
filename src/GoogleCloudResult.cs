/*
 * Adds a cloud save slot's key, its data and the server's conflicting data to a status result.
 */
using UnityEngine;

public class GoogleCloudResult : GooglePlayResult {

	public int stateKey;
	public string stateData = string.Empty;
	public string serverConflictData = string.Empty;

	public GoogleCloudResult(string code) : base(code) {
	}
}
