using UnityEngine;

public class Singleton<T> : EventDispatcher where T : MonoBehaviour {

	private static T _instance = null;
	private static bool _isDestroyed = false;


	//--------------------------------------
	//  GET / SET
	//--------------------------------------

	/// <summary>
	/// The one object named after the type: found in the scene, or created on first use.
	/// </summary>
	public static T instance {
		get {
			if(_instance == null) {
				GameObject go = GameObject.Find(typeof(T).Name);
				if(go != null) {
					_instance = go.GetComponent<T>();
				}

				if(_instance == null) {
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}

				_isDestroyed = false;
			}

			return _instance;
		}
	}

	public static bool IsDestroyed {
		get {
			return _isDestroyed;
		}
	}


	//--------------------------------------
	//  PRIVATE METHODS
	//--------------------------------------

	void OnDestroy() {
		_instance = null;
		_isDestroyed = true;
	}
}
