// Stand-in for the LeanTween library: LeanTween, LTDescr, LTRect, LeanTweenType; linear tweens advanced each frame by a hidden "~LeanTween" MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only a subset of LeanTween's ease names, and none of them has any effect in this stub.
/// </summary>
public enum LeanTweenType
{
	linear, easeOutQuad, easeInQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuint, easeOutQuint,
	easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc,
	easeOutBounce, easeInBack, easeOutBack
}

public class LTRect
{
	Rect _rect;
	bool colorTouched;
	public float alpha = 1f;
	public float rotation;
	public bool alphaEnabled, rotateEnabled, rotateFinished;

	public LTRect(Rect rect) { _rect = rect; }
	public LTRect(float x, float y, float width, float height) : this(new Rect(x, y, width, height)) { }
	public LTRect(float x, float y, float width, float height, float alpha) : this(x, y, width, height)
	{
		this.alpha = alpha;
		alphaEnabled = true;
	}

	public float x { get => _rect.x; set => _rect.x = value; }
	public float y { get => _rect.y; set => _rect.y = value; }
	public float width { get => _rect.width; set => _rect.width = value; }
	public float height { get => _rect.height; set => _rect.height = value; }

	public Rect rect
	{
		get
		{
			if (colorTouched)
			{
				colorTouched = false;
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
			}
			if (rotateEnabled)
			{
				if (rotateFinished)
				{
					rotateFinished = false;
					rotateEnabled = false;
				}
				else
					GUIUtility.RotateAroundPivot(rotation, _rect.center);
			}
			if (alphaEnabled)
			{
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
				colorTouched = true;
			}
			return _rect;
		}
		set { _rect = value; }
	}
}

public class LTDescr
{
	static int lastId;
	enum Loop { Once, Clamp, PingPong }

	public readonly int uniqueId = ++lastId;
	public int id => uniqueId;

	internal float time, delay, passed;
	internal bool started, done;
	internal Vector3 from, to;
	internal GameObject target;
	internal Action init;
	internal Action<Vector3> set;
	internal Action finished;
	Loop loop;
	int loopCount;
	Action onComplete;
	Action<object> onCompleteObject;
	object onCompleteParam;
	internal Action<float> onUpdate;

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	/// <summary>
	/// The ease type is ignored, so every tween moves linearly. Halfway through its time, a tween
	/// from 0 to 10 sits at 5, where LeanTween would apply the chosen curve.
	/// </summary>
	public LTDescr setEase(LeanTweenType easeType) => this;
	public LTDescr setLoopPingPong() => setLoopPingPong(-1);
	public LTDescr setLoopPingPong(int loops) { loop = Loop.PingPong; loopCount = loops == -1 ? -1 : loops * 2; return this; }
	public LTDescr setRepeat(int repeat)
	{
		loopCount = repeat;
		if (loop == Loop.Once && (repeat > 1 || repeat < 0)) loop = Loop.Clamp;
		return this;
	}
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setOnComplete(Action<object> onComplete) { onCompleteObject = onComplete; return this; }
	public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam) { onCompleteObject = onComplete; this.onCompleteParam = onCompleteParam; return this; }
	public LTDescr setOnCompleteParam(object onCompleteParam) { this.onCompleteParam = onCompleteParam; return this; }
	public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }

	internal void Advance(float dt)
	{
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return;
		}
		if (!started)
		{
			started = true;
			init?.Invoke();
		}
		passed += dt;
		float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
		set(from + (to - from) * ratio);
		if (ratio < 1f) return;
		if (loop == Loop.Once || loopCount == 1)
		{
			done = true;
			finished?.Invoke();
			if (onComplete != null) onComplete();
			else onCompleteObject?.Invoke(onCompleteParam);
			return;
		}
		if (loopCount >= 1) loopCount--;
		if (loop == Loop.PingPong) (from, to) = (to, from);
		passed = 0f;
	}
}

public class LeanTween : MonoBehaviour
{
	static GameObject tweenEmpty;
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	public void Update()
	{
		float dt = Time.deltaTime;
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.done) continue;
			if (d.target is not null && d.target == null) d.done = true;
			else d.Advance(dt);
		}
		tweens.RemoveAll(d => d.done);
	}

	static LTDescr Push(float time, Vector3 to, Action<LTDescr> init, Action<Vector3> set, GameObject target = null)
	{
		if (tweenEmpty == null)
		{
			tweenEmpty = new GameObject("~LeanTween");
			tweenEmpty.AddComponent<LeanTween>();
			DontDestroyOnLoad(tweenEmpty);
		}
		LTDescr d = new LTDescr { time = time, to = to, set = set, target = target };
		d.init = () => init(d);
		tweens.Add(d);
		return d;
	}

	public static LTDescr move(LTRect ltRect, Vector2 to, float time) =>
		Push(time, to, d => d.from = new Vector3(ltRect.x, ltRect.y), v => { ltRect.x = v.x; ltRect.y = v.y; });

	public static LTDescr scale(LTRect ltRect, Vector2 to, float time) =>
		Push(time, to, d => d.from = new Vector3(ltRect.width, ltRect.height), v => { ltRect.width = v.x; ltRect.height = v.y; });

	public static LTDescr alpha(LTRect ltRect, float to, float time)
	{
		ltRect.alphaEnabled = true;
		return Push(time, new Vector3(to, 0f), d => d.from = new Vector3(ltRect.alpha, 0f), v => ltRect.alpha = v.x);
	}

	public static LTDescr rotate(LTRect ltRect, float to, float time)
	{
		ltRect.rotateEnabled = true;
		LTDescr r = Push(time, new Vector3(to, 0f), d => d.from = new Vector3(ltRect.rotation, 0f), v => ltRect.rotation = v.x);
		r.finished = () => ltRect.rotateFinished = true;
		return r;
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time) =>
		Push(time, to, d => d.from = gameObject.transform.position, v => gameObject.transform.position = v, gameObject);

	public static LTDescr moveX(GameObject gameObject, float to, float time) => MoveAxis(gameObject, p => p.x, (p, v) => new Vector3(v, p.y, p.z), to, time);
	public static LTDescr moveY(GameObject gameObject, float to, float time) => MoveAxis(gameObject, p => p.y, (p, v) => new Vector3(p.x, v, p.z), to, time);
	public static LTDescr moveZ(GameObject gameObject, float to, float time) => MoveAxis(gameObject, p => p.z, (p, v) => new Vector3(p.x, p.y, v), to, time);

	static LTDescr MoveAxis(GameObject gameObject, Func<Vector3, float> get, Func<Vector3, float, Vector3> with, float to, float time) =>
		Push(time, new Vector3(to, 0f), d => d.from = new Vector3(get(gameObject.transform.position), 0f),
			v => gameObject.transform.position = with(gameObject.transform.position, v.x), gameObject);

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
		Push(time, to, d => d.from = gameObject.transform.localScale, v => gameObject.transform.localScale = v, gameObject);

	public static LTDescr rotateZ(GameObject gameObject, float to, float time) =>
		Push(time, new Vector3(to, 0f), d => d.from = new Vector3(gameObject.transform.eulerAngles.z, 0f), v =>
		{
			Vector3 e = gameObject.transform.eulerAngles;
			gameObject.transform.eulerAngles = new Vector3(e.x, e.y, v.x);
		}, gameObject);

	public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
	{
		Vector3 orig = Vector3.zero;
		return Push(time, new Vector3(add, 0f), d => orig = gameObject.transform.localEulerAngles,
			v => gameObject.transform.localEulerAngles = orig + axis.normalized * v.x, gameObject);
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		LTDescr r = null;
		r = Push(time, new Vector3(to, 0f), d => { }, v => r.onUpdate?.Invoke(v.x), gameObject);
		r.from = new Vector3(from, 0f);
		return r;
	}

	public static void cancel(int uniqueId)
	{
		foreach (LTDescr d in tweens)
			if (d.uniqueId == uniqueId) d.done = true;
	}

	public static void cancel(LTRect ltRect, int uniqueId) => cancel(uniqueId);
}
