// Stand-in for the iTween tweening plug-in and its iTweenPath component, written for this port: it is
// NOT the plug-in's code. iTween.MoveTo adds an iTween component that, after `delay`, moves the
// transform (local with `islocal`) to `position`, or along `path` (from the current position first
// unless `movetopath` is false), over `time` seconds or at `speed` units a second (default 1 s), eased
// by `easetype` (linear or easeInOutQuad, the two the game uses). It ends exactly at
// the target, removes itself and sends `oncomplete` (with `oncompleteparams`) by name to
// `oncompletetarget`, or to the moved object. `looptype` loop/pingPong repeats forever. As in iTween, a
// move starting on an object stops one still running there, which then sends nothing (of two with the
// same arguments the new one is dropped instead). A tween is IBusy while it moves, except a looping one
// and one started by the oncomplete of a tween on the same object (a self-renewing ambient move such as
// the sea waves), so that waiting for the game to settle ends.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour, StandIn.IBusy
{
	public enum EaseType
	{
		linear, easeInOutQuad
	}

	public enum LoopType { none, loop, pingPong }

	static GameObject completing;

	Hashtable args;
	bool local, ambient, done;
	float delay, elapsed, duration;
	EaseType ease = EaseType.linear;
	LoopType loop;
	Vector3[] pts;
	float[] lens;

	bool StandIn.IBusy.Busy { get { return !done && !ambient; } }

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		iTween tw = target.AddComponent<iTween>();
		tw.args = a;
		tw.local = a["islocal"] is bool && (bool)a["islocal"];
		tw.delay = a.ContainsKey("delay") ? Convert.ToSingle(a["delay"]) : 0f;
		if (a["easetype"] != null) tw.ease = (EaseType)Enum.Parse(typeof(EaseType), a["easetype"].ToString());
		if (a["looptype"] != null) tw.loop = (LoopType)Enum.Parse(typeof(LoopType), a["looptype"].ToString());
		tw.ambient = tw.loop != LoopType.none || completing == target;
	}

	Vector3 Pos
	{
		get { return local ? transform.localPosition : transform.position; }
		set { if (local) transform.localPosition = value; else transform.position = value; }
	}

	void Begin()
	{
		List<Vector3> p = new List<Vector3>();
		Vector3[] path = args["path"] as Vector3[];
		if (path == null || !(args["movetopath"] is bool) || (bool)args["movetopath"]) p.Add(Pos);
		if (path != null) p.AddRange(path);
		else if (args["position"] is Vector3) p.Add((Vector3)args["position"]);
		if (p.Count == 1) p.Add(p[0]);
		pts = p.ToArray();
		Measure();
		float total = lens[lens.Length - 1];
		float speed = args.ContainsKey("speed") ? Convert.ToSingle(args["speed"]) : 0f;
		duration = speed > 0f ? total / speed : args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
	}

	// The point at fraction f of the way along the polyline; f = 1 gives the last point exactly.
	Vector3 At(float f)
	{
		int n = pts.Length - 1;
		float d = f * lens[n];
		if (f >= 1f || lens[n] <= 0f) return f >= 1f ? pts[n] : pts[0];
		int i = 1;
		while (i < n && lens[i] < d) i++;
		float seg = lens[i] - lens[i - 1], k = seg > 0 ? (d - lens[i - 1]) / seg : 1f;
		Vector3 a = pts[i - 1], b = pts[i];
		return new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k);
	}

	static float Ease(EaseType e, float t)
	{
		if (e == EaseType.linear) return t;
		return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
	}

	void Update()
	{
		if (done) return;
		if (args == null) { done = true; Destroy(this); return; } // a copy made by Instantiate
		if (delay > 0f) { delay -= Time.deltaTime; return; }
		if (pts == null && Conflict()) return;
		if (pts == null) Begin();
		elapsed += Time.deltaTime;
		float t = elapsed >= duration - 1e-4f ? 1f : elapsed / duration; // margin: float sum of frame steps
		Pos = At(t >= 1f ? 1f : Ease(ease, t));
		if (t < 1f) return;
		if (loop != LoopType.none)
		{
			elapsed = 0f;
			if (loop == LoopType.loop) Pos = pts[0];
			else { Array.Reverse(pts); Measure(); }
			return;
		}
		done = true;
		Destroy(this);
		string msg = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(msg)) return;
		GameObject to = args["oncompletetarget"] as GameObject;
		if (to == null) to = gameObject;
		GameObject prev = completing;
		completing = gameObject;
		try
		{
			if (args["oncompleteparams"] != null) to.SendMessage(msg, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
			else to.transform.SendMessage(msg, SendMessageOptions.DontRequireReceiver);
		}
		finally { completing = prev; }
	}

	// iTween's check as a move starts: true when a running move has the same arguments (this one is dropped),
	// else a running move with other arguments is stopped.
	bool Conflict()
	{
		foreach (iTween tw in GetComponents<iTween>())
		{
			if (tw == this || tw.done || tw.pts == null) continue;
			iTween drop = tw.args.Count == args.Count ? this : tw;
			foreach (DictionaryEntry e in args) if (!tw.args.ContainsKey(e.Key) || !Equals(tw.args[e.Key], e.Value)) drop = tw;
			drop.done = true;
			Destroy(drop);
			return drop == this;
		}
		return false;
	}

	// Running lengths along the points (after a pingPong turn they run backwards).
	void Measure()
	{
		lens = new float[pts.Length];
		for (int i = 1; i < pts.Length; i++)
		{
			float dx = pts[i].x - pts[i - 1].x, dy = pts[i].y - pts[i - 1].y, dz = pts[i].z - pts[i - 1].z;
			lens[i] = lens[i - 1] + (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}
	}
}

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	[SerializeField] internal List<Vector3> nodes = new List<Vector3>();

	static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>(StringComparer.OrdinalIgnoreCase);

	void OnEnable() { if (pathName != null) paths[pathName] = this; }

	void OnDisable()
	{
		iTweenPath p;
		if (pathName != null && paths.TryGetValue(pathName, out p) && p == this) paths.Remove(pathName);
	}

	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath p;
		if (requestedName != null && paths.TryGetValue(requestedName, out p) && p != null) return p.nodes.ToArray();
		Debug.LogWarning("iTweenPath: no path named " + requestedName);
		return null;
	}
}
