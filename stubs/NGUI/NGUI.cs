// Stand-in for the NGUI plug-in (labels, tweens, HUD text): only the members the scripts call.
// Nothing is drawn; labels keep their text and HUD texts are kept while they stay on screen.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) {
		go.SetActive(state);
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab, parent.transform.position, Quaternion.identity);
		go.transform.parent = parent.transform;
		return go;
	}
}

public class EventDelegate {
	public delegate void Callback();

	private Callback callback;

	public EventDelegate(Callback callback) {
		this.callback = callback;
	}

	public static void Add(List<EventDelegate> list, Callback callback) {
		list.Add(new EventDelegate(callback));
	}

	public static void Execute(List<EventDelegate> list) {
		foreach (EventDelegate d in list.ToArray()) d.callback();
	}
}

/// <summary>Scales its object to a size over a time, then runs onFinished.</summary>
public class TweenScale : MonoBehaviour {
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private Vector3 from, to;
	private float duration, elapsed;
	private bool running;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
		TweenScale tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.duration = duration;
		tween.elapsed = 0;
		tween.running = true;
		return tween;
	}

	void Update() {
		if (!running) return;
		elapsed += Time.deltaTime;
		transform.localScale = Vector3.Lerp(from, to, duration > 0 ? elapsed / duration : 1);
		if (elapsed >= duration) {
			running = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

/// <summary>Keeps the 3D object that its HUD widget follows on screen.</summary>
public class UIFollowTarget : MonoBehaviour {
	public Transform target;
}

public class HUDRoot : MonoBehaviour {
	public static GameObject go;

	void Awake() {
		go = gameObject;
	}
}

/// <summary>Floating texts: each stays on screen for its time.</summary>
public class HUDText : MonoBehaviour {
	private class Entry {
		public string text;
		public Color color;
		public float until;
	}

	private List<Entry> entries = new List<Entry>();

	public void Add(object obj, Color c, float stayDuration) {
		entries.Add(new Entry { text = obj.ToString(), color = c, until = Time.time + stayDuration });
	}

	/// <summary>The texts on screen now, each with its colour.</summary>
	public IEnumerable<string> visible {
		get { return entries.Where(e => e.until >= Time.time).Select(e => e.text + " " + e.color); }
	}
}
