// Stand-in for EZGUI (Above and Beyond Software), 1.x API: only the members the game calls.
// This is NOT the real plug-in: it is a small stand-in written for this port from how src/ calls it.
// Controls keep input delegates, a method to invoke, states and texts; taps come from the host
// through StandIn.Ui.Tap.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using StandIn;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public interface IEZDragDrop
{
	object Data { get; set; }
}

public interface IUIObject : IEZDragDrop
{
	GameObject gameObject { get; }
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT { PRESS, RELEASE, TAP }

	public INPUT_EVENT evt;
	public IUIObject targetObj;
	public Vector3 devicePos;
	public Camera camera;
}

public class SpriteText : MonoBehaviour, IShows
{
	[SerializeField] internal string text;

	public string Text { get { return text; } set { text = value; } }

	string IShows.Show() { return string.IsNullOrEmpty(Text) ? null : Text; }
}

// Common base of the controls (as in EZGUI, where it sits above UIButton, the toggles and text fields).
public class AutoSpriteControlBase : MonoBehaviour, IUIObject, IShows
{
	public object data;
	internal EZInputDelegate inputDelegate;
	// Kept by Instantiate, as a prefab's settings are.
	[SerializeField] internal MonoBehaviour invokeTarget;
	[SerializeField] internal string invokeMethod;
	[SerializeField] internal string text;
	[SerializeField] internal bool hidden;
	[SerializeField] internal int state;
	[SerializeField] bool enabledCtl = true;

	public AutoSpriteControlBase() { Ui.Register(this); }
	protected virtual void OnEnable() { Ui.Register(this); }

	public object Data { get { return data; } set { data = value; } }
	public virtual string Text { get { return text; } set { text = value; } }
	public bool controlIsEnabled { get { return enabledCtl; } set { enabledCtl = value; } }

	public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }
	public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }
	public void Hide(bool tf) { hidden = tf; }
	public virtual void SetState(int index) { state = index; }

	internal virtual bool Blocked { get { return !enabledCtl || hidden; } }
	// What a tap changes before the delegates run (toggles, radio buttons).
	internal virtual void OnTap() { }
	internal virtual string Describe()
	{
		return "[" + name + "]" + (string.IsNullOrEmpty(Text) ? "" : " " + Text) + (Blocked ? " (disabled)" : "");
	}
	string IShows.Show() { return hidden ? null : Describe(); }
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL = 0, DISABLED = 3 }

	[SerializeField] internal CONTROL_STATE controlState;

	public void SetControlState(CONTROL_STATE s) { controlState = s; state = (int)s; }

	internal override bool Blocked { get { return base.Blocked || controlState == CONTROL_STATE.DISABLED; } }
	internal override string Describe()
	{
		return base.Describe() + (state != (int)controlState ? " (state " + state + ")" : "");
	}
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	[SerializeField] internal List<string> states = new List<string>();

	public void SetToggleState(string stateName)
	{
		int i = states.IndexOf(stateName);
		if (i < 0) { states.Add(stateName); i = states.Count - 1; }
		state = i;
	}

	internal string StateName { get { return state >= 0 && state < states.Count ? states[state] : state.ToString(); } }
	internal override void OnTap() { if (states.Count >= 2) state = (state + 1) % states.Count; }
	internal override string Describe()
	{
		return name + "=" + StateName + (string.IsNullOrEmpty(Text) ? "" : " " + Text) + (Blocked ? " (disabled)" : "");
	}
}

public class UIRadioBtn : AutoSpriteControlBase
{
	public int radioGroup;
	[SerializeField] bool value;

	public bool Value
	{
		get { return value; }
		set
		{
			this.value = value;
			if (!value) return;
			foreach (var c in Ui.Live())
			{
				var r = c as UIRadioBtn;
				if (r != null && r != this && r.radioGroup == radioGroup) r.value = false;
			}
		}
	}

	// Radio states: 0 true, 1 false, 2 disabled.
	public override void SetState(int index) { base.SetState(index); if (index < 2) value = index == 0; }
	internal override void OnTap() { Value = true; }
	internal override string Describe()
	{
		return name + (value ? " on" : " off") + (string.IsNullOrEmpty(Text) ? "" : " " + Text) + (Blocked ? " (disabled)" : "");
	}
}

public class UITextField : AutoSpriteControlBase
{
}

public class UIPanel : MonoBehaviour, IShows
{
	public virtual void BringIn() { gameObject.SetActiveRecursively(true); }
	public virtual void Dismiss() { gameObject.SetActiveRecursively(false); }

	string IShows.Show() { return "panel " + name; }
}

public class UIManager : MonoBehaviour
{
	static UIManager sm;
	internal bool locked;

	public static UIManager instance
	{
		get
		{
			if (sm == null)
			{
				// a scene object, as each Unity scene holds its own: a lock ends with its scene
				sm = new GameObject("UIManager").AddComponent<UIManager>();
			}
			return sm;
		}
	}

	void Awake() { if (sm == null) sm = this; }

	public void LockInput() { locked = true; }
	public void UnlockInput() { locked = false; }

	internal static bool Locked { get { return sm != null && sm.locked; } }
}

namespace StandIn
{
	/// <summary>Host hooks for the EZGUI and ex2D stand-ins.</summary>
	public static partial class Ui
	{
		static readonly List<AutoSpriteControlBase> all = new List<AutoSpriteControlBase>();
		static readonly HashSet<object> known = new HashSet<object>(ReferenceEqualityComparer.Instance);

		internal static void Register(AutoSpriteControlBase c) { if (known.Add(c)) all.Add(c); }

		// Every control not destroyed (active or not), in creation order.
		internal static List<AutoSpriteControlBase> Live()
		{
			all.RemoveAll(c => { if (c != null) return false; known.Remove(c); return true; });
			return new List<AutoSpriteControlBase>(all);
		}

		/// <summary>True while UIManager.instance.LockInput() is in force.</summary>
		public static bool InputLocked { get { return UIManager.Locked; } }

		static bool ActiveInHierarchy(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (!t.gameObject.active) return false;
			return true;
		}

		/// <summary>The active, tappable-or-not controls named <paramref name="name"/>, in creation order.</summary>
		public static List<GameObject> Controls(string name)
		{
			var r = new List<GameObject>();
			foreach (var c in Live())
				if (c.name == name && ActiveInHierarchy(c.gameObject) && !r.Contains(c.gameObject)) r.Add(c.gameObject);
			return r;
		}

		/// <summary>
		/// A finger tap on the control of <paramref name="go"/>: PRESS, RELEASE, TAP to its input delegates
		/// (those set when the finger went down), then the method to invoke. False when ignored.
		/// </summary>
		public static bool Tap(GameObject go, Vector3? devicePos = null, Camera cam = null)
		{
			if (go == null || InputLocked || !ActiveInHierarchy(go)) return false;
			var c = go.GetComponent<AutoSpriteControlBase>();
			if (c == null || !c.enabled || c.Blocked) return false;
			c.OnTap();
			var ptr = new POINTER_INFO { targetObj = c, camera = cam };
			ptr.devicePos = devicePos ?? (cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position);
			var del = c.inputDelegate;
			if (del != null)
				foreach (var e in new[] { POINTER_INFO.INPUT_EVENT.PRESS, POINTER_INFO.INPUT_EVENT.RELEASE, POINTER_INFO.INPUT_EVENT.TAP })
				{
					ptr.evt = e;
					del(ref ptr);
				}
			if (c.invokeTarget != null && !string.IsNullOrEmpty(c.invokeMethod)) Send(c.invokeTarget, c.invokeMethod);
			return true;
		}

		static void Send(MonoBehaviour target, string method)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null) continue;
				try { m.Invoke(target, null); }
				catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
				return;
			}
			Debug.LogError("No method " + method + " on " + target.GetType().Name);
		}

		/// <summary>Sets the control's method to invoke on a tap (EZGUI's scriptWithMethodToInvoke + methodToInvoke).</summary>
		public static void Bind(Component control, MonoBehaviour target, string method)
		{
			var c = control as AutoSpriteControlBase ?? control.GetComponent<AutoSpriteControlBase>();
			c.invokeTarget = target;
			c.invokeMethod = method;
		}

		/// <summary>Gives a UIStateToggleBtn its state names (index order), as its prefab would.</summary>
		public static void SetStates(Component toggle, params string[] names)
		{
			var t = toggle as UIStateToggleBtn ?? toggle.GetComponent<UIStateToggleBtn>();
			t.states = new List<string>(names);
		}

		/// <summary>The current state name of a toggle (or the state index of another control).</summary>
		public static string State(Component control)
		{
			var c = control as AutoSpriteControlBase ?? control.GetComponent<AutoSpriteControlBase>();
			var t = c as UIStateToggleBtn;
			return t != null ? t.StateName : c.state.ToString();
		}

		/// <summary>Whether a tap on this control would currently be ignored (lock, disabled, hidden, inactive).</summary>
		public static bool Blocked(Component control)
		{
			var c = control as AutoSpriteControlBase ?? control.GetComponent<AutoSpriteControlBase>();
			return c == null || InputLocked || !c.enabled || c.Blocked || !ActiveInHierarchy(c.gameObject);
		}
	}
}
