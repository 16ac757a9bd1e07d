// Stand-in for Unity's object model (Object, GameObject, Component, MonoBehaviour, Transform):
// only the members the scripts call, with Unity's names and meaning. Not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		string _name;
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		/// <summary>Copies a whole hierarchy; references inside the original point to the clone's own parts.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			GameObject copy = CopyTree(source, map);
			foreach (var pair in map) {
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (object made in map.Values.ToList()) {
				if (made is Component c) Engine.Added(c);
			}
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map) {
			var copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.self = source.self;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				var made = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(made);
				map[c] = made;
			}
			foreach (Transform child in source.transform.children.ToList()) {
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.parent = copy.transform;
			}
			return copy;
		}

		/// <summary>
		/// Only public instance fields are copied here, unlike Unity, whose Instantiate also copies
		/// private fields marked SerializeField.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component) || f.IsInitOnly) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map) {
			if (value == null) return null;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is Material m) return new Material { color = m.color };
			if (value is IList list && value.GetType().IsGenericType) {
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			return value;
		}

		/// <summary>
		/// Destruction happens at once, with OnDestroy called inside this call, unlike Unity, where
		/// Destroy takes effect after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj == null || obj.destroyed) return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToList()) Destroy(child.gameObject);
				foreach (Component c in go.components.ToList()) Destroy(c);
				go.destroyed = true;
				go.transform.parent = null;
				Engine.objects.Remove(go);
			} else {
				var c = (Component)obj;
				c.destroyed = true;
				if (c.gameObject != null) c.gameObject.components.Remove(c);
				if (c.awoken) Engine.Call(c, "OnDestroy");
			}
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.root.keep = true;
		}

		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool self = true, prefab, keep;

		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		internal GameObject root { get { return transform.parent == null ? this : transform.parent.gameObject.root; } }
		internal bool inScene { get { return !destroyed && !root.prefab; } }

		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy {
			get { return self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			self = value;
			if (value) Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component {
			var c = (T)Activator.CreateInstance(typeof(T));
			Attach(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(string type) {
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}

		public T[] GetComponents<T>() {
			return components.OfType<T>().ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		/// <summary>Calls the method on every component of this object that has it.</summary>
		public void SendMessage(string methodName, object value = null) {
			// A component without the method is skipped silently, unlike Unity, whose SendMessage
			// logs an error by default when nothing receives it.
			foreach (Component c in components.ToList()) {
				if (value == null) Engine.Call(c, methodName);
				else Engine.Call(c, methodName, value);
			}
		}

		/// <summary>
		/// Only the object's own name is matched, unlike Unity, which also accepts a
		/// slash-separated hierarchy path.
		/// </summary>
		public static GameObject Find(string name) {
			return Engine.Active().FirstOrDefault(go => go.name == name);
		}

		public static GameObject FindWithTag(string tag) {
			return Engine.Active().FirstOrDefault(go => go.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.Active().Where(go => go.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		internal bool awoken, started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name {
			get { return gameObject != null ? gameObject.name : base.name; }
			set { if (gameObject != null) gameObject.name = value; else base.name = value; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			MethodInfo m = Engine.Method(GetType(), methodName);
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in Engine.coroutines) {
				if (c.owner == this && c.method == methodName) c.done = true;
			}
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal double wakeAt;
		internal int frame;
		internal bool done;
	}

	public class Transform : Component {
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		/// <summary>Setting the parent keeps the world position, as in Unity.</summary>
		public Transform parent {
			get { return _parent; }
			set {
				Vector3 world = position;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		/// <summary>
		/// World position is the parent's position plus the local offset, without the parent's
		/// rotation and scale, which Unity applies.
		/// </summary>
		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}
	}
}
