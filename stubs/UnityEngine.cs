// Stand-in for the Unity engine (UnityEngine): objects, components, the lifecycle, coroutines and the
// frame loop, as far as the game's scripts use them. Unity cannot run here; the host drives Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && this == null); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }
		public static Object Instantiate(Object original) { return Clone(original); }

		static Object Clone(Object original)
		{
			if (original is GameObject go) return go.CloneHierarchy();
			if (original is Component c) return c.gameObject.CloneHierarchy().GetComponent(c.GetType());
			// Any other Object comes back as the same instance, while Unity's Instantiate returns
			// a new copy of it (a ScriptableObject, for example).
			return original;
		}

		public static void Destroy(Object obj) { if (!(obj is null)) Engine.destroyQueue.Add(obj); }
	}

	public enum KeyCode { None, Escape }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public class GameObject : Object
	{
		/// <summary>
		/// Any string is accepted as a tag here; Unity's tag setter throws for a tag that is not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";
		internal bool active = true;
		internal bool inScene;
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.owner = this;
			components.Add(transform);
			inScene = !Engine.buildingPrefab;
			if (inScene) Engine.roots.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.HierarchyChanged(this, !was);
		}

		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.owner = this;
			Engine.InitSerializedFields(c);
			components.Add(c);
			if (activeInHierarchy) Engine.Wake(c);
			return c;
		}

		public static GameObject Find(string path)
		{
			path = path.TrimStart('/');
			string[] parts = path.Split('/');
			foreach (var root in Engine.roots.ToArray())
			{
				if (!root.activeInHierarchy) continue;
				foreach (var go in Engine.Walk(root))
				{
					if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
					if (parts.Length == 1) return go;
					var t = go.transform;
					int i = parts.Length - 2;
					while (i >= 0 && t.parent != null && t.parent.name == parts[i]) { t = t.parent; i--; }
					if (i < 0) return go;
				}
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from
		/// FindGameObjectsWithTag, unlike Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.roots.ToArray().SelectMany(Engine.Walk).Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}

		internal GameObject CloneHierarchy()
		{
			var map = new Dictionary<object, object>();
			var copy = CopyTree(this, null, map);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) Remap((Component)pair.Value, map);
			copy.name = name + "(Clone)";
			copy.inScene = true;
			Engine.roots.Add(copy);
			if (copy.activeInHierarchy) Engine.HierarchyChanged(copy, true);
			return copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = Engine.Detached(src.name);
			go.tag = src.tag;
			go.active = src.active;
			go.transform.CopyFrom(src.transform);
			go.transform.parent = parent;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				// Every field is copied as it is, including private and non-serialized ones. A
				// List, or an array whose elements are not Objects, stays shared with the source,
				// because Remap only rebuilds arrays of Objects. Unity's Instantiate copies only
				// serialized data and gives the clone its own lists.
				var cc = c.ShallowCopy();
				cc.owner = go;
				cc.ResetState();
				go.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.transform)
				CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void Remap(Component c, Dictionary<object, object> map)
		{
			for (var type = c.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
			{
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v == null) continue;
					if (map.TryGetValue(v, out var mapped)) f.SetValue(c, mapped);
					else if (v is Object[] arr && !(v is Object))
					{
						var copy = (Array)arr.Clone();
						for (int i = 0; i < arr.Length; i++)
							if (arr[i] is object o && map.TryGetValue(o, out var m)) copy.SetValue(m, i);
						f.SetValue(c, copy);
					}
				}
			}
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken, started;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public new string name { get { return owner.name; } set { owner.name = value; } }
		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }

		internal Component ShallowCopy() { return (Component)MemberwiseClone(); }
		internal virtual void ResetState() { awoken = false; started = false; destroyed = false; }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object waitFor;
		internal float resumeAt;
		internal bool done, ranThisFrame;
		internal Coroutine parent;
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> coroutines = new List<Coroutine>();

		internal override void ResetState() { base.ResetState(); coroutines = new List<Coroutine>(); }

		/// <summary>
		/// The coroutine starts at once even when this behaviour's object is inactive; Unity logs
		/// an error and does not start a coroutine on an inactive object.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { routine = routine, owner = this };
			coroutines.Add(co);
			Engine.Step(co);
			return co;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var co in coroutines.Where(c => c.routine == routine)) co.done = true;
		}
		public void StopAllCoroutines() { foreach (var co in coroutines) co.done = true; coroutines.Clear(); }

	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
		Quaternion rotation = Quaternion.identity;
		/// <summary>Kept normalized, as Unity does; a zero quaternion becomes the identity.</summary>
		public Quaternion localRotation
		{
			get { return rotation; }
			set
			{
				float n = (float)Math.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
				rotation = n < 1e-6f ? Quaternion.identity : new Quaternion(value.x / n, value.y / n, value.z / n, value.w / n);
			}
		}

		/// <summary>
		/// The local position, rotation and scale are kept, so the world position moves with the
		/// new parent; Unity's parent setter keeps the world position instead.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform == value && !(value is null)) return;
				bool was = owner.activeInHierarchy;
				parentTransform?.children.Remove(this);
				Engine.roots.Remove(owner);
				parentTransform = value;
				if (value is null) { if (owner.inScene) Engine.roots.Add(owner); }
				else { value.children.Add(this); owner.inScene = value.owner.inScene; }
				if (was != owner.activeInHierarchy) Engine.HierarchyChanged(owner, !was);
			}
		}

		/// <summary>
		/// Only the positions add up: the parent's rotation and scale are not applied, as they are
		/// in Unity. For example, a child at local (1,0,0) under a parent at the origin with scale
		/// 2 is at (1,0,0) here and at (2,0,0) in Unity.
		/// </summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

		public Transform FindChild(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.owner.name == part && !c.owner.destroyed);
				if (t == null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		internal void CopyFrom(Transform src)
		{
			localPosition = src.localPosition; localScale = src.localScale; localRotation = src.localRotation;
		}
	}

	/// <summary>The frame loop that the host (or a test) runs, and the scene and prefab registry.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static bool buildingPrefab;
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		internal static KeyCode pressed, pressedNext;
		public static Action<int> SceneLoader;
		public static bool QuitRequested;

		/// <summary>Empties the scene, the prefabs, the time and the key state (a new run of the game).</summary>
		public static void Reset()
		{
			roots.Clear(); destroyQueue.Clear(); prefabs.Clear();
			Time.time = 0; Time.timeScale = 1; QuitRequested = false;
			pressed = pressedNext = KeyCode.None;
		}

		/// <summary>Makes a prefab: an object outside the scene that Resources.Load gives by path.</summary>
		public static GameObject Prefab(string path, params Type[] components)
		{
			var go = Detached(path.Substring(path.LastIndexOf('/') + 1));
			foreach (var type in components) go.AddComponent(type);
			prefabs[path] = go;
			return go;
		}

		/// <summary>An object made outside the scene (a prefab, or a clone before it is placed).</summary>
		internal static GameObject Detached(string name)
		{
			buildingPrefab = true;
			try { return new GameObject(name); }
			finally { buildingPrefab = false; }
		}

		public static void PressKey(KeyCode key) { pressedNext = key; }

		/// <summary>The object at a path from a root object ("Root/a/b"), active or not.</summary>
		public static GameObject FindAny(string path)
		{
			string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
			var root = roots.LastOrDefault(g => g.name == parts[0] && !g.destroyed);
			if (root == null || parts.Length == 1) return root;
			return root.transform.FindChild(parts[1])?.gameObject;
		}

		/// <summary>As Unity's serializer does: public string, array and list fields start empty, not null.</summary>
		internal static void InitSerializedFields(Component c)
		{
			foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(c) != null || f.IsInitOnly) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, "");
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		public static void RunFrames(int count) { for (int i = 0; i < count && !QuitRequested; i++) RunFrame(); }

		public static void RunFrame()
		{
			pressed = pressedNext; pressedNext = KeyCode.None;
			// Each frame lasts exactly one fixed step and runs FixedUpdate once; in Unity
			// deltaTime is the measured frame time, and FixedUpdate may run zero times or several
			// times in a frame.
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			var live = roots.ToArray().SelectMany(Walk).Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().ToList();
			foreach (var b in live)
				if (b.awoken && !b.started && b.isActiveAndEnabled) { b.started = true; CallStart(b); }
			// Time stopped (timeScale 0) runs no fixed step, as in Unity.
			if (Time.timeScale > 0)
				foreach (var b in live) if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate");
			foreach (var b in live) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
			foreach (var b in live)
			{
				if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
				foreach (var co in b.coroutines.ToArray()) co.ranThisFrame = false;
				foreach (var co in b.coroutines.ToArray())
					if (!co.done && co.waitFor != WaitingChild && Ready(co)) Step(co);
				b.coroutines.RemoveAll(c => c.done);
			}
			foreach (var b in live) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
			pressed = KeyCode.None;
			FlushDestroy();
		}

		static readonly object WaitingChild = new object();

		static bool Ready(Coroutine co)
		{
			if (co.ranThisFrame) return false;
			switch (co.waitFor)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= co.resumeAt - 1e-4f;
				case AsyncOperation op: return op.isDone;
				case WWW w: return w.isDone;
				default: return true;
			}
		}

		internal static void Step(Coroutine co)
		{
			if (co.done) return;
			co.ranThisFrame = true;
			bool more;
			do
			{
				try { more = co.routine.MoveNext(); }
				catch (Exception e) { co.done = true; Debug.LogException(e); Finish(co); return; }
			}
			// A scene load is done as it starts: the loader goes on before the new scene's Start.
			while (more && co.routine.Current is AsyncOperation op && op.isDone);
			if (!more) { co.done = true; Finish(co); return; }
			object y = co.routine.Current;
			co.waitFor = y;
			if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
			else if (y is IEnumerator nested)
			{
				var child = new Coroutine { routine = nested, owner = co.owner, parent = co };
				co.waitFor = WaitingChild;
				co.owner.coroutines.Add(child);
				Step(child);
			}
			else if (y is Coroutine c && c.done) co.waitFor = null;
			else if (y is Coroutine c2) { c2.parent = co; co.waitFor = WaitingChild; }
		}

		static void Finish(Coroutine co)
		{
			var p = co.parent;
			if (p != null && !p.done && p.waitFor == WaitingChild) { p.waitFor = null; Step(p); }
		}

		internal static IEnumerable<GameObject> Walk(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.children.ToArray())
				foreach (var g in Walk(child.gameObject)) yield return g;
		}

		internal static void Wake(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Call(c, "Awake");
			if (!(c is Behaviour b) || b.enabled) Call(c, "OnEnable");
		}

		internal static void HierarchyChanged(GameObject go, bool nowActive)
		{
			foreach (var g in Walk(go).ToList())
			{
				// Only the objects whose own chain up to go is active change state.
				bool chain = true;
				for (var t = g; t != go && chain; t = t.transform.parent.gameObject) chain = t.active;
				if (!chain) continue;
				foreach (var c in g.components.ToArray())
				{
					if (nowActive) { if (!c.awoken) Wake(c); else if (!(c is Behaviour b) || b.enabled) Call(c, "OnEnable"); }
					else if (c.awoken)
					{
						if (!(c is Behaviour b) || b.enabled) Call(c, "OnDisable");
						if (c is MonoBehaviour m) m.StopAllCoroutines();
					}
				}
			}
		}

		internal static void Call(Component c, string method)
		{
			var m = Find(c.GetType(), method);
			if (m == null) return;
			try { m.Invoke(c, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		static void CallStart(MonoBehaviour b)
		{
			var m = Find(b.GetType(), "Start");
			if (m == null) return;
			try
			{
				object r = m.Invoke(b, null);
				if (r is IEnumerator e) b.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		static MethodInfo Find(Type type, string method)
		{
			for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				var m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}

		public static void FlushDestroy()
		{
			var queue = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (var o in queue)
			{
				if (o.destroyed) continue;
				if (o is GameObject go)
				{
					bool was = go.activeInHierarchy;
					if (was) HierarchyChanged(go, false);
					foreach (var g in Walk(go).ToList())
						foreach (var c in g.components) { if (c.awoken) Call(c, "OnDestroy"); c.destroyed = true; }
					foreach (var g in Walk(go).ToList()) g.destroyed = true;
					go.transform.parent?.children.Remove(go.transform);
					roots.Remove(go);
				}
				else if (o is Component c)
				{
					// Only OnDestroy is called here; Unity first calls OnDisable on an enabled
					// behaviour of an active object that is being destroyed.
					if (c.awoken) Call(c, "OnDestroy");
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
		}
	}
}
