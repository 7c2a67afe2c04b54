// Stand-in for the Unity player loop: namespace StandIn is the host's side of the UnityEngine stand-in
// (run frames, load scenes, press keys/GUI buttons, read what the screen shows) plus the engine core
// (life cycle, coroutines, Invoke, messages by name, collider contacts, Instantiate/Destroy, Resources).
// This is NOT Unity. No file of src imports StandIn; host/ and tests/ do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	/// <summary>A component's one-line description for the host's `show`.</summary>
	public interface IShows { string Show(); }
	/// <summary>A component that is still working (tween running, clip playing...).</summary>
	public interface IBusy { bool Busy { get; } }
	/// <summary>A placeholder art object made from a line of Resources/art.txt.</summary>
	public interface IArt { void SetupArt(string name, string[] args); }

	/// <summary>
	/// Members here are numbered in order from zero and cover only a subset. Unity's KeyCode values
	/// follow character codes (Backspace is 8, A is 97), and it also has keypad, mouse and joystick
	/// keys.
	/// </summary>
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete, Home, Menu,
		UpArrow, DownArrow, LeftArrow, RightArrow,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
	}

	/// <summary>A legacy animation clip (art kind StandIn.LegacyClip): args = length, then events ("Name" at the end, or "Name@time").</summary>
	public sealed class LegacyClip : Object, IArt
	{
		internal float _length;
		internal readonly List<KeyValuePair<string, float>> _events = new List<KeyValuePair<string, float>>();
		public LegacyClip() { }
		public LegacyClip(string name, float length, params string[] events) { SetupArt(name, Concat(length, events)); }
		public float Length { get { return _length; } }
		public void SetupArt(string name, string[] args)
		{
			this.name = name;
			_events.Clear();
			_length = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 0f;
			for (int i = 1; i < args.Length; i++)
			{
				string a = args[i].Trim();
				if (a == "") continue;
				int at = a.IndexOf('@');
				float t = at < 0 ? _length : float.Parse(a.Substring(at + 1), CultureInfo.InvariantCulture);
				_events.Add(new KeyValuePair<string, float>(at < 0 ? a : a.Substring(0, at), Math.Min(t, _length)));
			}
			_events.Sort((x, y) => x.Value.CompareTo(y.Value));
		}
		static string[] Concat(float length, string[] events)
		{
			var r = new List<string> { length.ToString("R", CultureInfo.InvariantCulture) };
			r.AddRange(events);
			return r.ToArray();
		}
	}

	/// <summary>The host's handle on the engine: frames, scenes, input, screen text, prefs.</summary>
	public static class Engine
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string prefsFile;
		static string resDir;

		/// <summary>Hooks run once a frame after Update, coroutines and Invokes (tweens, networking...).</summary>
		public static event Action OnFrame;

		public static string LoadedScene { get; private set; }
		public static bool QuitRequested { get; set; }
		public static string ResourcesDir
		{
			get { return resDir ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { resDir = value; Core.ClearResources(); }
		}
		/// <summary>Where PlayerPrefs persist; read on first use after it is set, written by Save/SavePrefs.</summary>
		public static string PrefsFile
		{
			get { return prefsFile; }
			set { prefsFile = value; PlayerPrefs._loaded = false; }
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>What Application.LoadLevel does: destroy all but DontDestroyOnLoad objects, then build the scene.</summary>
		public static void LoadScene(string name)
		{
			Core.PendingLoad = null;
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Core.Log("Error: Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var g in Core.Roots.ToArray()) if (!g._ddol) Core.Destroy(g);
			LoadedScene = name;
			Build(build);
		}

		/// <summary>Runs a with Awake/OnEnable deferred to the end of the block, in creation order.</summary>
		public static void Build(Action a)
		{
			Core.Building++;
			try { a(); }
			finally { if (--Core.Building == 0) Core.Flush(); }
		}

		/// <summary>Marks go (and its children) a prefab: kept out of the scene (no updates, not found, not shown,
		/// kept across loads) so that Instantiate and pools can clone it. Best called inside a Build block.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go._tr.SetParent(null, true);
			go._prefab = true;
			Core.Roots.Remove(go);
			Core.SyncTree(go);
			return go;
		}

		/// <summary>Gives an Animation a named clip of the given length; events "Name" fire at the end, "Name@t" at t.</summary>
		public static void AddClip(Animation a, string name, float length, params string[] events)
		{
			a.AddClip(new LegacyClip(name, length, events), name);
		}

		public static void Frame() { Core.Frame(); }
		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / Core.Step - 1e-6);
			for (int i = 0; i < n; i++) Core.Frame();
		}
		public static bool Busy { get { return Core.IsBusy(); } }
		/// <summary>Runs frames (at least one) until nothing is busy; false if still busy after maxSeconds.</summary>
		public static bool RunUntilIdle(float maxSeconds = 60)
		{
			int n = Math.Max(1, (int)Math.Ceiling(maxSeconds / Core.Step - 1e-6));
			do Core.Frame(); while (--n > 0 && Core.IsBusy());
			return !Core.IsBusy();
		}

		/// <summary>SendMessage to every component of every active GameObject (PUN callbacks).</summary>
		public static void Broadcast(string method, params object[] args)
		{
			foreach (var g in Core.Subtrees(true)) if (g.activeInHierarchy) Core.Send(g, method, args ?? new object[0], false);
		}

		public static List<string> TakeLog() { var r = new List<string>(Core.LogLines); Core.LogLines.Clear(); return r; }

		/// <summary>Scene name, then each active object's IShows lines in hierarchy order, the last OnGUI pass, the log.</summary>
		public static List<string> Show()
		{
			var r = new List<string> { LoadedScene ?? "" };
			foreach (var g in Core.Subtrees(true))
				foreach (var c in g._comps.ToArray())
				{
					var s = c as IShows;
					if (s == null || c._dead || !c.SiEnabled || !g.activeInHierarchy) continue;
					try { var line = s.Show(); if (line != null) r.Add(line); }
					catch (Exception e) { Core.LogEx(e); }
				}
			r.AddRange(Core.GuiShown);
			r.AddRange(TakeLog());
			return r;
		}

		public static void PressKey(KeyCode k) { Core.PendingKeys.Add(k); }
		public static void PressGui(string label) { Core.PendingGui = label; }
		/// <summary>A mouse click at a screen point: button down in the next frame, up in the one after.</summary>
		public static void Click(float x, float y) { UnityEngine.Input._mouse = new Vector3(x, y, 0); Core.PendingClick = 2; }
		public static void SetScreen(int width, int height) { Screen._w = width; Screen._h = height; }

		public static void SavePrefs() { if (!string.IsNullOrEmpty(prefsFile)) PlayerPrefs.Write(prefsFile); }
		public static void Seed(int seed) { UnityEngine.Random.seed = seed; }

		/// <summary>For tests: destroy everything, empty PlayerPrefs (and forget PrefsFile), time 0, log cleared, seed 0.</summary>
		public static void Reset()
		{
			Core.PendingLoad = null; Core.Building = 0; Core.Pending.Clear();
			foreach (var g in Core.Roots.ToArray()) Core.Destroy(g);
			Core.Roots.Clear(); Core.Cos.Clear(); Core.Invs.Clear(); Core.Anims.Clear(); Core.Audio.Clear(); Core.Pending.Clear();
			Core.Building = 0; Core.Now = 0; Core.RealTime = 0; Core.FrameNo = 0; Core.TimeScale = 1;
			Core.LogLines.Clear(); Core.GuiShown.Clear(); Core.Touching.Clear(); Core.PendingGui = null; Core.PendingKeys.Clear(); Core.PendingClick = 0;
			UnityEngine.Input._keys.Clear(); UnityEngine.Input._down = UnityEngine.Input._up = false; UnityEngine.Input._mouse = Vector3.zero;
			PlayerPrefs._d.Clear(); PlayerPrefs._loaded = true; prefsFile = null;
			UnityEngine.Random.seed = 0;
			QuitRequested = false;
			LoadedScene = null;
			Core.ClearResources();
			PhotonServer.Reset(); Billing.Reset();
		}

		internal static void RaiseOnFrame()
		{
			var h = OnFrame;
			if (h == null) return;
			foreach (Action a in h.GetInvocationList())
			{
				try { a(); } catch (Exception e) { Core.LogEx(e); }
			}
		}
	}

	/// <summary>The engine core behind UnityEngine and Engine.</summary>
	internal static class Core
	{
		/// <summary>
		/// Every frame advances game time by exactly this step times TimeScale, and RealTime by
		/// this step alone, so a run gives the same timings every time. In Unity the time between
		/// frames follows the real clock and varies.
		/// </summary>
		internal const double Step = 1.0 / 30.0;
		internal static double Now, RealTime, TimeScale = 1;
		internal static int FrameNo;
		internal static readonly List<GameObject> Roots = new List<GameObject>();
		internal static readonly List<string> LogLines = new List<string>();
		internal static readonly List<UnityEngine.Coroutine> Cos = new List<UnityEngine.Coroutine>();
		/// <summary>Owners whose coroutines poll for good (the host says which): they alone do not make the engine busy.</summary>
		internal static Predicate<MonoBehaviour> Background;
		internal static readonly List<Inv> Invs = new List<Inv>();
		internal static readonly List<Animation> Anims = new List<Animation>();
		internal static readonly List<AudioSource> Audio = new List<AudioSource>();
		internal static int Building;
		internal static readonly List<Component> Pending = new List<Component>();
		static readonly HashSet<Component> pendingSet = new HashSet<Component>();
		internal static string PendingLoad;
		static AsyncOperation pendingOp;
		internal static readonly HashSet<KeyCode> PendingKeys = new HashSet<KeyCode>();
		internal static int PendingClick;
		internal static string PendingGui;
		static bool guiPressed, inFrame;
		static List<string> guiLines = new List<string>();
		internal static List<string> GuiShown = new List<string>();

		internal sealed class Inv { public MonoBehaviour Mb; public string Name; public double Due, Rep; }

		internal static void Log(string s) { LogLines.Add(s); }
		internal static void LogEx(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string at = "";
			if (e.StackTrace != null)
			{
				string first = e.StackTrace.Split('\n')[0].Trim();
				int p = first.IndexOf(" in ");
				at = " (" + (p > 0 ? first.Substring(0, p) : first) + ")";
			}
			Log("Error: " + e.GetType().Name + ": " + e.Message + at);
		}

		// ---- hierarchy ----
		internal static List<GameObject> Subtree(GameObject g, bool activeOnly)
		{
			var r = new List<GameObject>();
			Walk(g, activeOnly, r);
			return r;
		}
		static void Walk(GameObject g, bool activeOnly, List<GameObject> r)
		{
			if (g._dead || (activeOnly && !g._self)) return;
			r.Add(g);
			foreach (var k in g._tr._kids.ToArray()) Walk(k._go, activeOnly, r);
		}
		/// <summary>All scene objects in hierarchy order (active ones only if asked).</summary>
		internal static List<GameObject> Subtrees(bool activeOnly)
		{
			var r = new List<GameObject>();
			foreach (var g in Roots.ToArray()) Walk(g, activeOnly, r);
			return r;
		}
		internal static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool abs = name.StartsWith("/");
			var parts = name.Trim('/').Split('/');
			foreach (var g in abs ? ActiveRoots() : Subtrees(true))
			{
				if (g._name != parts[0]) continue;
				var t = g._tr;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					Transform hit = null;
					foreach (var k in t._kids) if (!k._dead && k._go._self && k._go._name == parts[i]) { hit = k; break; }
					t = hit;
				}
				if (t != null) return t._go;
			}
			return null;
		}
		static List<GameObject> ActiveRoots() { return Roots.FindAll(g => g._self && !g._dead); }

		// ---- life cycle ----
		internal static void SyncTree(GameObject g)
		{
			foreach (var o in Subtree(g, false)) foreach (var c in o._comps.ToArray()) Sync(c);
		}
		/// <summary>Brings a component's Awake/OnEnable/OnDisable up to date with its object's state.</summary>
		internal static void Sync(Component c)
		{
			if (Building > 0) { if (pendingSet.Add(c)) Pending.Add(c); return; }
			if (c._dead || c._go == null) return;
			if (!c._awoken && c._go.activeInHierarchy)
			{
				c._awoken = true;
				c.SiAwake();
			}
			bool act = !c._dead && c._go.activeInHierarchy, en = act && c._awoken && c.SiEnabled;
			if (en && !c._live) { c._live = true; c.SiEnable(); }
			else if (!en && c._live) { c._live = false; c.SiDisable(); }
			var mb = c as MonoBehaviour;
			if (mb != null && !act && c._awoken) StopCos(mb, x => true);   // deactivating an object stops its coroutines
		}
		internal static void Flush()
		{
			while (Pending.Count > 0)
			{
				var list = Pending.ToArray();
				Pending.Clear(); pendingSet.Clear();
				foreach (var c in list) Sync(c);
			}
		}

		/// <summary>
		/// Destruction takes effect at once: OnDisable and OnDestroy run and the objects are marked
		/// dead before this returns. Unity's Object.Destroy waits until after the current Update
		/// loop, and only DestroyImmediate acts at once.
		/// </summary>
		internal static void Destroy(Object obj)
		{
			if (!Object.Alive(obj)) return;
			var g = obj as GameObject;
			if (g != null)
			{
				var all = Subtree(g, false);
				if (g._tr._parent != null) g._tr._parent._kids.Remove(g._tr); else Roots.Remove(g);
				foreach (var o in all) foreach (var c in o._comps.ToArray()) Disable(c);
				foreach (var o in all) foreach (var c in o._comps.ToArray()) Kill(c);
				foreach (var o in all) o._dead = true;
				return;
			}
			var comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { Log("Error: Can't destroy Transform component of '" + comp.name + "'."); return; }
				Disable(comp);
				Kill(comp);
				if (comp._go != null) comp._go._comps.Remove(comp);
				return;
			}
			obj._dead = true;
		}
		static void Disable(Component c)
		{
			if (!c._live) return;
			c._live = false;
			try { c.SiDisable(); } catch (Exception e) { LogEx(e); }
		}
		static void Kill(Component c)
		{
			if (c._dead) return;
			var mb = c as MonoBehaviour;
			if (mb != null) { StopCos(mb, x => true); CancelInvoke(mb, null); }
			if (c._awoken) { try { c.SiDestroy(); } catch (Exception e) { LogEx(e); } }
			c._dead = true;
			pendingSet.Remove(c);
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags Decl = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>The most derived instance method `name` with argc parameters, any access level.</summary>
		internal static MethodInfo FindMethod(Type t, string name, int argc)
		{
			var key = (t, name, argc);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (var bt = t; bt != null && m == null && bt != typeof(Object); bt = bt.BaseType)
				foreach (var mi in bt.GetMethods(Decl))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == argc) { m = mi; break; }
			methods[key] = m;
			return m;
		}
		static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (Exception e) { LogEx(e); return null; }
		}
		/// <summary>Calls a parameterless message on a MonoBehaviour (Start may be a coroutine).</summary>
		internal static void Msg(MonoBehaviour mb, string name)
		{
			var m = FindMethod(mb.GetType(), name, 0);
			if (m == null) return;
			var r = Call(mb, m, null);
			var e = r as IEnumerator;
			if (e != null && name == "Start") StartCo(mb, e, null);
		}
		internal static void CallPlain(object o, string name)
		{
			var m = FindMethod(o.GetType(), name, 0);
			if (m != null) Call(o, m, null);
		}
		/// <summary>Calls method `name` on one MonoBehaviour with args; false if it has no such method.</summary>
		internal static bool CallOn(MonoBehaviour mb, string name, object[] args)
		{
			var m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null && args.Length == 1) { m = FindMethod(mb.GetType(), name, 0); args = new object[0]; }
			if (m == null) return false;
			var r = Call(mb, m, args.Length == 0 ? null : args);
			var e = r as IEnumerator;
			if (e != null) StartCo(mb, e, name);
			return true;
		}
		/// <summary>SendMessage: every MonoBehaviour of an active object; false if none had the method.</summary>
		internal static bool Send(GameObject g, string name, object[] args, bool require)
		{
			bool found = false;
			if (Object.Alive(g) && g.activeInHierarchy)
				foreach (var c in g._comps.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb != null && !mb._dead) found |= CallOn(mb, name, args);
				}
			if (!found && require) Log("Error: SendMessage " + name + " has no receiver!");
			return found;
		}

		// ---- coroutines ----
		internal static UnityEngine.Coroutine StartCo(MonoBehaviour mb, IEnumerator e, string name)
		{
			if (e == null) return null;
			if (mb._dead || (mb._go != null && !mb._go.activeInHierarchy))
			{
				Log("Error: Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new UnityEngine.Coroutine { _owner = mb, _name = name, _e = e };
			Cos.Add(c);
			StepCo(c);
			return c;
		}
		static void StepCo(UnityEngine.Coroutine c)
		{
			c._lastFrame = FrameNo;
			if (c._owner._dead) { EndCo(c); return; }
			bool more;
			try { more = c._e.MoveNext(); }
			catch (Exception ex) { LogEx(ex); more = false; }
			if (c._done) return;
			if (!more) { EndCo(c); return; }
			object y = c._e.Current;
			c._kind = 0; c._wait = null;
			if (y is WaitForSeconds) { c._kind = 1; c._until = Now + ((WaitForSeconds)y)._s; }
			else if (y is WaitForEndOfFrame) c._kind = 4;
			else if (y is AsyncOperation) { c._kind = 2; c._wait = y; }
			else if (y is UnityEngine.Coroutine) { if (!((UnityEngine.Coroutine)y)._done) { c._kind = 3; c._wait = y; } }
			else if (y is IEnumerator)
			{
				var child = StartCo(c._owner, (IEnumerator)y, null);
				if (child != null && !child._done) { c._kind = 3; c._wait = child; }
			}
		}
		static void EndCo(UnityEngine.Coroutine c)
		{
			if (c._done) return;
			c._done = true;
			Cos.Remove(c);
			foreach (var w in Cos.ToArray())
				if (!w._done && w._kind == 3 && w._wait == c) StepCo(w);
		}
		internal static void StopCos(MonoBehaviour mb, Predicate<UnityEngine.Coroutine> which)
		{
			foreach (var c in Cos.ToArray())
				if (c._owner == (object)mb && !c._done && which(c)) { c._done = true; Cos.Remove(c); }
		}
		static bool Ready(UnityEngine.Coroutine c)
		{
			switch (c._kind)
			{
				case 0: return true;
				case 1: return Now >= c._until - 1e-6;
				case 2: return ((AsyncOperation)c._wait)._isDone;
				case 3: return ((UnityEngine.Coroutine)c._wait)._done;
				default: return false;
			}
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rep)
		{
			Invs.Add(new Inv { Mb = mb, Name = name, Due = Now + Math.Max(0, time), Rep = rep });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name) { Invs.RemoveAll(i => i.Mb == (object)mb && (name == null || i.Name == name)); }
		internal static bool IsInvoking(MonoBehaviour mb, string name) { return Invs.Exists(i => i.Mb == (object)mb && (name == null || i.Name == name)); }

		// ---- scenes ----
		internal static void RequestLoad(string name, AsyncOperation op)
		{
			PendingLoad = name;
			if (pendingOp != null && pendingOp != op) pendingOp._isDone = true;
			pendingOp = op;
		}
		static void DoPendingLoad()
		{
			if (PendingLoad == null) return;
			string n = PendingLoad;
			var op = pendingOp;
			PendingLoad = null; pendingOp = null;
			Engine.LoadScene(n);
			if (op != null) op._isDone = true;
		}

		// ---- GUI ----
		internal static void GuiLine(string s) { guiLines.Add("[gui] " + s); }
		internal static bool GuiButton(string label)
		{
			GuiLine(label);
			if (PendingGui == null || guiPressed || label != PendingGui) return false;
			guiPressed = true;
			return true;
		}

		// ---- the frame ----
		internal static bool IsBusy()
		{
			if (Cos.Exists(c => Background == null || !Background(c._owner)) || Invs.Count > 0 || PendingLoad != null) return true;
			foreach (var a in Anims) if (!a._dead && a._en && a._go.activeInHierarchy) return true;
			foreach (var g in Subtrees(true))
				foreach (var c in g._comps)
				{
					var b = c as IBusy;
					if (b != null && !c._dead && c.SiEnabled && g.activeInHierarchy)
					{
						try { if (b.Busy) return true; } catch (Exception e) { LogEx(e); }
					}
				}
			return false;
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			var r = new List<MonoBehaviour>();
			foreach (var g in Subtrees(true))
				foreach (var c in g._comps)
				{
					var mb = c as MonoBehaviour;
					if (mb != null && mb._live) r.Add(mb);
				}
			return r;
		}

		internal static void Frame()
		{
			if (inFrame) return;
			inFrame = true;
			try { FrameBody(); }
			finally { inFrame = false; }
		}
		static void FrameBody()
		{
			DoPendingLoad();
			FrameNo++;
			Now += Step * TimeScale;
			RealTime += Step;
			var input = UnityEngine.Input._keys;
			input.Clear(); input.UnionWith(PendingKeys); PendingKeys.Clear();
			UnityEngine.Input._down = PendingClick == 2;
			UnityEngine.Input._up = PendingClick == 1;
			if (PendingClick > 0) PendingClick--;

			var live = LiveBehaviours();
			foreach (var mb in live)
				if (mb._live && !mb._started) { mb._started = true; Msg(mb, "Start"); }
			Contacts();
			foreach (var mb in live) if (mb._live && mb._started) Msg(mb, "Update");

			foreach (var c in Cos.ToArray())
				if (!c._done && c._lastFrame != FrameNo && Ready(c)) StepCo(c);

			foreach (var i in Invs.ToArray())
			{
				if (!Invs.Contains(i) || Now < i.Due - 1e-6) continue;
				if (i.Rep > 0) i.Due += i.Rep; else Invs.Remove(i);
				if (i.Mb._dead) { Invs.Remove(i); continue; }
				if (!CallOn(i.Mb, i.Name, new object[0]))
					Log("Error: Trying to Invoke method: " + i.Mb.GetType().Name + "." + i.Name + " couldn't be called.");
			}

			double dt = Step * TimeScale;
			foreach (var a in Anims.ToArray()) { if (a._dead) Anims.Remove(a); else a.Tick(dt); }
			foreach (var s in Audio.ToArray()) { if (s._dead) Audio.Remove(s); else s.Tick(dt); }
			Engine.RaiseOnFrame();

			foreach (var mb in live) if (mb._live && mb._started) Msg(mb, "LateUpdate");

			guiLines = new List<string>();
			guiPressed = false;
			// OnGUI runs once per frame here, drawing and answering the one pressed button in the
			// same call. Unity calls it several times a frame, once for layout and once per event
			// such as a repaint or a mouse press.
			foreach (var mb in LiveBehaviours()) if (mb._started) Msg(mb, "OnGUI");
			if (PendingGui != null && !guiPressed) Log("Warning: no GUI button '" + PendingGui + "' was drawn");
			PendingGui = null;
			GuiShown = guiLines;

			foreach (var c in Cos.ToArray())
				if (!c._done && c._kind == 4) StepCo(c);

			input.Clear();
			DoPendingLoad();
		}

		// ---- contacts: the part of the physics step that scripts hear (no rigidbodies, no motion) ----
		// Two enabled box colliders that overlap, on active objects of which one has an OnTrigger*/
		// OnCollision* method, touch: both objects get Enter, then Stay each frame, then Exit once apart;
		// OnTrigger*(other Collider) when either is a trigger, else OnCollision*(Collision).
		internal static HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<Type, bool> listens = new Dictionary<Type, bool>();
		static readonly string[] contactMsgs = { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit", "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" };
		static bool Listens(GameObject g)
		{
			foreach (var c in g._comps)
			{
				bool l;
				var t = c.GetType();
				if (!listens.TryGetValue(t, out l)) listens[t] = l = Array.Exists(contactMsgs, m => FindMethod(t, m, 1) != null);
				if (l && !c._dead) return true;
			}
			return false;
		}
		static void Contacts()
		{
			var cols = new List<Collider>();
			foreach (var g in Subtrees(true))
				if (g.activeInHierarchy) foreach (var c in g._comps) { var col = c as Collider; if (col != null && !col._dead && col._colOn) cols.Add(col); }
			var hear = cols.ConvertAll(c => Listens(c._go));
			var now = new HashSet<(Collider, Collider)>();
			if (!hear.Contains(true) && Touching.Count == 0) return;
			Vector3 a0, a1, b0, b1;
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					// Only box overlap counts here, and a pair touches even when neither object
					// has a Rigidbody. Unity sends these messages only when at least one of the
					// two has a Rigidbody or a CharacterController.
					if ((hear[i] || hear[j]) && a.Box(out a0, out a1) && b.Box(out b0, out b1) && a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z)
						now.Add((a, b));
				}
			var was = Touching;
			Touching = now;
			foreach (var p in now) Touch(p.Item1, p.Item2, was.Contains(p) ? "Stay" : "Enter");
			foreach (var p in was) if (!now.Contains(p) && Object.Alive(p.Item1) && Object.Alive(p.Item2)) Touch(p.Item1, p.Item2, "Exit");
		}
		static void Touch(Collider a, Collider b, string phase)
		{
			bool trig = a._trigger || b._trigger;
			string m = (trig ? "OnTrigger" : "OnCollision") + phase;
			Send(a._go, m, new object[] { trig ? (object)b : new Collision(b._go) }, false);
			Send(b._go, m, new object[] { trig ? (object)a : new Collision(a._go) }, false);
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? pos)
		{
			if (!Object.Alive(original)) { Log("Error: The Object you want to instantiate is null."); return null; }
			var srcGo = original as GameObject ?? (original is Component ? ((Component)original)._go : null);
			if (srcGo == null) return original.SiCopy();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = null;
			// The clone is built inside Engine.Build, so its components' Awake and OnEnable run
			// only when the outermost Build block ends. An Instantiate inside a scene's build
			// function therefore defers them until that whole scene is built, while Unity runs
			// Awake during the Instantiate call itself.
			Engine.Build(() =>
			{
				root = CloneTree(srcGo, null, map, pairs);
				foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
				root._name = srcGo._name + "(Clone)";
				root._tr._lp = pos ?? srcGo._tr.position;
				root._tr._lr = srcGo._tr._lr;
				root._tr._ls = srcGo._tr.lossyScale;
				foreach (var p in pairs) Sync(p.Value);
			});
			object res;
			return original is GameObject ? root : map.TryGetValue(original, out res) ? (Object)res : null;
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var g = new GameObject(src._name);
			g._tag = src._tag; g.layer = src.layer; g._self = src._self;
			if (parent != null) { Roots.Remove(g); g._tr._parent = parent; parent._kids.Add(g._tr); }
			g._tr._lp = src._tr._lp; g._tr._lr = src._tr._lr; g._tr._ls = src._tr._ls;
			map[src] = g; map[src._tr] = g._tr;
			foreach (var c in src._comps)
			{
				if (c is Transform || c._dead) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n._go = g;
				g._comps.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (var k in src._tr._kids.ToArray()) if (!k._dead) CloneTree(k._go, g._tr, map, pairs);
			return g;
		}

		// Unity's rule: public or [SerializeField] instance fields of serializable types are copied
		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return CanSerialize(f.FieldType);
		}
		static bool CanSerialize(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.IsValueType) return !t.IsGenericType;
			return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(Object).Assembly;
		}
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Decl))
					if (Serialized(f)) f.SetValue(dst, CopyVal(f.GetValue(src), map, depth));
		}
		static object CopyVal(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			var o = v as Object;
			if (o != null) { object m; return map.TryGetValue(o, out m) ? m : o; }
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 8) return v;
			if (t.IsArray)
			{
				var a = (Array)v;
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyVal(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (v is IList && t.IsGenericType)
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) r.Add(CopyVal(e, map, depth + 1));
				return r;
			}
			var n = New(t);
			CopyFields(v, n, map, depth + 1);
			return n;
		}
		static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		// ---- Resources ----
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static Dictionary<string, string[]> art;
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static void ClearResources() { loaded.Clear(); art = null; }

		internal static Type FindType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				if ((t = asm.GetType(name)) != null) break;
			types[name] = t;
			return t;
		}

		internal static Object LoadResource(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			Object o;
			if (loaded.TryGetValue(path, out o) && Object.Alive(o)) return o;
			o = LoadFresh(path);
			if (o != null) loaded[path] = o;
			return o;
		}
		static Object LoadFresh(string path)
		{
			string dir = Engine.ResourcesDir, baseName = path.Substring(path.LastIndexOf('/') + 1);
			string file = Path.Combine(dir, path + ".txt");
			if (File.Exists(file)) return new TextAsset { _name = baseName, _text = File.ReadAllText(file) };
			file = Path.Combine(dir, path + ".asset");
			if (File.Exists(file)) return LoadAsset(file, baseName);
			if (art == null) LoadArt(dir);
			string[] line;
			if (art.TryGetValue(path, out line)) return MakeArt(path, line);
			return null;
		}
		static void LoadArt(string dir)
		{
			art = new Dictionary<string, string[]>();
			string file = Path.Combine(dir, "art.txt");
			if (!File.Exists(file)) return;
			foreach (var raw in File.ReadAllLines(file))
			{
				string l = raw.TrimEnd('\r');
				if (l.Trim() == "" || l.TrimStart().StartsWith("#")) continue;
				var p = l.Split('\t');
				if (p.Length >= 2) art[p[0].Trim()] = p;
			}
		}
		static Object MakeArt(string name, string[] line)
		{
			var t = FindType(line[1].Trim());
			if (t == null || !typeof(Object).IsAssignableFrom(t)) { Log("Error: art '" + name + "': unknown type " + line[1]); return null; }
			var o = (Object)Activator.CreateInstance(t, true);
			var args = new string[line.Length - 2];
			Array.Copy(line, 2, args, 0, args.Length);
			o.name = name.Substring(name.LastIndexOf('/') + 1);
			var clip = o as AudioClip;
			float len;
			if (clip != null && args.Length > 0 && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out len)) clip._length = len;
			var tex = o as Texture;
			int w, h;
			if (tex != null && args.Length > 1 && int.TryParse(args[0], out w) && int.TryParse(args[1], out h)) { tex.width = w; tex.height = h; }
			var mat = o as Material;
			if (mat != null && mat.mainTexture == null)
				mat.mainTexture = args.Length > 1 && int.TryParse(args[0], out w) && int.TryParse(args[1], out h) ? new Texture2D(w, h) { name = o.name } : new Texture2D(1, 1) { name = o.name };
			var a = o as IArt;
			if (a != null)
			{
				try { a.SetupArt(o.name, args); } catch (Exception e) { LogEx(e); }
			}
			return o;
		}

		// a data asset: first line the type name, the rest JSON filled field by field
		static Object LoadAsset(string file, string name)
		{
			string all = File.ReadAllText(file);
			int nl = all.IndexOf('\n');
			string typeName = (nl < 0 ? all : all.Substring(0, nl)).Trim();
			var t = FindType(typeName);
			if (t == null || !typeof(Object).IsAssignableFrom(t)) { Log("Error: " + file + ": unknown type " + typeName); return null; }
			var o = (Object)Activator.CreateInstance(t, true);
			o._name = name;
			string json = nl < 0 ? "" : all.Substring(nl + 1).Trim();
			if (json != "")
			{
				// Unity stores .asset files as YAML or binary and never serializes Dictionary
				// fields. Here the file is a type-name line followed by JSON, and FromJson fills
				// Dictionary fields as well.
				try { Fill(o, JsonMapper.ToObject(json), typeName); }
				catch (Exception e) { Log("Error: " + file + ": " + e.Message); }
			}
			CallPlain(o, "Awake");
			CallPlain(o, "OnEnable");
			return o;
		}
		static FieldInfo DataField(Type t, string name)
		{
			for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
			{
				var f = bt.GetField(name, Decl);
				if (f != null && !f.IsStatic && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) return f;
			}
			return null;
		}
		static void Fill(object o, JsonData j, string where)
		{
			if (!j.IsObject) { Log("Warning: " + where + ": expected a JSON object"); return; }
			foreach (var key in j.Keys)
			{
				var f = DataField(o.GetType(), key);
				if (f == null) { Log("Warning: " + where + ": " + o.GetType().Name + " has no field " + key); continue; }
				f.SetValue(o, FromJson(j[key], f.FieldType, where + "." + key));
			}
		}
		static double Num(JsonData j)
		{
			if (j.IsInt) return (int)j;
			if (j.IsLong) return (long)j;
			if (j.IsDouble) return (double)j;
			if (j.IsBoolean) return (bool)j ? 1 : 0;
			return double.Parse(j.ToString(), CultureInfo.InvariantCulture);
		}
		static object FromJson(JsonData j, Type t, string where)
		{
			if (j == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return j.IsString ? (string)j : j.ToString();
			if (t.IsEnum) return j.IsString ? Enum.Parse(t, ((string)j).Trim(), true) : Enum.ToObject(t, (long)Num(j));
			if (t == typeof(bool)) return j.IsBoolean ? (bool)j : j.IsString ? bool.Parse((string)j) : Num(j) != 0;
			if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(Num(j), t, CultureInfo.InvariantCulture);
			if ((t == typeof(Vector2) || t == typeof(Vector3)) && j.IsArray)
			{
				float x = j.Count > 0 ? (float)Num(j[0]) : 0, y = j.Count > 1 ? (float)Num(j[1]) : 0, z = j.Count > 2 ? (float)Num(j[2]) : 0;
				return t == typeof(Vector2) ? (object)new Vector2(x, y) : new Vector3(x, y, z);
			}
			if (typeof(Object).IsAssignableFrom(t) && j.IsString)
			{
				var o = LoadResource((string)j);
				if (o == null || !t.IsInstanceOfType(o)) Log("Warning: " + where + ": no " + t.Name + " resource '" + (string)j + "'");
				return o != null && t.IsInstanceOfType(o) ? o : null;
			}
			if (t.IsArray)
			{
				var et = t.GetElementType();
				var a = Array.CreateInstance(et, j.IsArray ? j.Count : 0);
				for (int i = 0; i < a.Length; i++) a.SetValue(FromJson(j[i], et, where + "[" + i + "]"), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = t.GetGenericArguments()[0];
				var l = (IList)Activator.CreateInstance(t);
				if (j.IsArray) for (int i = 0; i < j.Count; i++) l.Add(FromJson(j[i], et, where + "[" + i + "]"));
				return l;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>) && j.IsObject)
			{
				var ga = t.GetGenericArguments();
				var d = (IDictionary)Activator.CreateInstance(t);
				foreach (var k in j.Keys)
					d[ga[0].IsEnum ? Enum.Parse(ga[0], k, true) : Convert.ChangeType(k, ga[0], CultureInfo.InvariantCulture)] = FromJson(j[k], ga[1], where + "." + k);
				return d;
			}
			var n = New(t);
			Fill(n, j, where);
			return n;
		}
	}
}
