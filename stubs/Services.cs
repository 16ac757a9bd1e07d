// Shared by the service stand-ins (ads, Game Center, Google Play): what each was asked is printed
// and kept in Asked, in order.
using System.Collections.Generic;
using UnityEngine;

public static class Services {
	public static readonly List<string> Asked = new List<string>();

	public static void Ask(string call) {
		Asked.Add(call);
		Debug.Log(call);
	}
}
