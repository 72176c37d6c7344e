// Stand-in for the Unity engine (UnityEngine): the player loop and the driver the host and the tests call (frames, input, clock, drawn text).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public sealed class DrawnItem
		{
			public readonly string Kind, Text;
			public readonly Rect Rect;
			public DrawnItem(string kind, string text, Rect rect) { Kind = kind; Text = text; Rect = rect; }
			public override string ToString() =>
				$"{Kind} \"{Text.Replace("\n", "\\n")}\" ({Math.Round(Rect.x)},{Math.Round(Rect.y)} {Math.Round(Rect.width)}x{Math.Round(Rect.height)})";
		}

		public const float Step = 1f / 30f;
		static DateTime start = DateTime.UtcNow;
		static string clockFile;
		static double awaySeconds;
		static bool paused;
		internal static List<DrawnItem> drawn = new List<DrawnItem>();
		static List<DrawnItem> lastDrawn = new List<DrawnItem>();

		public static DateTime Now => start.AddSeconds(Time.unscaledClock + awaySeconds);
		public static bool Paused => paused;
		public static IReadOnlyList<DrawnItem> Drawn => lastDrawn;
		public static string ScreenText() => string.Join("\n", lastDrawn.Select(d => d.ToString()));

		public static void Configure(int width, int height, string dataPath)
		{
			Screen.w = width;
			Screen.h = height;
			if (dataPath != null)
			{
				Application.dataPath = System.IO.Path.GetFullPath(dataPath);
				System.IO.Directory.CreateDirectory(Application.dataPath);
				// the device's clock ran on while the game was closed: it is never behind where the last run in this folder left it
				clockFile = System.IO.Path.Combine(Application.dataPath, "device-clock");
				if (System.IO.File.Exists(clockFile) && long.TryParse(System.IO.File.ReadAllText(clockFile), out long ticks) && ticks > start.Ticks)
					start = new DateTime(ticks, DateTimeKind.Utc);
			}
		}

		public static void Frame() => Frame(null);

		static void Frame(Event guiEvent)
		{
			// Every frame advances the clocks by the fixed Step of 1/30 s, scaled by timeScale for
			// game time, however much real time passes. Unity instead measures each frame's real
			// duration.
			Time.dt = Step * Time.timeScale;
			Time.unscaledClock += (double)Step;
			Time.clock += (double)Step * Time.timeScale;
			Time.frames++;
			PlayerLoop.RunFrame(guiEvent);
			lastDrawn = drawn;
			drawn = new List<DrawnItem>();
			Input.mouseDown = Input.mouseUp = false;
			Input.keysDown.Clear();
			Input.keysUp.Clear();
			Input.accelEvents = new AccelerationEvent[0];
		}

		public static void Wait(float seconds)
		{
			if (paused) { awaySeconds += seconds; return; }
			int n = (int)Math.Round(seconds / Step);
			for (int i = 0; i < n; i++) Frame();
		}

		static Touch[] Fingers(Vector2 p, TouchPhase phase, Vector2 delta, int fingers) =>
			Enumerable.Range(0, fingers).Select(i => new Touch { position = new Vector2(p.x + 40f * i, p.y), deltaPosition = delta, deltaTime = Step, phase = phase }).ToArray();
		static Vector2 Unity(float x, float y) => new Vector2(x, Screen.h - y);
		static Event Mouse(EventType type, float x, float y) => new Event { type = type, screenPosition = new Vector2(x, y) };

		public static void Tap(float x, float y, int fingers = 1)
		{
			Vector2 p = Unity(x, y);
			Press(p, fingers);
			Frame(Mouse(EventType.MouseDown, x, y));
			Release(p, fingers);
			Frame(Mouse(EventType.MouseUp, x, y));
			Input.touchList = new Touch[0];
		}

		public static void Drag(float x1, float y1, float x2, float y2)
		{
			const int moves = 10;
			Vector2 p = Unity(x1, y1);
			Press(p, 1);
			Frame(Mouse(EventType.MouseDown, x1, y1));
			for (int i = 1; i <= moves; i++)
			{
				float gx = x1 + (x2 - x1) * i / moves, gy = y1 + (y2 - y1) * i / moves;
				Vector2 q = Unity(gx, gy);
				Input.touchList = Fingers(q, TouchPhase.Moved, q - p, 1);
				Input.mousePos = q;
				p = q;
				Frame(Mouse(EventType.MouseDrag, gx, gy));
			}
			Release(p, 1);
			Frame(Mouse(EventType.MouseUp, x2, y2));
			Input.touchList = new Touch[0];
		}

		static void Press(Vector2 p, int fingers)
		{
			Input.touchList = Fingers(p, TouchPhase.Began, Vector2.zero, fingers);
			Input.mousePos = p;
			Input.mouseDown = true;
		}

		static void Release(Vector2 p, int fingers)
		{
			Input.touchList = Fingers(p, TouchPhase.Ended, Vector2.zero, fingers);
			Input.mouseUp = true;
		}

		public static void Type(string text)
		{
			foreach (TouchScreenKeyboard k in TouchScreenKeyboard.open.ToArray()) k.text = (k.text ?? "") + text;
			GUI.typed = text;
			Frame();
			GUI.typed = null;
		}

		public static void Accel(float x, float y, float z)
		{
			Input.accelEvents = new[] { new AccelerationEvent { acc = new Vector3(x, y, z), dt = Step } };
			Frame();
		}

		public static void Key(string name)
		{
			KeyCode key = name.Trim().ToLowerInvariant() switch { "escape" or "back" => KeyCode.Escape, _ => throw new ArgumentException("unknown key: " + name) };
			Input.keysDown.Add(key);
			Frame();
			Input.keysUp.Add(key);
			Frame();
		}

		public static void Pause(bool pause)
		{
			if (pause == paused) return;
			paused = pause;
			PlayerLoop.Broadcast("OnApplicationPause", pause);
		}

		public static void Quit()
		{
			// Android sends no quit to an app in the background: the pause save stands
			if (!paused) PlayerLoop.Broadcast("OnApplicationQuit", null);
			if (clockFile != null) System.IO.File.WriteAllText(clockFile, Now.Ticks.ToString());
		}
	}

	internal static class PlayerLoop
	{
		internal sealed class Invocation { public string method; public float due, repeat; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int phase;

		static MethodInfo Find(Type type, string name, int argc = 0)
		{
			if (methods.TryGetValue((type, name + "/" + argc), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name).ToList();
				m = found.FirstOrDefault(x => x.GetParameters().Length == argc) ?? found.FirstOrDefault();
			}
			return methods[(type, name + "/" + argc)] = m;
		}

		internal static object Message(MonoBehaviour mb, string name, object[] args)
		{
			MethodInfo m = Find(mb.GetType(), name, args?.Length ?? 0);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] call = ps.Length == 0 ? null : ps.Select((p, i) => args != null && i < args.Length ? args[i] : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
			try { return m.Invoke(mb, call); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		static void Send(MonoBehaviour mb, string name)
		{
			object r = Message(mb, name, null);
			if (r is IEnumerator e && mb.owner != null && !mb.destroyed) StartCoroutine(mb, e);
		}

		internal static void Broadcast(string name, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken && mb.owner.activeInHierarchy) Message(mb, name, arg == null ? null : new[] { arg });
		}

		internal static void ComponentAdded(Component c)
		{
			foreach (RequireComponent req in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
				if (c.owner.GetComponent(req.m_Type0) == null) c.owner.AddComponent(req.m_Type0);
			if (c is not MonoBehaviour mb) return;
			behaviours.Add(mb);
			if (mb.owner.activeInHierarchy) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && !mb.onEnableSent && !mb.destroyed && mb.owner.activeInHierarchy)
			{
				mb.onEnableSent = true;
				Send(mb, "OnEnable");
			}
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			var all = go.GetComponentsInChildren<MonoBehaviour>(true);
			foreach (MonoBehaviour mb in all)
			{
				if (mb.destroyed || mb.owner.activeInHierarchy != nowActive) continue;
				if (nowActive) Wake(mb);
				else
				{
					foreach (Coroutine c in mb.coroutines.ToArray()) Stop(c);
					if (mb.onEnableSent) { mb.onEnableSent = false; Send(mb, "OnDisable"); }
				}
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.owner == null || !mb.owner.activeInHierarchy) return;
			if (mb.enabled) Wake(mb);
			else if (mb.onEnableSent) { mb.onEnableSent = false; Send(mb, "OnDisable"); }
		}

		internal static void ScheduleDestroy(Object obj, float at) => toDestroy.Add((obj, at));

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				go.transform.SetParentRaw(null);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is MonoBehaviour mb)
			{
				foreach (Coroutine c in mb.coroutines.ToArray()) Stop(c);
				mb.invokes.Clear();
				if (mb.onEnableSent) { mb.onEnableSent = false; Send(mb, "OnDisable"); }
				if (mb.awoken) Send(mb, "OnDestroy");
				mb.destroyed = true;
				behaviours.Remove(mb);
			}
			else obj.destroyed = true;
		}

		static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.owner != null && mb.owner.activeInHierarchy;

		/// <summary>
		/// The loop sends Start, Update and LateUpdate but never FixedUpdate, unlike Unity, which
		/// also runs a fixed-rate step between frames.
		/// </summary>
		internal static void RunFrame(Event guiEvent)
		{
			MonoBehaviour[] all = behaviours.ToArray();
			phase = 0;
			foreach (MonoBehaviour mb in all)
				if (Live(mb) && !mb.started) { mb.started = true; Send(mb, "Start"); }
			foreach (MonoBehaviour mb in all)
				if (Live(mb) && mb.started) Send(mb, "Update");
			RunInvokes();
			global::Timer.Tick();
			phase = 1;
			RunCoroutines(false);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Live(mb) && mb.started) Send(mb, "LateUpdate");
			DestroyDue();
			phase = 2;
			RunGUI(guiEvent);
			phase = 3;
			RunCoroutines(true);
			phase = 4;
			DestroyDue();
		}

		static void DestroyDue()
		{
			foreach (var d in toDestroy.Where(d => d.at <= Time.now).ToArray())
			{
				toDestroy.Remove(d);
				DestroyNow(d.obj);
			}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed) continue;
				foreach (Invocation inv in mb.invokes.ToArray())
				{
					if (inv.due > Time.now || !mb.invokes.Contains(inv)) continue;
					if (inv.repeat > 0) inv.due += inv.repeat;
					else mb.invokes.Remove(inv);
					Message(mb, inv.method, null);
					if (mb.destroyed) break;
				}
			}
		}

		static void RunGUI(Event guiEvent)
		{
			var gui = behaviours.Where(mb => Live(mb) && mb.started && Find(mb.GetType(), "OnGUI") != null).ToList();
			// OnGUI gets no Layout event here, unlike Unity, which sends Layout before each other
			// event. A frame passes only the input event, if there is one, to scripts in ascending
			// guiDepth, then one Repaint pass in descending guiDepth. Scripts that rely on a
			// Layout pass therefore never see one.
			if (guiEvent != null)
			{
				Event.current = guiEvent;
				if (guiEvent.type == EventType.MouseDown) GUI.ClearFocus();
				foreach (MonoBehaviour mb in gui.OrderBy(mb => mb.guiDepth).ToList()) CallOnGUI(mb);
				if (Input.mouseUp) GUI.EndMouseUp();
			}
			var repaint = new Event { type = EventType.Repaint, screenPosition = new Vector2(Input.mousePos.x, Screen.h - Input.mousePos.y) };
			foreach (MonoBehaviour mb in gui.OrderByDescending(mb => mb.guiDepth).ToList())
			{
				repaint.type = EventType.Repaint;
				Event.current = repaint;
				CallOnGUI(mb);
			}
			Event.current = null;
		}

		static void CallOnGUI(MonoBehaviour mb)
		{
			if (!Live(mb)) return;
			GUI.BeginOnGUI(mb);
			try
			{
				List<GUI.WindowCall> previous = mb.windows;
				mb.windows = new List<GUI.WindowCall>();
				bool repaint = Event.current.type == EventType.Repaint;
				if (!repaint) GUI.RunWindows(previous, true);
				Message(mb, "OnGUI", null);
				if (repaint) GUI.RunWindows(mb.windows, false);
			}
			catch (Exception e) { Debug.LogException(e); }
			finally { GUI.EndOnGUI(mb); }
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (mb.owner == null || !mb.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, routine = routine };
			c.stack.Push(routine);
			mb.coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(Coroutine c)
		{
			c.done = true;
			c.owner.coroutines.Remove(c);
		}

		static void Step(Coroutine c)
		{
			c.waitFor = null;
			c.endOfFrame = false;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(c); return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Stop(c); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (y is Coroutine other) { if (other.done) continue; c.waitFor = other; return; }
				if (y is WaitForSeconds w) { c.waitUntil = Time.now + w.seconds; c.waitFor = w; return; }
				if (y is WaitForEndOfFrame) { c.endOfFrame = true; c.resumeFrame = phase < 3 ? Time.frames : Time.frames + 1; return; }
				c.resumeFrame = Time.frames + 1;
				return;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				foreach (Coroutine c in mb.coroutines.ToArray())
				{
					if (c.done || mb.destroyed) continue;
					bool due = c.waitFor switch
					{
						Coroutine other => !endOfFrame && other.done,
						WaitForSeconds => !endOfFrame && Time.now >= c.waitUntil,
						_ => c.endOfFrame == endOfFrame && Time.frames >= c.resumeFrame,
					};
					if (due) Step(c);
				}
		}
	}
}
