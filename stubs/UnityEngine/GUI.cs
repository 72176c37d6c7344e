// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI (GUI, GUIStyle, GUIContent, Event) with click passes and a record of drawn text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextClipping { Overflow, Clip }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public TextClipping clipping;
		public bool richText = true;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset border = new RectOffset();
		public string name = "";

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			font = other.font; fontSize = other.fontSize; alignment = other.alignment;
			clipping = other.clipping; richText = other.richText; name = other.name;
			normal = Copy(other.normal);
			border = Copy(other.border);
		}
		static GUIStyleState Copy(GUIStyleState s) => new GUIStyleState { background = s.background, textColor = s.textColor };
		static RectOffset Copy(RectOffset o) => new RectOffset(o.left, o.right, o.top, o.bottom);

		static readonly GUIStyle noneStyle = new GUIStyle { name = "none" };
		public static GUIStyle none => noneStyle;

		// Approximate text metrics: glyphs ~0.6 of the font size wide, lines 1.2 of it high.
		int Size => fontSize > 0 ? fontSize : 14;
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content?.text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(longest * Size * 0.6f, lines.Length * Size * 1.2f);
		}
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public static readonly GUIContent none = new GUIContent("");
	}

	public class Event
	{
		public EventType type;
		internal Vector2 screenPosition;
		public static Event current { get; internal set; }
		public Vector2 mousePosition { get => screenPosition - GUI.Offset; set => screenPosition = value + GUI.Offset; }
		public void Use() { type = EventType.Used; }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = new Vector3(pivotPoint.x + GUI.Offset.x, pivotPoint.y + GUI.Offset.y, 0);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static int depth;
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		struct Clip { public Vector2 offset; public Rect rect; }
		static readonly Stack<Clip> clips = new Stack<Clip>();
		static Clip top;
		internal static Vector2 Offset => top.offset;
		internal static MonoBehaviour owner;
		internal static int controlCounter;
		static MonoBehaviour hotOwner, focusOwner;
		static int hotId, focusId;
		internal static string typed;

		internal static void BeginOnGUI(MonoBehaviour mb)
		{
			owner = mb;
			controlCounter = 0;
			depth = (int)mb.guiDepth;
			color = Color.white;
			matrix = Matrix4x4.identity;
			clips.Clear();
			top = new Clip { offset = Vector2.zero, rect = new Rect(-1e6f, -1e6f, 2e6f, 2e6f) };
		}
		internal static void EndOnGUI(MonoBehaviour mb) { mb.guiDepth = depth; owner = null; }
		internal static void EndMouseUp() { hotOwner = null; hotId = 0; }
		internal static void ClearFocus() { focusOwner = null; focusId = 0; }

		static Rect ToScreen(Rect r)
		{
			r.x += top.offset.x; r.y += top.offset.y;
			if (matrix.isIdentity) return r;
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin)), b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMin));
			Vector3 c = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMax)), d = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax));
			return Rect.MinMaxRect(Math.Min(Math.Min(a.x, b.x), Math.Min(c.x, d.x)), Math.Min(Math.Min(a.y, b.y), Math.Min(c.y, d.y)),
				Math.Max(Math.Max(a.x, b.x), Math.Max(c.x, d.x)), Math.Max(Math.Max(a.y, b.y), Math.Max(c.y, d.y)));
		}
		static bool Hit(Rect screen, Event e) => screen.Contains(e.screenPosition) && top.rect.Contains(e.screenPosition);

		static void Record(string kind, string text, Rect screen, bool always)
		{
			if (Event.current == null || Event.current.type != EventType.Repaint) return;
			if (!always && (string.IsNullOrEmpty(text) || color.a <= 0f)) return;
			if (!screen.Overlaps(top.rect)) return;
			EngineHost.drawn.Add(new EngineHost.DrawnItem(kind, text ?? "", screen));
		}
		static string TextOf(GUIContent c) => c == null ? "" : !string.IsNullOrEmpty(c.text) ? c.text : c.image != null ? "[" + c.image.name + "]" : "";

		public static void Label(Rect position, string text) => Label(position, new GUIContent(text), GUIStyle.none);
		public static void Label(Rect position, string text, GUIStyle style) => Label(position, new GUIContent(text), style);
		public static void Label(Rect position, Texture image) => Label(position, new GUIContent(image), GUIStyle.none);
		public static void Label(Rect position, Texture image, GUIStyle style) => Label(position, new GUIContent(image), style);
		public static void Label(Rect position, GUIContent content) => Label(position, content, GUIStyle.none);
		/// <summary>
		/// Labels and boxes draw nothing and ignore the style, unlike Unity. On a Repaint pass they
		/// only add their text and screen rect to the drawn record, and only when the text is
		/// non-empty, the colour is visible and the rect overlaps the clip.
		/// </summary>
		public static void Label(Rect position, GUIContent content, GUIStyle style) => Record("label", content?.text, ToScreen(position), false);

		public static void Box(Rect position, string text) => Box(position, new GUIContent(text), GUIStyle.none);
		public static void Box(Rect position, string text, GUIStyle style) => Box(position, new GUIContent(text), style);
		public static void Box(Rect position, GUIContent content) => Box(position, content, GUIStyle.none);
		public static void Box(Rect position, GUIContent content, GUIStyle style) => Record("box", content?.text, ToScreen(position), false);

		/// <summary>
		/// These draw nothing and record nothing, unlike Unity, which draws the texture.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }

		public static bool Button(Rect position, string text) => Button(position, new GUIContent(text), GUIStyle.none);
		public static bool Button(Rect position, string text, GUIStyle style) => Button(position, new GUIContent(text), style);
		public static bool Button(Rect position, Texture image) => Button(position, new GUIContent(image), GUIStyle.none);
		public static bool Button(Rect position, Texture image, GUIStyle style) => Button(position, new GUIContent(image), style);
		public static bool Button(Rect position, GUIContent content) => Button(position, content, GUIStyle.none);
		/// <summary>
		/// The style is ignored and nothing is drawn; the button is only recorded on Repaint. It
		/// returns true only on a mouse up over the control the press began on.
		/// </summary>
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			int id = ++controlCounter;
			Rect screen = ToScreen(position);
			Event e = Event.current;
			if (e == null) return false;
			bool hot = hotOwner == owner && hotId == id && owner != null;
			switch (e.type)
			{
				case EventType.MouseDown:
					if (Hit(screen, e)) { hotOwner = owner; hotId = id; e.Use(); }
					break;
				case EventType.MouseDrag:
					if (hot) e.Use();
					break;
				case EventType.MouseUp:
					if (hot)
					{
						EndMouseUp();
						e.Use();
						return Hit(screen, e);
					}
					break;
				case EventType.Repaint:
					Record("button", TextOf(content), screen, true);
					break;
			}
			return false;
		}

		public static string TextField(Rect position, string text) => TextField(position, text, -1, GUIStyle.none);
		public static string TextField(Rect position, string text, int maxLength) => TextField(position, text, maxLength, GUIStyle.none);
		public static string TextField(Rect position, string text, GUIStyle style) => TextField(position, text, -1, style);
		/// <summary>
		/// Typed text is only appended at the end and then cut to maxLength, with no caret,
		/// deletion or key events. It goes to the field clicked last or, when no field has focus,
		/// to the first field drawn. In Unity, only a field with keyboard focus takes typed input.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			int id = ++controlCounter;
			Rect screen = ToScreen(position);
			Event e = Event.current;
			text ??= "";
			if (e != null && e.type == EventType.MouseDown && Hit(screen, e))
			{
				focusOwner = owner; focusId = id; e.Use();
			}
			if (typed != null && (focusOwner == null || (focusOwner == owner && focusId == id)))
			{
				focusOwner = owner; focusId = id;
				text += typed;
				typed = null;
				if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			}
			Record("field", text, screen, true);
			return text;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => BeginScrollView(position, scrollPosition, viewRect, GUIStyle.none, GUIStyle.none);
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Math.Max(0f, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Math.Max(0f, viewRect.height - position.height));
			Rect screen = ToScreen(position);
			clips.Push(top);
			Rect clip = Rect.MinMaxRect(Math.Max(screen.xMin, top.rect.xMin), Math.Max(screen.yMin, top.rect.yMin), Math.Min(screen.xMax, top.rect.xMax), Math.Min(screen.yMax, top.rect.yMax));
			if (clip.width < 0) clip.width = 0;
			if (clip.height < 0) clip.height = 0;
			top = new Clip { offset = new Vector2(screen.x - scrollPosition.x - viewRect.x, screen.y - scrollPosition.y - viewRect.y), rect = clip };
			return scrollPosition;
		}
		public static void EndScrollView() => EndScrollView(true);
		/// <summary>
		/// handleScrollWheel is ignored and no scrollbars are drawn, so the view moves only when
		/// the script changes scrollPosition, unlike Unity.
		/// </summary>
		public static void EndScrollView(bool handleScrollWheel) { if (clips.Count > 0) top = clips.Pop(); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => Window(id, clientRect, func, new GUIContent(text), GUIStyle.none);
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content) => Window(id, clientRect, func, content, GUIStyle.none);
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) => Window(id, clientRect, func, new GUIContent(text), style);
		// As in Unity, a window is drawn after its script's other controls and takes input before them (registered on the previous pass).
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style)
		{
			// The style is ignored and no frame is drawn; only the title is recorded.
			owner?.windows.Add(new WindowCall { id = id, rect = ToScreen(clientRect), func = func, title = content?.text });
			return clientRect;
		}

		internal sealed class WindowCall { public int id; public Rect rect; public WindowFunction func; public string title; }

		internal static void RunWindows(List<WindowCall> windows, bool frontFirst)
		{
			var list = new List<WindowCall>(windows);
			if (frontFirst) list.Reverse();
			foreach (WindowCall w in list)
			{
				Record("window", w.title, w.rect, false);
				Clip saved = top;
				int counter = controlCounter;
				Color c = color;
				Matrix4x4 m = matrix;
				matrix = Matrix4x4.identity;
				top = new Clip { offset = new Vector2(w.rect.x, w.rect.y), rect = w.rect };
				controlCounter = 1000000 * (w.id + 1);
				try { w.func(w.id); }
				finally { top = saved; controlCounter = counter; color = c; matrix = m; }
			}
		}
	}
}
