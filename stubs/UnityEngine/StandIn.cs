// Stand-in for the Unity player loop: the scene's objects, component lifecycle, frames, coroutines, Invoke, cloning,
// destruction, scene loading and the log. The host and the tests drive the game through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class StandIn
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<GameObject> prefabs = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> log = new List<string>();
		static List<Component> pendingAwake;
		internal static string pendingLevel;
		public static string loadedLevel = "";
		public static bool quit;
		static bool quitSent;

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
		}

		// -- the log: sounds, URLs, Debug.Log, level loads
		public static void Log(string line) { lock (log) log.Add(line); }
		public static List<string> TakeLog() { lock (log) { List<string> l = new List<string>(log); log.Clear(); return l; } }

		// -- scenes
		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }
		public static void LoadScene(string name)
		{
			foreach (GameObject g in objects.ToList()) if (!g.transform.root.gameObject.keep) Kill(g);
			objects.RemoveAll(g => g.destroyed);
			Network.SceneLoaded();
			loadedLevel = name;
			Log("LoadLevel " + name);
			if (scenes.TryGetValue(name, out Action build)) Build(build);
			else Log("no scene named " + name);
		}
		/// <summary>Runs a builder: all its objects are created first, then Awake and Main in creation order.</summary>
		public static void Build(Action builder)
		{
			bool outer = pendingAwake == null;
			if (outer) pendingAwake = new List<Component>();
			try { builder(); }
			finally
			{
				if (outer)
				{
					List<Component> list = pendingAwake;
					pendingAwake = null;
					foreach (Component c in list) Wake(c);
				}
			}
		}
		/// <summary>Clears every object, scene and timer: a fresh start for a test.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) Kill(g);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); started.Clear(); scenes.Clear();
			pendingLevel = null; loadedLevel = ""; quit = quitSent = false;
			Time.time = 0; Time.frameCount = 0; Time.timeScale = 1;
			ResetEngine();
			TakeLog();
		}
		static partial void ResetEngine();

		internal static IEnumerable<GameObject> ActiveObjects() { return objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList(); }

		/// <summary>Makes a hierarchy a prefab: out of the scene, never woken, kept through loads; Instantiate copies it.</summary>
		public static GameObject Prefab(GameObject go)
		{
			if (go.transform.parent == null && !prefabs.Contains(go)) prefabs.Add(go);
			go.prefab = true;
			objects.Remove(go);
			foreach (Transform t in go.transform) Prefab(t.gameObject);
			return go;
		}

		// -- components
		internal static Component AddComponent(GameObject go, Type type, bool wake)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			if (wake)
			{
				if (pendingAwake != null) pendingAwake.Add(c);
				else Wake(c);
			}
			return c;
		}
		static void Wake(Component c)
		{
			if (c.destroyed || c.gameObject.prefab) return;
			if (c is NetworkView) ((NetworkView)c).Awake();
			// Awake goes through the live check, so a disabled behaviour never gets Awake here,
			// unlike Unity, which calls Awake on a disabled script of an active GameObject.
			Message(c, "Awake", new object[0], false);
			Message(c, "Main", new object[0], false);
		}
		static bool Live(Component c)
		{
			return !c.destroyed && !c.gameObject.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		internal static MethodInfo[] Methods(Type t, string name)
		{
			if (!methodCache.TryGetValue((t, name), out MethodInfo[] m))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					list.AddRange(b.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name));
				methodCache[(t, name)] = m = list.ToArray();
			}
			return m;
		}
		/// <summary>Calls a method by name, public or not, with these arguments; an IEnumerator result is returned as it is.</summary>
		internal static object Call(object target, string name, object[] args)
		{
			foreach (MethodInfo m in Methods(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == args.Length) return m.Invoke(target, args.Select((a, i) => Coerce(a, ps[i].ParameterType)).ToArray());
				if (ps.Length == 0 && args.Length == 1) return m.Invoke(target, null);
			}
			throw new MissingMethodException(target.GetType().Name, name);
		}
		internal static object Coerce(object a, Type t)
		{
			if (a == null || t.IsInstanceOfType(a)) return a;
			if (t == typeof(string)) return a.ToString();
			if (a is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return Convert.ChangeType(a, t);
			return a;
		}
		/// <summary>Sends a message to one component: a coroutine if it returns IEnumerator. False when it has no such method.</summary>
		internal static bool Message(Component c, string name, object[] args, bool evenIfDisabled)
		{
			if (!(c is MonoBehaviour) || Methods(c.GetType(), name).Length == 0) return false;
			if (!evenIfDisabled && !Live(c)) return true;
			object r;
			try { r = Call(c, name, args); }
			catch (TargetInvocationException e) { Log("Exception in " + c.GetType().Name + "." + name + ": " + e.InnerException); return true; }
			if (r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
			return true;
		}
		static void Broadcast(string message)
		{
			foreach (GameObject g in objects.ToList())
				foreach (Component c in g.components.ToList())
					if (c is MonoBehaviour && Live(c) && Methods(c.GetType(), message).Length > 0) Message(c, message, new object[0], false);
		}
		/// <summary>Sends a message to every live object, as Unity does with OnServerInitialized and the like.</summary>
		public static void SendToAll(string message, params object[] args)
		{
			foreach (GameObject g in objects.ToList())
				foreach (Component c in g.components.ToList())
					if (Live(c) && Methods(c.GetType(), message).Length > 0) Message(c, message, args, false);
		}

		// -- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Log("Exception in coroutine of " + co.owner.GetType().Name + ": " + e); more = false; co.stack.Clear(); }
				if (!more) { if (co.stack.Count > 0) co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine) co.waitFor = (Coroutine)y;
				else if (y is WWW) co.waitWWW = (WWW)y;
				co.started = Time.frameCount;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}
		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || co.started == Time.frameCount) continue;
				// A coroutine keeps running when its object is deactivated in this stub, unlike
				// Unity, which stops every coroutine of a deactivated GameObject.
				if (co.owner.destroyed || co.owner.gameObject.destroyed) { co.done = true; coroutines.Remove(co); continue; }
				if (Time.time < co.waitUntil) continue;
				if (co.waitFor != null && !co.waitFor.done) continue;
				if (co.waitWWW != null && !co.waitWWW.isDone) continue;
				co.waitFor = null; co.waitWWW = null; co.waitUntil = 0;
				Advance(co);
			}
		}
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(i);
				if (i.owner.destroyed || i.owner.gameObject.destroyed) continue;
				if (i.owner.gameObject.activeInHierarchy) Message(i.owner, i.method, new object[0], true);
			}
		}

		// -- Instantiate: Unity's cloning rule
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> made = new List<Component>();
			GameObject copy = CloneTree(src, map, made);
			copy.name = src.name + "(Clone)";
			if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
			else { copy.transform.position = src.transform.position; copy.transform.rotation = src.transform.rotation; }
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component) CopyFields((Component)p.Key, (Component)p.Value, map);
			if (pendingAwake != null) pendingAwake.AddRange(made);
			else foreach (Component c in made) Wake(c);
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = AddComponent(go, c.GetType(), false);
				map[c] = n;
				made.Add(n);
			}
			foreach (Transform child in src.transform)
			{
				GameObject cc = CloneTree(child.gameObject, map, made);
				cc.transform.parentT = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Transform) return;
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// A public field marked NonSerialized is still copied by this stub, unlike
					// Unity, which leaves it at its default in the clone.
					if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serialized(f.FieldType)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}
		static bool Serialized(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType()) && !t.GetElementType().IsArray;
			// Generic types such as List and plain serializable classes count as not serialized
			// here, so clones keep their defaults for such fields, unlike Unity, which copies
			// them.
			return t.IsPrimitive || t == typeof(string) || t.IsEnum || (t.IsValueType && !t.IsGenericType) || typeof(Object).IsAssignableFrom(t);
		}
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object && map.TryGetValue((Object)v, out Object o)) return o;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			return v;
		}

		// -- Destroy
		internal static void ScheduleDestroy(Object obj, float delay) { toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }
		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> p in toDestroy.Where(p => p.Value <= Time.time).ToList())
			{
				toDestroy.Remove(p);
				if (p.Key is GameObject) Kill((GameObject)p.Key);
				else if (p.Key is Component && !(p.Key is Transform))
				{
					Component c = (Component)p.Key;
					if (c.destroyed) continue;
					Message(c, "OnDestroy", new object[0], true);
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
				else p.Key.destroyed = true;
			}
			objects.RemoveAll(g => g.destroyed);
		}
		static void Kill(GameObject g)
		{
			if (g.destroyed) return;
			foreach (Transform child in g.transform) Kill(child.gameObject);
			foreach (Component c in g.components.ToList()) { Message(c, "OnDestroy", new object[0], true); c.destroyed = true; }
			g.destroyed = true;
			if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
			coroutines.RemoveAll(co => co.owner.gameObject == g);
			invokes.RemoveAll(i => i.owner.gameObject == g);
		}

		// -- one frame
		static IEnumerable<Component> LiveComponents() { return objects.ToList().SelectMany(g => g.components.ToList()).Where(Live); }
		static void Each(string message, Action before = null)
		{
			foreach (Component c in LiveComponents())
				if (c is MonoBehaviour && Methods(c.GetType(), message).Length > 0 && Live(c))
				{
					if (before != null) before();
					Message(c, message, new object[0], false);
				}
		}
		public static void Step()
		{
			if (quitSent) return; // no frame runs once the application has ended
			Time.frameCount++;
			// Every frame lasts a fixed 0.02 s of game time, and realtimeSinceStartup also grows
			// by 0.02, unlike Unity, where both follow the real frame time.
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += 0.02f;
			foreach (Component c in LiveComponents())
				if (c is MonoBehaviour && started.Add(c)) Message(c, "Start", new object[0], false);
			BeforeFrame();
			MouseDown();
			// FixedUpdate runs exactly once per frame, even when timeScale is 0, unlike Unity,
			// which runs it as many times as fixed steps fit into the frame and not at all while
			// time is stopped.
			Each("FixedUpdate");
			PhysicsStep();
			Each("Update");
			RunInvokes();
			RunCoroutines();
			Each("LateUpdate");
			GUIFrame(() => Each("OnGUI", () => GUI.changed = false));
			RunDestroys();
			started.RemoveWhere(c => c.destroyed);
			AfterFrame();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			if (quit) ApplicationQuit();
		}
		/// <summary>The application ends (Application.Quit at the end of its frame, the host's quit or the end of its input):
		/// every live behaviour gets OnApplicationQuit, once.</summary>
		public static void ApplicationQuit()
		{
			quit = true;
			if (quitSent) return;
			quitSent = true;
			SendToAll("OnApplicationQuit");
		}
		/// <summary>Runs frames for this many seconds of game time.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / 0.02f));
			for (int i = 0; i < frames && !quit; i++) Step();
		}
		static partial void BeforeFrame();
		static partial void AfterFrame();
		static partial void PhysicsStep();
		static partial void GUIFrame(Action onGUI);
	}
}
