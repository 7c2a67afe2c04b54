// Scene building in code: what a Unity scene file would hold (objects, components, linked fields).
using System;
using System.Reflection;
using UnityEngine;
using StandIn;

public static class Scenes
{
	/// <summary>A new GameObject, a child of parent (a GameObject or Component) when given.</summary>
	public static GameObject Go(string name, object parent = null)
	{
		var g = new GameObject(name);
		var p = parent as GameObject ?? (parent is Component ? ((Component)parent).gameObject : null);
		if (p != null) g.transform.parent = p.transform;
		return g;
	}

	public static T Add<T>(string name, object parent = null) where T : Component { return Go(name, parent).AddComponent<T>(); }
	public static exSpriteFont Font(string name, object parent) { return Add<exSpriteFont>(name, parent); }
	public static UIButton Button(string name, object parent) { return Add<UIButton>(name, parent); }

	/// <summary>A button whose method to invoke is target.method (for handlers nothing binds in code).</summary>
	public static UIButton Bound(MonoBehaviour target, string method)
	{
		var b = target.GetComponent<UIButton>() ?? target.gameObject.AddComponent<UIButton>();
		Ui.Bind(b, target, method);
		return b;
	}

	static readonly MethodInfo AddOf = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

	/// <summary>
	/// For each public field of c still empty, of type GameObject or a component: a child named after the
	/// field, holding that component (links between screens and shared parts are set by hand first).
	/// </summary>
	public static T Fill<T>(T c, params string[] skip) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (Array.IndexOf(skip, f.Name) >= 0 || (f.GetValue(c) as UnityEngine.Object) != null) continue;
			if (f.FieldType == typeof(GameObject)) f.SetValue(c, Go(f.Name, c));
			else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
				f.SetValue(c, AddOf.MakeGenericMethod(f.FieldType).Invoke(Go(f.Name, c), null));
		}
		return c;
	}

	/// <summary>A list's scrolling camera (a UI camera, 768 high): MoveCamera with its swipe and drag recognizers, in `show`.</summary>
	public static MoveCamera ListCamera(string name, object parent)
	{
		var cam = Add<Camera>(name, parent);
		cam.orthographicSize = 384;
		var m = cam.gameObject.AddComponent<MoveCamera>();
		m.swipe = cam.gameObject.AddComponent<SwipeGestureRecognizer>();
		m.drag = cam.gameObject.AddComponent<DragGestureRecognizer>();
		cam.gameObject.AddComponent<CameraLook>();
		return m;
	}

	/// <summary>Deactivates an object and its children (a screen or panel that starts hidden).</summary>
	public static T Hidden<T>(T o) where T : UnityEngine.Object
	{
		var g = o as GameObject ?? ((Component)(object)o).gameObject;
		g.SetActiveRecursively(false);
		return o;
	}
}
