// Stand-in for the FingerGestures plug-in (2.x-style recognizers), written for this port: it is NOT
// the plug-in's code. The recognizers are components that raise their event when the host makes a
// gesture through StandIn.Gestures; every enabled recognizer of that kind on an active object gets it.
// A swipe is taken to last 0.25 s, so its Velocity is the length of its move divided by 0.25.
using System.Collections.Generic;
using UnityEngine;

public class FGComponent : MonoBehaviour
{
	public delegate void EventDelegate<T>(T source);

	internal static readonly List<FGComponent> live = new List<FGComponent>();

	protected void OnEnable() { if (!live.Contains(this)) live.Add(this); }
	protected void OnDisable() { live.Remove(this); }

	internal static List<T> Active<T>() where T : FGComponent
	{
		live.RemoveAll(c => c == null);
		List<T> list = new List<T>();
		foreach (FGComponent c in live.ToArray())
			if (c != null && c.enabled && c is T) list.Add((T)c);
		return list;
	}
}

public class DragGestureRecognizer : FGComponent
{
	public Vector2 MoveDelta { get; internal set; }
	public event EventDelegate<DragGestureRecognizer> OnDragMove;

	internal void Raise(Vector2 delta) { MoveDelta = delta; if (OnDragMove != null) OnDragMove(this); }
}

public class SwipeGestureRecognizer : FGComponent
{
	public Vector2 Move { get; internal set; }
	public float Velocity { get; internal set; }
	public event EventDelegate<SwipeGestureRecognizer> OnSwipe;

	internal void Raise(Vector2 move)
	{
		Move = move;
		Velocity = move.magnitude / 0.25f;
		if (OnSwipe != null) OnSwipe(this);
	}
}

public class PinchGestureRecognizer : FGComponent
{
	public float Delta { get; internal set; }
	public event EventDelegate<PinchGestureRecognizer> OnPinchMove;

	internal void Raise(float delta) { Delta = delta; if (OnPinchMove != null) OnPinchMove(this); }
}

namespace StandIn
{
	// Host hooks: one gesture, delivered at once to every active, enabled recognizer of its kind.
	public static class Gestures
	{
		public static void Drag(float dx, float dy)
		{
			foreach (DragGestureRecognizer r in FGComponent.Active<DragGestureRecognizer>()) r.Raise(new Vector2(dx, dy));
		}

		public static void Swipe(float dx, float dy)
		{
			foreach (SwipeGestureRecognizer r in FGComponent.Active<SwipeGestureRecognizer>()) r.Raise(new Vector2(dx, dy));
		}

		public static void Pinch(float delta)
		{
			foreach (PinchGestureRecognizer r in FGComponent.Active<PinchGestureRecognizer>()) r.Raise(delta);
		}
	}
}
