// Stand-in for UnityEngine (the Unity 3.5-4.2 engine API): Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, yield instructions, attributes. This is NOT Unity: it is a small engine
// written for this project; it runs the components (see StandIn.Engine in UnityEngine.StandIn.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public class Object
	{
		internal bool _dead;
		internal string _name = "";

		public string name
		{
			get { var c = this as Component; return c != null && c._go != null ? c._go._name : _name; }
			set { var c = this as Component; if (c != null && c._go != null) c._go._name = value; else _name = value; }
		}

		internal static bool Alive(Object o) { return (object)o != null && !o._dead; }

		public static bool operator ==(Object x, Object y)
		{
			bool a = Alive(x), b = Alive(y);
			if (!a || !b) return a == b;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return Alive(exists); }

		public override bool Equals(object o)
		{
			if (o == null) return !Alive(this);
			var ob = o as Object;
			return (object)ob != null && this == ob;
		}
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>
		/// Destroy and DestroyImmediate make the same Core.Destroy call in this stub. In Unity,
		/// Destroy is delayed until after the current Update loop, and only DestroyImmediate
		/// removes the object at once.
		/// </summary>
		public static void Destroy(Object obj) { Core.Destroy(obj); }
		public static void DestroyImmediate(Object obj) { Core.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? ((target as Component) != null ? ((Component)target)._go : null);
			if (g == null) return;
			while (g._tr._parent != null) g = g._tr._parent._go;
			g._ddol = true;
		}
		public static Object Instantiate(Object original) { return Core.Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var o = Core.Clone(original, position);
			var t = o is GameObject ? ((GameObject)o)._tr : o is Component ? ((Component)o).transform : null;
			if (t != null) t._lr = rotation;
			return o;
		}

		// a copy of an asset (not a GameObject): Instantiate of a material, clip, data object
		internal virtual Object SiCopy() { var o = (Object)MemberwiseClone(); o._name = _name + "(Clone)"; return o; }
	}

	public sealed class GameObject : Object
	{
		internal Transform _tr;
		internal readonly List<Component> _comps = new List<Component>();
		internal bool _self = true, _ddol, _prefab;
		internal string _tag = "Untagged";
		int _layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			_name = name;
			_tr = new Transform();
			_tr._go = this;
			_comps.Add(_tr);
			Core.Roots.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var t in components) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return _tr; } }
		/// <summary>
		/// Any int is stored as the layer here, with no range check. Unity accepts only layers 0 to
		/// 31 and reports an error for other values.
		/// </summary>
		public int layer { get { return _layer; } set { _layer = value; } }
		/// <summary>
		/// Any string becomes the tag in this stub, and null becomes "Untagged". Unity throws for a
		/// tag not defined in its tag manager, so an unknown tag never fails here, and FindWithTag
		/// simply returns null for it.
		/// </summary>
		internal string tag { get { return _tag; } set { _tag = value ?? "Untagged"; } }

		// Unity 4: reading gives activeInHierarchy, writing is SetActive
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		internal bool activeSelf { get { return _self; } }
		internal bool activeInHierarchy
		{
			get
			{
				if (_dead || !_self) return false;
				var p = _tr._parent;
				return p != null ? p._go.activeInHierarchy : !_prefab;
			}
		}
		internal void SetActive(bool value)
		{
			if (_self == value) return;
			_self = value;
			Core.SyncTree(this);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (var g in Core.Subtree(this, false)) g._self = state;
			Core.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type t)
		{
			if (t == typeof(Transform)) return _tr;
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var need in rc._types)
					if (need != null && GetComponent(need) == null) AddComponent(need);
			var c = (Component)Activator.CreateInstance(t, true);
			c._go = this;
			_comps.Add(c);
			Core.Sync(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		internal Component GetComponent(Type t)
		{
			foreach (var c in _comps) if (!c._dead && t.IsInstanceOfType(c)) return c;
			return null;
		}
		internal Component GetComponent(string type)
		{
			foreach (var c in _comps) if (!c._dead && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		internal T[] GetComponents<T>() where T : Component
		{
			var r = new List<T>();
			foreach (var c in _comps) if (!c._dead && c is T) r.Add((T)c);
			return r.ToArray();
		}
		internal T GetComponentInChildren<T>() where T : Component
		{
			foreach (var g in Core.Subtree(this, true)) { var c = g.GetComponent<T>(); if (c != null) return c; }
			return null;
		}
		internal T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			var r = new List<T>();
			foreach (var g in Core.Subtree(this, !includeInactive)) r.AddRange(g.GetComponents<T>());
			return r.ToArray();
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		internal Animation animation { get { return GetComponent<Animation>(); } }

		public static GameObject Find(string name) { return Core.Find(name); }
		internal static GameObject FindWithTag(string tag)
		{
			foreach (var g in Core.Subtrees(true)) if (g._tag == tag) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var r = new List<GameObject>();
			foreach (var g in Core.Subtrees(true)) if (g._tag == tag) r.Add(g);
			return r.ToArray();
		}

		public void SendMessage(string methodName) { Core.Send(this, methodName, new object[0], true); }
		public void SendMessage(string methodName, object value) { Core.Send(this, methodName, new[] { value }, true); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Core.Send(this, methodName, new[] { value }, options != SendMessageOptions.DontRequireReceiver);
		}
		internal void SendMessage(string methodName, SendMessageOptions options)
		{
			Core.Send(this, methodName, new object[0], options != SendMessageOptions.DontRequireReceiver);
		}
		internal void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = default(SendMessageOptions))
		{
			bool found = false;
			foreach (var g in Core.Subtree(this, true))
				found |= Core.Send(g, methodName, value == null ? new object[0] : new[] { value }, false);
			if (!found && options != SendMessageOptions.DontRequireReceiver) Core.Log("Error: BroadcastMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		internal GameObject _go;
		internal bool _awoken, _live, _started;

		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return _go != null ? _go._tr : null; } }
		internal string tag { get { return _go._tag; } set { _go._tag = value; } }

		public T GetComponent<T>() where T : Component { return _go != null ? _go.GetComponent<T>() : null; }
		internal Component GetComponent(Type t) { return _go.GetComponent(t); }
		internal Component GetComponent(string type) { return _go.GetComponent(type); }
		internal T[] GetComponents<T>() where T : Component { return _go.GetComponents<T>(); }
		internal T GetComponentInChildren<T>() where T : Component { return _go.GetComponentInChildren<T>(); }
		internal T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return _go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, SendMessageOptions options) { _go.SendMessage(methodName, options); }
		internal void SendMessage(string methodName, object value = null) { _go.SendMessage(methodName, value); }
		internal void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = default(SendMessageOptions)) { _go.BroadcastMessage(methodName, value, options); }

		public bool active { get { return _go.active; } set { _go.active = value; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		internal AudioSource audio { get { return GetComponent<AudioSource>(); } }
		internal Collider collider { get { return GetComponent<Collider>(); } }

		// engine hooks: enabled state as the engine sees it, and the life-cycle callbacks
		internal virtual bool SiEnabled { get { return true; } }
		internal virtual void SiAwake() { }
		internal virtual void SiEnable() { }
		internal virtual void SiDisable() { }
		internal virtual void SiDestroy() { }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool _en = true;
		public bool enabled { get { return _en; } set { if (_en == value) return; _en = value; Core.Sync(this); } }
		internal override bool SiEnabled { get { return _en; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal override void SiAwake() { Core.Msg(this, "Awake"); }
		internal override void SiEnable() { Core.Msg(this, "OnEnable"); }
		internal override void SiDisable() { Core.Msg(this, "OnDisable"); }
		internal override void SiDestroy() { Core.Msg(this, "OnDestroy"); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Core.StartCo(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		internal Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Core.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Core.FindMethod(GetType(), methodName, 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Core.Log("Error: Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator e = null;
			try { e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (Exception ex) { Core.LogEx(ex); return null; }
			return Core.StartCo(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Core.StopCos(this, c => c._name == methodName); }
		internal void StopCoroutine(IEnumerator routine) { Core.StopCos(this, c => c._e == routine); }
		internal void StopCoroutine(Coroutine routine) { Core.StopCos(this, c => c == routine); }
		internal void StopAllCoroutines() { Core.StopCos(this, c => true); }

		public void Invoke(string methodName, float time) { Core.AddInvoke(this, methodName, time, 0); }
		internal void InvokeRepeating(string methodName, float time, float repeatRate) { Core.AddInvoke(this, methodName, time, repeatRate); }
		internal void CancelInvoke() { Core.CancelInvoke(this, null); }
		internal void CancelInvoke(string methodName) { Core.CancelInvoke(this, methodName); }
		internal bool IsInvoking(string methodName) { return Core.IsInvoking(this, methodName); }
		internal bool IsInvoking() { return Core.IsInvoking(this, null); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _kids = new List<Transform>();
		internal Vector3 _lp;
		internal Vector3 _ls = new Vector3(1, 1, 1);
		internal Quaternion _lr = Quaternion.identity;

		public IEnumerator GetEnumerator() { return new List<Transform>(_kids).GetEnumerator(); }

		public Vector3 localPosition { get { return _lp; } set { _lp = value; } }
		internal Vector3 localScale { get { return _ls; } set { _ls = value; } }
		internal Quaternion localRotation { get { return _lr; } set { _lr = value; } }
		/// <summary>
		/// rotation reads and writes the same field as localRotation, so a parent's rotation is
		/// never combined in. In Unity, rotation is the world rotation.
		/// </summary>
		internal Quaternion rotation { get { return _lr; } set { _lr = value; } }
		internal Vector3 lossyScale { get { return _parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls); } }

		public Vector3 position
		{
			// World position here is the parent's world position plus the local position scaled by
			// the parent's lossyScale, with no parent rotation applied, which Unity does apply.
			// For example, a parent at (1,0,0) with scale 2 puts a child at local (1,1,0) at world
			// (3,2,0).
			get { return _parent == null ? _lp : Vector3.Add(_parent.position, Vector3.Scale(_parent.lossyScale, _lp)); }
			set
			{
				if (_parent == null) { _lp = value; return; }
				Vector3 d = Vector3.Sub(value, _parent.position), s = _parent.lossyScale;
				_lp = new Vector3(s.x != 0 ? d.x / s.x : 0, s.y != 0 ? d.y / s.y : 0, s.z != 0 ? d.z / s.z : 0);
			}
		}

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		internal void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			for (var q = p; q != null; q = q._parent)
				if (q == this) { Core.Log("Error: Cannot parent a transform under its own child"); return; }
			Vector3 world = position;
			if (_parent != null) _parent._kids.Remove(this); else Core.Roots.Remove(_go);
			_parent = p;
			if (p != null) p._kids.Add(this); else if (!_go._prefab) Core.Roots.Add(_go);
			// Only the world position is kept when reparenting. Unity's parent setter also keeps
			// world rotation and scale by adjusting localRotation and localScale.
			if (worldPositionStays) position = world;
			Core.SyncTree(_go);
		}

		internal Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
		internal int childCount { get { return _kids.Count; } }
		internal Transform GetChild(int index) { return _kids[index]; }
		internal bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }
		internal void DetachChildren() { foreach (var k in new List<Transform>(_kids)) k.SetParent(null, true); }
		// child by name or path "a/b" (inactive children too, as in Unity)
		internal Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				Transform hit = null;
				foreach (var k in t._kids) if (!k._dead && k._go._name == part) { hit = k; break; }
				if (hit == null) return null;
				t = hit;
			}
			return t;
		}
		internal Transform FindChild(string name) { return Find(name); }
	}

	public class YieldInstruction { internal YieldInstruction() { } }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal string _name;
		internal IEnumerator _e;
		internal int _kind, _lastFrame = -1;   // kind: 0 next frame, 1 seconds, 2 async op, 3 other coroutine, 4 end of frame
		internal double _until;
		internal object _wait;
		internal bool _done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _s;
		public WaitForSeconds(float seconds) { _s = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { public WaitForFixedUpdate() { } }
	public sealed class WaitForEndOfFrame : YieldInstruction { public WaitForEndOfFrame() { } }

	public class AsyncOperation : YieldInstruction
	{
		internal bool _isDone;
		internal AsyncOperation() { }
		internal bool isDone { get { return _isDone; } }
		/// <summary>
		/// progress is only ever 0 or 1 in this stub, while Unity's AsyncOperation reports the
		/// fraction done while the operation is under way.
		/// </summary>
		internal float progress { get { return _isDone ? 1f : 0f; } }
	}

	public enum SendMessageOptions { DontRequireReceiver = 1 }
	public enum RuntimePlatform { OSXEditor = 0, Android = 11 }
	public enum TextureWrapMode { Repeat = 0 }

	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ExecuteInEditMode : Attribute { public ExecuteInEditMode() { } }
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public sealed class HideInInspector : Attribute { public HideInInspector() { } }
	public sealed class SerializeField : Attribute { public SerializeField() { } }
	public sealed class RPC : Attribute { public RPC() { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type[] _types;
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { _types = new[] { requiredComponent, requiredComponent2 }; }
		internal RequireComponent(Type requiredComponent) { _types = new[] { requiredComponent }; }
	}
}
