// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUIContent): each call of a frame is
// recorded as a widget; a click the host asks for on widget N of the last frame takes effect on the next OnGUI pass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Widget
	{
		public int index;
		public string kind, text, style, tooltip;
		public Rect rect;
		public override string ToString()
		{
			return "[" + index + "] " + kind + " \"" + text.Replace("\n", " / ") + "\"" + (style == null ? "" : " (" + style + ")") + (string.IsNullOrEmpty(tooltip) ? "" : " tip: " + tooltip);
		}
	}

	public partial class GUISkin : Object { }
	public partial class GUIStyle
	{
		public string styleName;
		public GUIStyle() { }
		public GUIStyle(string name) { styleName = name; }
		/// <summary>
		/// Only keeps the name, unlike Unity, which looks the style up by that name in the current
		/// skin.
		/// </summary>
		public static implicit operator GUIStyle(string name) { return new GUIStyle(name); }
	}
	public partial class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
		public static implicit operator GUIContent(string text) { return new GUIContent(text); }
		public static implicit operator GUIContent(Texture image) { return new GUIContent(image); }
		internal string Shown { get { return image != null ? "<" + image.name + ">" : text; } }
	}
	public sealed class GUILayoutOption { }

	public static partial class GUI
	{
		public delegate void WindowFunction(int id);
		public static bool changed;
		public static int depth;
		public static string tooltip = "";
		public static GUISkin skin;
		static List<Widget> frame = new List<Widget>(), last = new List<Widget>();
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static int clickIndex = -1;
		static string clickText;

		internal static List<Widget> LastFrame { get { return last; } }
		/// <summary>The host's click on widget N of the last frame (with text for a TextField).</summary>
		internal static void Click(int index, string text) { clickIndex = index; clickText = text; }

		internal static void BeginFrame()
		{
			frame = new List<Widget>();
			groups.Clear();
			tooltip = "";
		}
		internal static void EndFrame()
		{
			last = frame;
			clickIndex = -1;
		}
		static Vector2 Offset { get { return groups.Count == 0 ? Vector2.zero : groups.Peek(); } }
		/// <summary>Records a widget; true when it is the one the host clicked.</summary>
		internal static bool Record(string kind, GUIContent content, GUIStyle style, Rect r)
		{
			Vector2 o = Offset;
			Widget w = new Widget { index = frame.Count, kind = kind, text = content == null ? "" : content.Shown ?? "", style = style == null ? null : style.styleName, tooltip = content == null ? "" : content.tooltip, rect = new Rect(r.x + o.x, r.y + o.y, r.width, r.height) };
			frame.Add(w);
			Vector3 m = Input.mousePosition;
			bool clicked = w.index == clickIndex;
			if (clicked || (w.rect.width > 0 && w.rect.Contains(new Vector2(m.x, Screen.height - m.y))))
				if (!string.IsNullOrEmpty(w.tooltip)) tooltip = w.tooltip;
			if (clicked) changed = true;
			return clicked;
		}
		internal static string TypedText(string current) { return clickText ?? current; }

		public static void Label(Rect r, GUIContent content) { Record("Label", content, null, r); }
		public static void Label(Rect r, GUIContent content, GUIStyle style) { Record("Label", content, style, r); }
		public static void Box(Rect r, GUIContent content) { Record("Box", content, null, r); }
		public static void Box(Rect r, GUIContent content, GUIStyle style) { Record("Box", content, style, r); }
		/// <summary>
		/// True only for the widget the host picked with Click, while the mouse only sets the
		/// tooltip, unlike Unity, where a mouse click inside the rect makes the button return true.
		/// </summary>
		public static bool Button(Rect r, GUIContent content) { return Record("Button", content, null, r); }
		public static bool Button(Rect r, GUIContent content, GUIStyle style) { return Record("Button", content, style, r); }
		public static void DrawTexture(Rect r, Texture image) { Record("Texture", new GUIContent(image), null, r); }
		public static string TextField(Rect r, string text) { return Record("TextField", text, null, r) ? TypedText(text) : text; }
		public static string TextArea(Rect r, string text) { return Record("TextArea", text, null, r) ? TypedText(text) : text; }
		public static int Toolbar(Rect r, int selected, Texture[] images) { return Toolbar(r, selected, images.Select(i => new GUIContent(i)).ToArray()); }
		public static int Toolbar(Rect r, int selected, string[] texts) { return Toolbar(r, selected, texts.Select(t => new GUIContent(t)).ToArray()); }
		/// <summary>
		/// Each segment is recorded with the whole rect r, unlike Unity, which divides the rect
		/// among the segments.
		/// </summary>
		public static int Toolbar(Rect r, int selected, GUIContent[] contents)
		{
			int result = selected;
			for (int i = 0; i < contents.Length; i++)
				if (Record(i == selected ? "Toolbar*" : "Toolbar", contents[i], null, r)) result = i;
			return result;
		}
		public static void BeginGroup(Rect r) { Vector2 o = Offset; groups.Push(new Vector2(o.x + r.x, o.y + r.y)); }
		public static void EndGroup() { if (groups.Count > 0) groups.Pop(); }
		public static Rect Window(int id, Rect r, WindowFunction func, GUIContent title) { return Window(id, r, func, title, null); }
		/// <summary>
		/// The rect comes back unchanged and the window cannot be dragged, where Unity may return a
		/// moved rect.
		/// </summary>
		public static Rect Window(int id, Rect r, WindowFunction func, GUIContent title, GUIStyle style)
		{
			Record("Window", title, style, r);
			BeginGroup(r);
			func(id);
			EndGroup();
			return r;
		}
	}

	public static partial class GUILayout
	{
		static readonly Rect none = new Rect(0, 0, 0, 0);
		/// <summary>
		/// The size is ignored, as are all options passed to the GUILayout calls here, while Unity
		/// applies them to the layout.
		/// </summary>
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.Record("Label", content, null, none); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("Label", content, style, none); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Record("Button", content, null, none); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Record("Button", content, style, none); }
		public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options)
		{
			return GUI.Record(value ? "Toggle[x]" : "Toggle[ ]", content, null, none) ? !value : value;
		}
		public static string TextField(string text, params GUILayoutOption[] options) { return TextField(text, int.MaxValue, options); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
		{
			if (!GUI.Record("TextField", text, null, none)) return text;
			string t = GUI.TypedText(text);
			return t.Length > maxLength ? t.Substring(0, maxLength) : t;
		}
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// The position comes back unchanged, unlike Unity, which returns it after the user
		/// scrolls.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static partial class StandIn
	{
		/// <summary>The widgets of the last frame, numbered.</summary>
		public static List<Widget> Widgets { get { return GUI.LastFrame; } }
		/// <summary>Clicks widget N of the last frame on the next OnGUI pass; text is what a TextField takes.</summary>
		public static void Click(int index, string text = null) { GUI.Click(index, text); }
		/// <summary>Clicks the first widget of the last frame whose text is this one; false when there is none.</summary>
		public static bool Click(string text)
		{
			Widget w = GUI.LastFrame.FirstOrDefault(x => x.text == text) ?? GUI.LastFrame.FirstOrDefault(x => x.text.Contains(text) && x.kind != "Label");
			if (w == null) return false;
			GUI.Click(w.index, null);
			return true;
		}
		static partial void GUIFrame(Action onGUI)
		{
			GUI.BeginFrame();
			onGUI();
			GUI.EndFrame();
		}
	}
}
