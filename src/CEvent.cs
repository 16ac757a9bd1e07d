/*
 * Wraps the payload that a dispatch hands to its data handlers; the name passed in is not kept.
 */
using UnityEngine;

public class CEvent {

	private object _data;

	public CEvent(string name, object data) {
		_data = data;
	}

	public object data {
		get {
			return _data;
		}
	}
}
