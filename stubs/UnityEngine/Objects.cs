// Stand-in for the Unity engine (UnityEngine): objects, GameObjects, components, transforms, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string objName;
		public virtual string name { get => objName; set => objName = value; }
		public int GetInstanceID() => id;

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object other ? this == other : false;
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return go.Clone();
			if (original is Component c) return c.gameObject.Clone().GetComponent(c.GetType());
			return (Object)original.MemberwiseClone();
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		/// <summary>
		/// Does nothing in this stub; Unity keeps the target alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			PlayerLoop.ScheduleDestroy(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (obj == null) return;
			PlayerLoop.DestroyNow(obj);
		}
	}

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;
		bool selfActive = true;
		/// <summary>
		/// Any string is accepted here, unlike Unity, which throws when a tag that is not defined
		/// is set.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			isPrefab = prefab;
			AttachComponent(new Transform());
			if (!prefab) PlayerLoop.objects.Add(this);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => selfActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }

		public void SetActive(bool value)
		{
			if (value == selfActive) return;
			bool before = activeInHierarchy;
			selfActive = value;
			if (before != activeInHierarchy) PlayerLoop.ActivationChanged(this, !before);
		}

		/// <summary>
		/// Matches only the whole name in this stub, while Unity also reads a name with slashes as
		/// a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in PlayerLoop.objects)
				if (!go.destroyed && go.activeInHierarchy && go.name == name) return go;
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			return go;
		}

		internal Component AttachComponent(Component c)
		{
			c.owner = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			// This stub never reads RequireComponent, so no required component is added alongside,
			// as Unity would add it.
			Component c = (Component)Activator.CreateInstance(type, true);
			AttachComponent(c);
			if (!isPrefab) PlayerLoop.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.isPrefab) return;
			list.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
			foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, list);
		}

		internal GameObject Clone()
		{
			var fresh = new List<Component>();
			var made = new List<GameObject>();
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(name + "(Clone)", fresh, made, map);
			// as in Unity, references into the cloned hierarchy point at the clone's own parts
			foreach (Component n in fresh)
				foreach (FieldInfo f in SerializedFields(n.GetType()))
					if (f.GetValue(n) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(n, mapped);
			PlayerLoop.objects.AddRange(made);
			foreach (Component n in fresh) PlayerLoop.ComponentAdded(n);
			return copy;
		}

		GameObject CloneTree(string newName, List<Component> fresh, List<GameObject> made, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(newName, true) { isPrefab = false, tag = tag, selfActive = selfActive };
			made.Add(copy);
			map[this] = copy;
			map[transform] = copy.transform;
			Transform t = transform, ct = copy.transform;
			ct.localPosition = t.localPosition; ct.localEulerAngles = t.localEulerAngles; ct.localScale = t.localScale;
			foreach (Component c in components.Skip(1))
			{
				if (c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				CopyFields(c, n);
				if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
				copy.AttachComponent(n);
				fresh.Add(n);
				map[c] = n;
			}
			foreach (Transform child in t.children.ToArray())
				child.gameObject.CloneTree(child.name, fresh, made, map).transform.SetParentRaw(ct);
			return copy;
		}

		// Unity copies the serialized state: public fields and [SerializeField] ones.
		static void CopyFields(Component from, Component to)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, f.GetValue(from));
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject => owner;
		public Transform transform => owner?.transform;
		public override string name { get => owner?.name; set { if (owner != null) owner.name = value; } }
		public string tag { get => owner.tag; set => owner.tag = value; }
		public T GetComponent<T>() => owner.GetComponent<T>();
		public Component GetComponent(Type type) => owner.GetComponent(type);
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		Vector3 euler;

		public Transform parent
		{
			get => parentT;
			set
			{
				Vector3 world = position;
				bool before = gameObject.activeInHierarchy;
				SetParentRaw(value);
				position = world;
				if (before != gameObject.activeInHierarchy) PlayerLoop.ActivationChanged(gameObject, !before);
			}
		}
		internal void SetParentRaw(Transform p)
		{
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public Vector3 position
		{
			// Only adds the parent's position, ignoring its rotation and scale, which Unity
			// applies to the local position.
			get => parentT == null ? localPosition : parentT.position + localPosition;
			set => localPosition = parentT == null ? value : value - parentT.position;
		}
		public Vector3 localEulerAngles { get => euler; set => euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
		public Vector3 eulerAngles
		{
			// Sums Euler angles, while Unity composes parent and local rotations as quaternions;
			// the two agree only in simple cases, such as rotation about one axis.
			get => parentT == null ? euler : parentT.eulerAngles + euler;
			set => localEulerAngles = parentT == null ? value : value - parentT.eulerAngles;
		}
		public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }
		/// <summary>
		/// Adds the angles directly, while Unity's Rotate turns about the object's own axes by
		/// default.
		/// </summary>
		public void Rotate(Vector3 eulers) => localEulerAngles = euler + eulers;
		static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (this is MonoBehaviour mb) PlayerLoop.EnabledChanged(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableSent;
		internal float guiDepth;
		internal List<GUI.WindowCall> windows = new List<GUI.WindowCall>();
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<PlayerLoop.Invocation> invokes = new List<PlayerLoop.Invocation>();


		public void Invoke(string methodName, float time) => invokes.Add(new PlayerLoop.Invocation { method = methodName, due = Time.time + time, repeat = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add(new PlayerLoop.Invocation { method = methodName, due = Time.time + time, repeat = repeatRate });

		public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName)
		{
			Coroutine c = PlayerLoop.Message(this, methodName, null) is IEnumerator e ? PlayerLoop.StartCoroutine(this, e) : null;
			if (c != null) c.methodName = methodName;
			return c;
		}
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.routine == routine) PlayerLoop.Stop(c); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) PlayerLoop.Stop(c); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) PlayerLoop.Stop(c); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object waitFor;
		internal float waitUntil;
		internal int resumeFrame;
		internal bool endOfFrame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
