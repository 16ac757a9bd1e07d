using UnityEngine;

public class CEvent {

	private string _name;
	private object _data;

	public CEvent(string name, object data) {
		_name = name;
		_data = data;
	}

	public string name {
		get {
			return _name;
		}
	}

	public object data {
		get {
			return _data;
		}
	}
}
