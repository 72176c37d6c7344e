// Stand-in for the AniMate library (Ani.Mate): By animates the named fields/properties of an object by the given amounts over the given time (linear), on a hidden "~AniMate" MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Ani
{
	public enum AnimationEasingType { Linear, Quint }
	public enum EasingType { In, Out, InOut }

	public class Mate : MonoBehaviour
	{
		class Anim
		{
			public object target;
			public float duration, passed;
			public List<(string name, object start, object delta)> members = new List<(string, object, object)>();
		}

		static GameObject runner;
		static readonly List<Anim> animations = new List<Anim>();

		public void Update()
		{
			foreach (Anim a in animations.ToArray())
			{
				a.passed += Time.deltaTime;
				Apply(a, a.duration > 0f ? Mathf.Clamp01(a.passed / a.duration) : 1f);
				if (a.passed >= a.duration) animations.Remove(a);
			}
		}

		public static YieldInstruction By(object obj, float duration, Hashtable properties)
		{
			if (runner == null)
			{
				runner = new GameObject("~AniMate");
				runner.AddComponent<Mate>();
				DontDestroyOnLoad(runner);
			}
			Anim a = new Anim { target = obj, duration = duration };
			foreach (DictionaryEntry e in properties)
			{
				string name = (string)e.Key;
				// Easing, direction and delay are skipped, so in this stub every animation runs
				// linearly and starts at once. AniMate itself applies the requested easing and
				// waits out a delay.
				if (name == "easing" || name == "direction" || name == "delay") continue;
				a.members.Add((name, Get(obj, name), e.Value));
			}
			animations.Add(a);
			return new WaitForSeconds(duration);
		}

		public static void Finish(object obj)
		{
			foreach (Anim a in animations.ToArray())
			{
				if (a.target != obj) continue;
				Apply(a, 1f);
				animations.Remove(a);
			}
		}

		static void Apply(Anim a, float ratio)
		{
			foreach (var (name, start, delta) in a.members)
				Set(a.target, name, start switch
				{
					Vector3 s => s + (Vector3)delta * ratio,
					float s => s + Convert.ToSingle(delta) * ratio,
					_ => throw new NotSupportedException("AniMate stand-in: cannot animate " + start.GetType())
				});
		}

		static object Get(object obj, string name)
		{
			Type t = obj.GetType();
			PropertyInfo p = t.GetProperty(name);
			return p != null ? p.GetValue(obj) : t.GetField(name).GetValue(obj);
		}

		static void Set(object obj, string name, object value)
		{
			Type t = obj.GetType();
			PropertyInfo p = t.GetProperty(name);
			if (p != null) p.SetValue(obj, value);
			else t.GetField(name).SetValue(obj, value);
		}
	}
}
