// The start: does the engine host's part for the game. It registers the scenes, loads the first
// one and reads commands from standard input, one a line (see the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	static readonly string Colours = "RBGYW", Shapes = "SCT";

	/// <summary>
	/// Setup runs once before any input is read. After that, each line of standard input is run as
	/// one command.
	/// </summary>
	public static int Main(string[] args) {
		Setup(args);
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null) Execute(line);
		return 0;
	}

	/// <summary>Options: --platform NAME, --seed N, --prefs FILE, --scene NAME.</summary>
	public static void Setup(params string[] args) {
		Host.Reset();
		Scenes.Register();
		// This is the first scene unless --scene names another; every option is applied before it
		// is loaded.
		string scene = "MainMenu";
		// Options are read as name and value pairs. A last name with no value is skipped because i
		// + 1 must lie inside args, so args of length 3 read only the pair at 0 and 1.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			string value = args[i + 1];
			switch (args[i]) {
				// Enum.Parse here is case-sensitive and throws ArgumentException for a name
				// RuntimePlatform lacks; --seed uses int.Parse with the current culture.
				case "--platform": Host.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value); break;
				case "--seed": UnityEngine.Random.seed = int.Parse(value); break;
				case "--prefs": Host.PrefsFile = value; break;
				case "--scene": scene = value; break;
				default: throw new ArgumentException("unknown option " + args[i]);
			}
		}
		// Host.Frame follows the load, as it follows each command below that changes the game.
		Host.LoadScene(scene);
		Host.Frame();
	}

	public static void Execute(string line) {
		Console.WriteLine("> " + line);
		// Empty entries are dropped, so runs of spaces count as one and a blank line returns
		// before any command runs.
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		// Example: "gui  Play  Now " gives the words gui, Play and Now, and rest "Play  Now", with
		// its inner spaces kept.
		string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
		// Too few words throw IndexOutOfRangeException and a non-number throws FormatException;
		// neither is caught here, so the exception leaves Main's loop.
		switch (words[0]) {
			// load goes through Application.LoadLevel with rest as the name, while Setup uses
			// Host.LoadScene.
			case "load": Application.LoadLevel(rest); Host.Frame(); break;
			// The invariant culture reads "0.5" as a half in any locale.
			case "wait": Host.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "tap": Tap(int.Parse(words[1]), int.Parse(words[2])); break;
			// press passes null as the message data. send joins the fourth word onward with single
			// spaces, or passes "" when there is none.
			case "press": Send(words[1], words[2], null); break;
			case "gui": if (!Host.Click(rest)) Console.WriteLine("no button " + rest); break;
			case "send": Send(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : ""); break;
			case "show": Show(); break;
			case "prefs": foreach (var p in Host.Prefs) Console.WriteLine(p.Key + "=" + p.Value); break;
			default: Console.WriteLine("unknown command " + words[0]); break;
		}
	}

	static void Send(string objectName, string method, object data) {
		GameObject go = GameObject.Find(objectName);
		// A missing object is only reported; the frame still runs.
		if (go == null) Console.WriteLine("no object " + objectName);
		else go.SendMessage(method, data);
		Host.Frame();
	}

	/// <summary>Clicks the HUD button that follows the board tile at that column and row.</summary>
	static void Tap(int x, int y) {
		// The first scene object whose UIFollowTarget target lies in the asked cell, as Cell
		// computes it, wins; that follower's own object gets the CallTile message.
		UIFollowTarget button = Host.SceneObjects.Select(go => go.GetComponent<UIFollowTarget>())
			.FirstOrDefault(f => f != null && f.target != null && Cell(f.target) == new Vector2Int(x, y));
		if (button == null) Console.WriteLine("no tile at " + x + " " + y);
		else button.gameObject.SendMessage("CallTile");
		Host.Frame();
	}

	/// <summary>
	/// A record struct compares by value, so the == in Tap and the dictionary keys in Show match on
	/// x and y.
	/// </summary>
	record struct Vector2Int(int x, int y);

	/// <summary>
	/// World x and z are divided by 1.5 and rounded half to even. So x 3.0 gives column 2, x 0.75
	/// gives 0.5 and then 0, and x 2.25 gives 1.5 and then 2.
	/// </summary>
	static Vector2Int Cell(Transform t) {
		return new Vector2Int((int)Math.Round(t.position.x / 1.5f), (int)Math.Round(t.position.z / 1.5f));
	}

	static void Show() {
		// Host.Scenes is taken in registration order, so Application.loadedLevel indexes it like a
		// build index.
		Console.WriteLine("scene " + Host.Scenes.ElementAt(Application.loadedLevel) + ", time " + Time.time.ToString("F2", CultureInfo.InvariantCulture));
		GameObject gmObject = GameObject.Find("_GameManager");
		if (gmObject != null) {
			_GameManager gm = gmObject.GetComponent<_GameManager>();
			GameObject piece = GameObject.Find("_Player(Clone)");
			// at stays null when there is no player piece, so no cell gets an @.
			GameObject at = piece != null ? piece.GetComponent<_Player>().CurrentTile : null;
			// Two tiles that round to the same cell make ToDictionary throw ArgumentException.
			var tiles = GameObject.FindGameObjectsWithTag("Tile").ToDictionary(go => Cell(go.transform), go => go);
			Console.WriteLine("board: colour R B G Y W, shape S(cube) C(sphere) T(triangle), * visited, + highlighted, @ piece; row 0 at the bottom");
			for (int y = gm.height - 1; y >= 0; y--) {
				string row = y + " ";
				for (int x = 0; x < gm.width; x++) {
					GameObject go;
					if (!tiles.TryGetValue(new Vector2Int(x, y), out go)) { row += " .  "; continue; }
					_TilePuzzle tile = go.GetComponent<_TilePuzzle>();
					// myColor and Shape index the letter strings, so myColor 2 with Shape 1 prints
					// GC; a visited tile shows * even when its helper is active.
					row += " " + Colours[tile.myColor] + Shapes[tile.Shape] + (tile.Visited ? "*" : tile.PossibleTileHelper.activeSelf ? "+" : " ") + (go == at ? "@" : " ");
				}
				Console.WriteLine(row);
			}
			Console.WriteLine("moves " + ApplicationModel.TotalMovesTA + ", tiles visited " + gm.TilesVisited + " of " + gm.TilesTotal + ", Diff " + ApplicationModel.Diff);
		}
		var active = new SortedSet<string>();
		// Only active top-level objects not named as clones are scanned; their GameObject fields
		// give the names, and the SortedSet prints each name once, in order.
		foreach (GameObject go in Host.SceneObjects.Where(o => o.activeInHierarchy && o.transform.parent == null && !o.name.EndsWith("(Clone)"))) {
			foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>()) {
				// GetFields without flags returns public fields only.
				foreach (var field in script.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject))) {
					GameObject target = field.GetValue(script) as GameObject;
					if (target != null && target.activeInHierarchy && target.transform.parent == null && Host.SceneObjects.Contains(target)) active.Add(target.name);
				}
			}
		}
		Console.WriteLine("active: " + string.Join(", ", active));
		foreach (GameObject go in Host.SceneObjects) {
			UILabel label = go.GetComponent<UILabel>();
			if (label != null) Console.WriteLine("label " + go.name + ": " + label.text);
			HUDText hud = go.GetComponent<HUDText>();
			// visible holds only the texts whose time has not yet passed.
			if (hud != null) foreach (string text in hud.visible) Console.WriteLine("hud " + go.name + ": " + text);
		}
		foreach (string text in Host.Labels) Console.WriteLine("gui label: " + text);
		if (Host.Buttons.Any()) Console.WriteLine("gui buttons: " + string.Join(" | ", Host.Buttons));
	}
}
