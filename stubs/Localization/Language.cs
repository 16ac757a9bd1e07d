// Stand-in for the localization plug-in: texts by key from the strings file Language.txt
// (KEY=text, one a line) that ships beside the game's assembly.
using System;
using System.Collections.Generic;
using System.IO;

public static class Language {
	private static Dictionary<string, string> strings;

	public static string Get(string key) {
		if (strings == null) {
			strings = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Language.txt"))) {
				int eq = line.IndexOf('=');
				if (eq > 0) strings[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
		}
		string text;
		return strings.TryGetValue(key, out text) ? text : key;
	}
}
