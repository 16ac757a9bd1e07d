// Stand-in for the iTween plug-in: moves run over their time and send "onComplete" when done,
// colours are set on the renderer, turns are only a look and are not kept. iTweenEvent plays a
// named event (the camera shakes) and says so.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeOutQuad, easeInCubic }

	private Hashtable args;
	private Vector3 from, to;
	private float elapsed;
	private bool begun;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>
	/// Empty body: nothing turns, unlike iTween, whose LookTo rotates the object to face the point
	/// over the time given.
	/// </summary>
	public static void LookTo(GameObject target, Vector3 looktarget, float time) {
	}

	public static void ColorTo(GameObject target, Hashtable args) {
		Renderer r = target.renderer;
		// The colour is set at once, with no time or delay, which iTween would animate over.
		if (r != null) r.material.color = new Color(Number(args, "r"), Number(args, "g"), Number(args, "b"));
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		target.AddComponent<iTween>().args = args;
	}

	private static float Number(Hashtable args, string key) {
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;
	}

	private bool local { get { return args.ContainsKey("islocal") && (bool)args["islocal"]; } }

	void Update() {
		elapsed += Time.deltaTime;
		float delay = Number(args, "delay"), time = Number(args, "time");
		if (elapsed < delay) return;
		if (!begun) {
			begun = true;
			from = local ? transform.localPosition : transform.position;
			to = from;
			if (args.ContainsKey("position")) to = (Vector3)args["position"];
			if (args.ContainsKey("y")) to.y = Number(args, "y");
		}
		float t = time > 0 ? (elapsed - delay) / time : 1f;
		if (local) transform.localPosition = Vector3.Lerp(from, to, t);
		else transform.position = Vector3.Lerp(from, to, t);
		if (t >= 1f) {
			Destroy(this);
			if (args.ContainsKey("onComplete")) gameObject.SendMessage((string)args["onComplete"]);
		}
	}
}

public class iTweenEvent : MonoBehaviour {
	public string tweenName = "";

	public static iTweenEvent GetEvent(GameObject obj, string name) {
		return obj.GetComponents<iTweenEvent>().FirstOrDefault(e => e.tweenName == name);
	}

	public void Play() {
		Debug.Log("iTweenEvent " + tweenName + " played on " + gameObject.name);
	}
}
