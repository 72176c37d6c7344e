// Stand-in for the Unity engine (UnityEngine): touch, mouse, key, acceleration input fed by the host, and the on-screen keyboard.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	/// <summary>
	/// Only Escape is defined here, where Unity's KeyCode has a member for each key.
	/// </summary>
	public enum KeyCode { None = 0, Escape = 27 }
	public enum TouchScreenKeyboardType { Default }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public struct AccelerationEvent
	{
		internal Vector3 acc;
		internal float dt;
		public Vector3 acceleration => acc;
		public float deltaTime => dt;
	}

	public class Gyroscope
	{
		public bool enabled;
		/// <summary>
		/// Gravity is fixed straight down whether or not the gyro is enabled, unlike Unity, which
		/// reports the device's measured gravity.
		/// </summary>
		public Vector3 gravity => new Vector3(0f, -1f, 0f);
	}

	public static class Input
	{
		internal static Touch[] touchList = new Touch[0];
		internal static bool mouseDown, mouseUp;
		internal static Vector3 mousePos;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		internal static AccelerationEvent[] accelEvents = new AccelerationEvent[0];
		static readonly Gyroscope gyroscope = new Gyroscope();

		public static Touch[] touches => (Touch[])touchList.Clone();
		public static int touchCount => touchList.Length;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		public static AccelerationEvent[] accelerationEvents => (AccelerationEvent[])accelEvents.Clone();
		public static int accelerationEventCount => accelEvents.Length;
		public static Gyroscope gyro => gyroscope;
	}

	public class TouchScreenKeyboard
	{
		internal static readonly List<TouchScreenKeyboard> open = new List<TouchScreenKeyboard>();
		bool isActive;
		public string text;
		public static bool hideInput;
		public static bool visible => open.Count > 0;

		public TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			this.text = text;
			active = true;
		}
		public bool active
		{
			get => isActive;
			set
			{
				isActive = value;
				if (value) { if (!open.Contains(this)) open.Add(this); }
				else open.Remove(this);
			}
		}
	}
}
