// Stand-in for Unity's value types, static services and built-in components: only the members
// the scripts call, with Unity's names and meaning. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	/// <summary>
	/// Only Euler angles are stored and no rotation math exists, unlike Unity's Quaternion of x, y,
	/// z, w; identity here is all zeros, where Unity's has w equal to 1.
	/// </summary>
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static readonly Quaternion identity = new Quaternion();
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
		}
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf {
		public static float MoveTowards(float current, float target, float maxDelta) {
			if (Math.Abs(target - current) <= maxDelta) return target;
			return current + Math.Sign(target - current) * maxDelta;
		}
		public static float Clamp01(float value) { return value < 0 ? 0 : value > 1 ? 1 : value; }
	}

	public static class Random {
		static System.Random rng = new System.Random();
		static int _seed;

		public static int seed { get { return _seed; } set { _seed = value; rng = new System.Random(value); } }

		/// <summary>The maximum is exclusive.</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>Both ends are inclusive.</summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Time {
		/// <summary>Every simulated frame advances the clock by this fixed step.</summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get { return (float)Engine.clock; } }
	}

	public static class PlayerPrefs {
		internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		internal static string file;

		public static int GetInt(string key) {
			int value;
			return values.TryGetValue(key, out value) ? value : 0;
		}
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void Save() {
			if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }

	public static class Application {
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
		public static int loadedLevel { get; internal set; }

		/// <summary>The load takes effect at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.pendingLoad = index; }
		public static void LoadLevel(string name) {
			int index = Engine.scenes.FindIndex(s => s.Key == name);
			if (index < 0) Debug.Log("Level '" + name + "' couldn't be loaded");
			else LoadLevel(index);
		}
		/// <summary>
		/// Quit only prints and sets the flag Host.Quit reads, and the process goes on, unlike
		/// Unity, where the player shuts down.
		/// </summary>
		public static void Quit() {
			Console.WriteLine("Application.Quit");
			Engine.quit = true;
		}
		/// <summary>
		/// The address is only printed, unlike Unity, which opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class GUI {
		public static Color color = Color.white;

		/// <summary>True once, in the frame the host clicks a button with this text.</summary>
		public static bool Button(Rect position, string text) {
			Engine.buttons.Add(text);
			if (Engine.click != text) return false;
			Engine.click = null;
			Engine.clicked = true;
			return true;
		}
		public static void Label(Rect position, string text) { Engine.labels.Add(text); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class Camera : Component {
		/// <summary>The active object tagged MainCamera.</summary>
		public static Camera main {
			get {
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}
	}

	public class Animator : Component {
		public string state { get; private set; }
		public void Play(string stateName) { state = stateName; }
	}

	public class ParticleSystem : Component {
		public bool enableEmission = true;
	}

	public class Material {
		public Color color = Color.white;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class BoxCollider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class AudioClip : Object {
	}
}
