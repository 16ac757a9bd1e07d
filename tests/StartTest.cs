/*
 * Runs the game inside the test process with fresh state for each test. Start clears the static
 * model and the recorders, writes the prefs file and calls Program.Setup, and Do passes typed
 * commands to Program.Execute; both return what Capture collects. The board helpers map tiles to
 * grid cells and repeat the move rule, so a depth-first search can find tap sequences for Play to
 * feed to Do.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start (example/) in this process: a fresh game for each test, typed commands, and
/// all they print, the native side's lines included.
/// </summary>
public abstract class StartTest {
	/// <summary>
	/// These descriptor calls let Capture redirect descriptor 1, where native code writes, and not
	/// only Console.Out.
	/// </summary>
	[DllImport("libc")] static extern int dup(int fd);
	[DllImport("libc")] static extern int dup2(int from, int to);
	[DllImport("libc")] static extern int close(int fd);

	/// <summary>What the action prints: the game's lines, then the native side's.</summary>
	protected static string Capture(Action action) {
		string path = System.IO.Path.GetTempFileName();
		TextWriter console = Console.Out;
		var game = new StringWriter();
		// A copy of the real standard output is kept for restoring, then dup2 points descriptor 1
		// at the temp file.
		int saved = dup(1);
		using (var file = new FileStream(path, FileMode.Truncate)) {
			dup2((int)file.SafeFileHandle.DangerousGetHandle(), 1);
			Console.SetOut(game);
			try {
				action();
			} finally {
				// Restored in finally so that a throwing action does not leave later output
				// captured.
				Console.SetOut(console);
				dup2(saved, 1);
				close(saved);
			}
		}
		// The file is read only after the stream is disposed and descriptor 1 is restored.
		string native = File.ReadAllText(path);
		File.Delete(path);
		return game + native;
	}

	/// <summary>Starts the game with these prefs stored ("Key=1 Other=2") and the start's options.</summary>
	protected static string Start(string prefs, params string[] options) {
		// Every public static field of ApplicationModel goes back to its type's default (0, false
		// or null), so no value carries over from the previous test.
		foreach (FieldInfo f in typeof(ApplicationModel).GetFields(BindingFlags.Public | BindingFlags.Static)) {
			f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
		}
		ApplicationModel.CanClick = true;
		Countly.Sent.Clear();
		Services.Asked.Clear();
		GameCenterManager.achievements.Clear();
		string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tile-puzzle-test-prefs.txt");
		// Prefs are written one per line, so "A=1 B=2" becomes two lines.
		File.WriteAllText(file, prefs.Replace(' ', '\n'));
		// A fixed seed of 7 makes each start build the same boards.
		return Capture(() => Program.Setup(new[] { "--prefs", file, "--seed", "7" }.Concat(options).ToArray()));
	}

	protected static string Do(params string[] commands) {
		return Capture(() => { foreach (string c in commands) Program.Execute(c); });
	}

	/// <summary>The start as its own process, fed these lines on standard input.</summary>
	protected static string RunStart(string arguments, string input) {
		var info = new ProcessStartInfo("dotnet", System.IO.Path.Combine(AppContext.BaseDirectory, "example.dll") + " " + arguments) {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
		};
		using (Process p = Process.Start(info)) {
			p.StandardInput.Write(input);
			// Closing input lets the process see end of input; output is read to the end before
			// WaitForExit so a full pipe cannot stall the process.
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}

	protected static string Scene { get { return Host.Scenes.ElementAt(Application.loadedLevel); } }
	protected static _GameManager GM { get { return GameObject.Find("_GameManager").GetComponent<_GameManager>(); } }
	protected static _Player Piece { get { return GameObject.Find("_Player(Clone)").GetComponent<_Player>(); } }
	protected static int Pref(string key) { return PlayerPrefs.GetInt(key); }
	protected static bool Active(string name) { return GameObject.Find(name) != null; }

	protected static List<_TilePuzzle> Tiles() {
		return GameObject.FindGameObjectsWithTag("Tile").Select(t => t.GetComponent<_TilePuzzle>()).ToList();
	}

	/// <summary>
	/// Tiles sit 1.5 units apart, so x 3.0 rounds to column 2; Y uses the z position.
	/// </summary>
	protected static int X(_TilePuzzle t) { return (int)Math.Round(t.transform.position.x / 1.5f); }
	protected static int Y(_TilePuzzle t) { return (int)Math.Round(t.transform.position.z / 1.5f); }
	protected static string Tap(_TilePuzzle t) { return "tap " + X(t) + " " + Y(t); }

	protected static _TilePuzzle At(int x, int y) { return Tiles().First(t => X(t) == x && Y(t) == y); }
	protected static _TilePuzzle Here { get { return Piece.CurrentTile.GetComponent<_TilePuzzle>(); } }

	/// <summary>
	/// The move rule: same row or column, and same shape or same colour.
	/// </summary>
	protected static bool Legal(_TilePuzzle from, _TilePuzzle to) {
		return (X(from) == X(to) || Y(from) == Y(to)) && (from.Shape == to.Shape || from.myColor == to.myColor);
	}

	/// <summary>Taps from where the piece stands that reach a state meeting the goal, found by search.</summary>
	protected static List<_TilePuzzle> Path(Func<_TilePuzzle, List<_TilePuzzle>, bool> goal) {
		var path = new List<_TilePuzzle>();
		// Returns null when no sequence reaches the goal, and an empty list when the goal already
		// holds.
		return Search(Here, Tiles().Where(t => !t.Visited).ToList(), path, goal) ? path : null;
	}

	static bool Search(_TilePuzzle at, List<_TilePuzzle> left, List<_TilePuzzle> path, Func<_TilePuzzle, List<_TilePuzzle>, bool> goal) {
		if (goal(at, left)) return true;
		// Depth-first with backtracking: a tile leaves left and joins path before recursing, and
		// is put back if that branch fails. The candidates are copied with ToList because left
		// changes inside the loop.
		foreach (_TilePuzzle next in left.Where(t => Legal(at, t)).ToList()) {
			path.Add(next);
			left.Remove(next);
			if (Search(next, left, path, goal)) return true;
			left.Add(next);
			path.RemoveAt(path.Count - 1);
		}
		return false;
	}

	/// <summary>Plays the taps, waiting between them as a player does.</summary>
	protected static string Play(IEnumerable<_TilePuzzle> taps) {
		// All tap commands are built before the first is played, and each is followed by 0.3
		// seconds of waiting.
		return string.Concat(taps.Select(Tap).ToList().Select(tap => Do(tap, "wait 0.3")));
	}

	protected static string Solve() {
		// The goal is that no unvisited tile is left.
		return Play(Path((at, left) => left.Count == 0));
	}
}
