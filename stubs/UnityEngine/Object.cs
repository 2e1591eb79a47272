// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour (lifecycle, messages, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		public string name;
		internal bool destroyed;
		static int nextId;
		readonly int id = ++nextId;

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return o is Object && (Object)o == this; }
		public override int GetHashCode() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static Object Instantiate(Object original) { return StandIn.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return StandIn.Clone(original, position, rotation); }
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj != null) StandIn.ScheduleDestroy(obj, t); }
		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			if (type == typeof(GameObject)) return StandIn.ActiveObjects().Cast<Object>().ToArray();
			return StandIn.ActiveObjects().SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).Cast<Object>().ToArray();
		}
	}

	public partial class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool activeSelf = true, keep, prefab;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			StandIn.objects.Add(this);
		}

		public bool active { get { return activeInHierarchy; } set { activeSelf = value; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActiveRecursively(bool state)
		{
			activeSelf = state;
			foreach (Transform t in transform) t.gameObject.SetActiveRecursively(state);
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform t in transform) if ((c = t.gameObject.GetComponentInChildren(type)) != null) return c;
			return null;
		}
		/// <summary>
		/// Unlike Unity, whose GetComponentsInChildren skips inactive objects unless
		/// includeInactive is set, this collects from inactive children too.
		/// </summary>
		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> all = new List<Component>(GetComponents(type));
			foreach (Transform t in transform) all.AddRange(t.gameObject.GetComponentsInChildren(type));
			return all.ToArray();
		}
		public Component AddComponent(Type type) { return StandIn.AddComponent(this, type, true); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		/// <summary>
		/// Messages reach components even when the object is inactive, unlike Unity, and a missing
		/// receiver only goes to Debug.Log where Unity logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool got = false;
			foreach (Component c in components.ToArray()) got |= StandIn.Message(c, methodName, value == null ? new object[0] : new[] { value }, true);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		/// <summary>
		/// The options argument is ignored, so a missing receiver is never reported, unlike Unity
		/// with RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform t in transform) t.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
		public bool CompareTag(string t) { return tag == t; }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split('/');
				GameObject root = StandIn.ActiveObjects().FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]);
				Transform t = root == null ? null : root.transform.Find(string.Join("/", parts.Skip(1)));
				return t == null ? null : t.gameObject;
			}
			return StandIn.ActiveObjects().FirstOrDefault(g => g.name == name);
		}
		public static GameObject FindWithTag(string tag) { return StandIn.ActiveObjects().FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return StandIn.ActiveObjects().Where(g => g.tag == tag).ToArray(); }
	}

	public partial class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public new string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
		public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.BroadcastMessage(methodName, value, options); }
		public bool CompareTag(string t) { return gameObject.tag == t; }

		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public NetworkView networkView { get { return gameObject.networkView; } }
		public Camera camera { get { return gameObject.camera; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public Animation animation { get { return gameObject.animation; } }
		public ParticleEmitter particleEmitter { get { return gameObject.particleEmitter; } }
	}

	public partial class Behaviour : Component
	{
		public bool enabled = true;
	}

	public partial class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return StandIn.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return StandIn.StartCoroutine(this, (IEnumerator)StandIn.Call(this, methodName, value == null ? new object[0] : new[] { value }));
		}
		public void StopAllCoroutines() { StandIn.coroutines.RemoveAll(c => c.owner == this); }
		public void Invoke(string methodName, float time) { StandIn.invokes.Add(new StandIn.Invocation { owner = this, method = methodName, at = Time.time + time }); }
		public void CancelInvoke() { StandIn.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { StandIn.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float waitUntil;
		internal Coroutine waitFor;
		internal WWW waitWWW;
		internal bool done;
		internal int started;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	/// <summary>
	/// RequireComponent has no effect here; Unity adds the required component when the script is
	/// added.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string s) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
