using UnityEngine;
using System;
using System.IO;

/// <summary>
/// The plug-in's settings, read once from IOSNativeSettings.txt (Name=value, one a line), which
/// ships beside the game's assembly.
/// </summary>
public class IOSNativeSettings {

	public string AppleId = string.Empty;

	private static IOSNativeSettings instance = null;

	public static IOSNativeSettings Instance {
		get {
			if(instance == null) {
				instance = new IOSNativeSettings();
				foreach(string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "IOSNativeSettings.txt"))) {
					if(line.StartsWith("AppleId=")) {
						instance.AppleId = line.Substring("AppleId=".Length);
					}
				}
			}

			return instance;
		}
	}
}
