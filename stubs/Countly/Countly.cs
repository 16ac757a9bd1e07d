// Stand-in for the Countly analytics plug-in: the server is not here, so PostEvent keeps the
// event in Sent and prints it.
using System.Collections.Generic;
using UnityEngine;

public class CountlyEvent {
	public string Key;
	public int Count;
	public double Sum;
}

public class Countly : MonoBehaviour {
	public static readonly List<CountlyEvent> Sent = new List<CountlyEvent>();

	public void PostEvent(CountlyEvent e) {
		Sent.Add(e);
		Debug.Log("Countly event " + e.Key + " count " + e.Count + " sum " + e.Sum);
	}
}
