// Stand-in for UnityEngine (Unity 3.5-4.2 API): engine services and built-in components (Time, Screen,
// Input, Debug, GUILayout, PlayerPrefs, Application, Resources, assets, AudioSource, Animation, Camera,
// colliders, Physics, renderers, Android bridge, Ping). This is NOT Unity: a stand-in written for this
// project; the engine loop behind it lives in UnityEngine.StandIn.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using StandIn;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// deltaTime is the fixed step times timeScale on every frame, not the measured frame time
		/// that Unity reports.
		/// </summary>
		public static float deltaTime { get { return (float)(Core.Step * Core.TimeScale); } }
		public static int frameCount { get { return Core.FrameNo; } }
		public static float realtimeSinceStartup { get { return (float)Core.RealTime; } }
		internal static float time { get { return (float)Core.Now; } }
		internal static float fixedDeltaTime { get { return (float)Core.Step; } }
		internal static float timeScale { get { return (float)Core.TimeScale; } set { Core.TimeScale = Math.Max(0, value); } }
	}

	public static class Screen
	{
		internal static int _w = 960, _h = 640;
		public static int width { get { return _w; } }
		public static int height { get { return _h; } }
	}

	public static class Input
	{
		internal static Vector3 _mouse;
		internal static bool _down, _up;
		internal static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get { return _mouse; } }
		/// <summary>
		/// Only button 0 is ever reported; Unity also reports the right and middle buttons as 1 and
		/// 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _up; }
		/// <summary>
		/// GetKeyDown and GetKeyUp read the same set, so a listed key counts as both pressed and
		/// released in one frame; Unity tells those frames apart.
		/// </summary>
		internal static bool GetKeyDown(KeyCode key) { return _keys.Contains(key); }
		internal static bool GetKeyUp(KeyCode key) { return _keys.Contains(key); }
		internal static int touchCount { get { return 0; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Core.Log(Text(message)); }
		public static void LogWarning(object message) { Core.Log("Warning: " + Text(message)); }
		public static void LogError(object message) { Core.Log("Error: " + Text(message)); }
		static string Text(object m) { return m == null ? "Null" : Convert.ToString(m, CultureInfo.InvariantCulture); }
		public static void Break() { }
		internal static void LogException(Exception e) { Core.LogEx(e); }
	}

	public sealed class GUILayoutOption { internal GUILayoutOption() { } }

	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
		public static void Space(float pixels) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return Core.GuiButton(text); }
		/// <summary>
		/// The field is only echoed and its text returned unchanged, so no typing reaches the
		/// caller as it would in Unity.
		/// </summary>
		public static string TextField(string text, params GUILayoutOption[] options) { Core.GuiLine("[" + text + "]"); return text; }
		internal static void Label(string text, params GUILayoutOption[] options) { Core.GuiLine(text); }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> _d = new Dictionary<string, object>();
		internal static bool _loaded = true;

		static Dictionary<string, object> D { get { if (!_loaded) { _loaded = true; Load(); } return _d; } }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return D.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static void SetInt(string key, int value) { D[key] = value; }
		public static void SetString(string key, string value) { D[key] = value ?? ""; }
		public static void Save() { Engine.SavePrefs(); }
		internal static string GetString(string key, string defaultValue) { object v; return D.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		internal static float GetFloat(string key, float defaultValue = 0f) { object v; return D.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		internal static void SetFloat(string key, float value) { D[key] = value; }
		internal static bool HasKey(string key) { return D.ContainsKey(key); }
		internal static void DeleteKey(string key) { D.Remove(key); }
		internal static void DeleteAll() { D.Clear(); }

		// file format: one entry a line, "i|f|s <TAB> key <TAB> value", with \t \n \\ escaped
		static string Esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unesc(string s)
		{
			var b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		internal static void Load()
		{
			_d.Clear();
			string f = Engine.PrefsFile;
			if (string.IsNullOrEmpty(f) || !File.Exists(f)) return;
			foreach (var line in File.ReadAllLines(f))
			{
				var p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = Unesc(p[1]);
				if (p[0] == "i") _d[k] = int.Parse(p[2], CultureInfo.InvariantCulture);
				else if (p[0] == "f") _d[k] = float.Parse(p[2], CultureInfo.InvariantCulture);
				else if (p[0] == "s") _d[k] = Unesc(p[2]);
			}
		}
		internal static void Write(string file)
		{
			var lines = new List<string>();
			var keys = new List<string>(D.Keys);
			keys.Sort(StringComparer.Ordinal);
			foreach (var k in keys)
			{
				object v = _d[k];
				if (v is int) lines.Add("i\t" + Esc(k) + "\t" + ((int)v).ToString(CultureInfo.InvariantCulture));
				else if (v is float) lines.Add("f\t" + Esc(k) + "\t" + ((float)v).ToString("R", CultureInfo.InvariantCulture));
				else lines.Add("s\t" + Esc(k) + "\t" + Esc((string)v));
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllLines(file, lines);
		}
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// isPlaying is always true and platform always Android, whatever the host system.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static void LoadLevel(string name) { Core.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string levelName) { var op = new AsyncOperation(); Core.RequestLoad(levelName, op); return op; }
		internal static string loadedLevelName { get { return Engine.LoadedScene; } }
		internal static bool isLoadingLevel { get { return Core.PendingLoad != null; } }
		internal static void Quit() { Engine.QuitRequested = true; }
		internal static void OpenURL(string url) { Core.Log("OpenURL " + url); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Core.LoadResource(path); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			var o = Core.LoadResource(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
	}

	public class ScriptableObject : Object
	{
		internal static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		internal static ScriptableObject CreateInstance(Type t)
		{
			var o = (ScriptableObject)Activator.CreateInstance(t, true);
			o._name = "";
			Core.CallPlain(o, "Awake");
			Core.CallPlain(o, "OnEnable");
			return o;
		}
	}

	public class TextAsset : Object
	{
		internal string _text = "";
		internal TextAsset() { }
		public string text { get { return _text; } }
	}

	public sealed class AudioClip : Object
	{
		internal float _length;
		internal AudioClip() { }
		internal float length { get { return _length; } }
	}

	public sealed class Mesh : Object
	{
		int[] _tris = new int[0];
		Vector2[] _uv = new Vector2[0];
		Vector3[] _verts = new Vector3[0];
		internal bool _optimized;
		public Mesh() { }
		public int[] triangles { get { return _tris; } set { _tris = value ?? new int[0]; } }
		public Vector2[] uv { get { return _uv; } set { _uv = value ?? new Vector2[0]; } }
		public Vector3[] vertices { get { return _verts; } set { _verts = value ?? new Vector3[0]; } }
		public void Optimize() { _optimized = true; }
		internal int vertexCount { get { return _verts.Length; } }
	}

	public class Texture : Object
	{
		int _w, _h;
		TextureWrapMode _wrap;
		internal Texture() { }
		public int width { get { return _w; } set { _w = value; } }
		public int height { get { return _h; } set { _h = value; } }
		public TextureWrapMode wrapMode { get { return _wrap; } set { _wrap = value; } }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }
		internal Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		Texture _tex;
		Vector2 _scale = new Vector2(1, 1);
		internal Material() { }
		internal Material(Material source) { _name = source._name; _tex = source._tex; _scale = source._scale; }
		public Texture mainTexture { get { return _tex; } set { _tex = value; } }
		public Vector2 mainTextureScale { get { return _scale; } set { _scale = value; } }
		internal static Material Blank() { return new Material { _name = "Default", _tex = new Texture2D(1, 1) { _name = "blank" } }; }
	}

	public class Renderer : Component
	{
		[SerializeField] internal Material[] _mats = new Material[0];
		[SerializeField] internal bool _ren = true;
		internal bool enabled { get { return _ren; } set { _ren = value; } }
		public Material sharedMaterial
		{
			get { if (_mats.Length == 0) _mats = new[] { Material.Blank() }; return _mats[0]; }
			set { if (_mats.Length == 0) _mats = new[] { value }; else _mats[0] = value; }
		}
		/// <summary>
		/// material returns the shared material itself; Unity gives each renderer its own copy on
		/// first access, so here a change shows on every renderer that shares it.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] sharedMaterials { get { return (Material[])_mats.Clone(); } set { _mats = value != null ? (Material[])value.Clone() : new Material[0]; } }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		[SerializeField] internal Mesh _mesh;
		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; } }
		internal Mesh mesh { get { return _mesh ?? (_mesh = new Mesh()); } set { _mesh = value; } }
	}

	public class ParticleEmitter : Component
	{
		[SerializeField] internal bool _emit = true;
		internal int _emitted;
		/// <summary>
		/// Emit only counts calls and spawns nothing; particleCount returns that total and never
		/// drops.
		/// </summary>
		public void Emit() { _emitted++; }
		internal bool emit { get { return _emit; } set { _emit = value; } }
		internal int particleCount { get { return _emitted; } }
	}

	public class Collider : Component
	{
		[SerializeField] internal bool _colOn = true;
		[SerializeField] internal bool _trigger;
		internal bool enabled { get { return _colOn; } set { _colOn = value; } }
		internal bool isTrigger { get { return _trigger; } set { _trigger = value; } }
		internal virtual bool Box(out Vector3 min, out Vector3 max) { min = max = transform.position; return false; }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] internal Vector3 _size = new Vector3(1, 1, 1);
		[SerializeField] internal Vector3 _center;
		public Vector3 size { get { return _size; } set { _size = value; } }
		internal Vector3 center { get { return _center; } set { _center = value; } }
		/// <summary>
		/// The box is aligned to the world axes and ignores the object's rotation, which Unity's
		/// BoxCollider follows.
		/// </summary>
		internal override bool Box(out Vector3 min, out Vector3 max)
		{
			Vector3 s = transform.lossyScale;
			Vector3 c = Vector3.Add(transform.position, Vector3.Scale(s, _center));
			Vector3 h = Vector3.Mul(Vector3.Scale(s, _size), 0.5f);
			h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
			min = Vector3.Sub(c, h); max = Vector3.Add(c, h);
			return true;
		}
	}

	public class Collision
	{
		GameObject _g;
		internal Collision(GameObject g) { _g = g; }
		public GameObject gameObject { get { return _g; } }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			var all = RaycastAll(ray, distance);
			hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
			return all.Length > 0;
		}
		public static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			var hits = new List<RaycastHit>();
			// Only colliders whose Box gives true, here BoxCollider, can be hit, and the results
			// are sorted nearest first; Unity returns RaycastAll hits in no set order.
			foreach (var g in Core.Subtrees(true))
				foreach (var c in g._comps)
				{
					var col = c as Collider;
					if (col == null || col._dead || !col._colOn) continue;
					Vector3 mn, mx;
					float t;
					if (col.Box(out mn, out mx) && Slab(ray, mn, mx, out t) && t <= distance)
						hits.Add(new RaycastHit { _collider = col, distance = t, point = ray.GetPoint(t) });
				}
			var arr = hits.ToArray();
			var keys = Array.ConvertAll(arr, h => h.distance);
			Array.Sort(keys, arr);
			return arr;
		}
		internal static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

		static bool Slab(Ray r, Vector3 mn, Vector3 mx, out float t)
		{
			float t0 = 0, t1 = float.PositiveInfinity;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] a = { mn.x, mn.y, mn.z }, b = { mx.x, mx.y, mx.z };
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < a[i] || o[i] > b[i]) return false; continue; }
				float u = (a[i] - o[i]) / d[i], v = (b[i] - o[i]) / d[i];
				if (u > v) { float w = u; u = v; v = w; }
				t0 = Math.Max(t0, u); t1 = Math.Min(t1, v);
				if (t0 > t1) return false;
			}
			// A ray that starts inside a box hits it at distance 0 here; Unity does not detect a
			// collider that the ray origin lies inside.
			t = t0;
			return true;
		}
	}

	// orthographic camera looking along +z; screen origin bottom left, as in Unity
	public class Camera : Behaviour
	{
		[SerializeField] internal float _size = 5f;
		[SerializeField] internal bool _ortho = true;
		[SerializeField] internal float _depth;
		public float orthographicSize { get { return _size; } set { _size = value; } }
		internal bool orthographic { get { return _ortho; } set { _ortho = value; } }
		internal float depth { get { return _depth; } set { _depth = value; } }
		internal float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }
		internal float pixelWidth { get { return Screen.width; } }
		internal float pixelHeight { get { return Screen.height; } }

		internal static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var g in Core.Subtrees(true))
					foreach (var c in g._comps)
					{
						var cam = c as Camera;
						if (cam == null || cam._dead || !cam._en) continue;
						if (g._tag == "MainCamera") return cam;
						if (first == null) first = cam;
					}
				// With no enabled camera tagged MainCamera this falls back to the first enabled
				// camera; Unity's Camera.main returns null then.
				return first;
			}
		}

		float Unit { get { return Screen.height > 0 ? 2f * _size / Screen.height : 1f; } }
		/// <summary>
		/// The mapping is always orthographic, looking along +z, even when orthographic is false or
		/// the camera is rotated, both of which Unity's conversions take into account.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * Unit, c.y + (position.y - Screen.height / 2f) * Unit, c.z + position.z);
		}
		internal Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3((position.x - c.x) / Unit + Screen.width / 2f, (position.y - c.y) / Unit + Screen.height / 2f, position.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 0));
			return new Ray(p, Vector3.forward);
		}
	}

	public class AudioSource : Behaviour, IShows
	{
		[SerializeField] internal AudioClip _clip;
		[SerializeField] internal float _volume = 1f, _pan = 1f, _minDist = 1f;
		[SerializeField] internal bool _mute, _playOnAwake = true, _loop;
		internal bool _playing;
		internal double _t;

		public AudioClip clip { get { return _clip; } set { _clip = value; } }
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
		public bool mute { get { return _mute; } set { _mute = value; } }
		public float panLevel { get { return _pan; } set { _pan = value; } }
		public float minDistance { get { return _minDist; } set { _minDist = value; } }
		public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }
		internal bool loop { get { return _loop; } set { _loop = value; } }
		internal bool isPlaying { get { return _playing; } }

		public void Play()
		{
			if (_clip == null || _go == null || !_go.activeInHierarchy || !_en) return;
			_playing = true; _t = 0;
			if (!Core.Audio.Contains(this)) Core.Audio.Add(this);
		}
		public void Stop() { _playing = false; Core.Audio.Remove(this); }
		internal void PlayOneShot(AudioClip c) { }
		internal void Tick(double dt)
		{
			if (!_playing || _clip == null || _clip._length <= 0 || _loop) return;
			_t += dt;
			if (_t >= _clip._length - 1e-6) Stop();
		}

		internal override void SiEnable() { if (_playOnAwake && _clip != null) Play(); }
		internal override void SiDisable() { Stop(); }
		internal override void SiDestroy() { Stop(); }
		string IShows.Show()
		{
			if (!_playing) return null;
			return "audio " + (_clip != null ? _clip.name : name) + (_mute ? " muted" : " playing");
		}
	}

	// legacy Animation: named clips with a length; a clip plays for its length, then stops and sends its events
	public class Animation : Behaviour
	{
		[SerializeField] internal List<LegacyClip> _clips = new List<LegacyClip>();
		internal LegacyClip _cur;
		internal double _t;
		internal int _next;
		// Unity's "Play Automatically": the first clip plays each time the component is enabled
		[SerializeField] internal bool playAutomatically;

		public bool isPlaying { get { return _cur != null; } }
		public bool IsPlaying(string name) { return _cur != null && _cur.name == name; }
		public bool Play(string animation)
		{
			var c = Clip(animation);
			if (c == null) { Core.Log("Warning: The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			if (_cur == c) return true;
			_cur = c; _t = 0; _next = 0;
			if (!Core.Anims.Contains(this)) Core.Anims.Add(this);
			return true;
		}
		internal bool Play() { return _clips.Count > 0 && Play(_clips[0].name); }
		public void Rewind(string name) { if (IsPlaying(name)) { _t = 0; _next = 0; } }
		internal void Stop() { _cur = null; Core.Anims.Remove(this); }
		internal void Stop(string name) { if (IsPlaying(name)) Stop(); }
		/// <summary>
		/// CrossFade switches at once with no blend, where Unity fades between the clips over time.
		/// </summary>
		internal bool CrossFade(string animation) { return Play(animation); }
		internal void AddClip(LegacyClip clip, string newName)
		{
			if (clip.name != newName) { clip = (LegacyClip)clip.SiCopy(); clip.name = newName; }
			_clips.RemoveAll(x => x == null || x.name == newName);
			_clips.Add(clip);
		}
		internal int GetClipCount() { return _clips.Count; }

		LegacyClip Clip(string n)
		{
			foreach (var x in _clips) if (x != null && x.name == n) return x;
			var c = Core.LoadResource(n) as LegacyClip;
			if (c != null) _clips.Add(c);
			return c;
		}

		internal void Tick(double dt)
		{
			if (_cur == null || _go == null || !_go.activeInHierarchy || !_en) return;
			var c = _cur;
			_t += dt;
			bool end = _t >= c._length - 1e-6;
			if (end) Stop();
			while (_next < c._events.Count && (end || c._events[_next].Value <= _t + 1e-6))
			{
				string ev = c._events[_next++].Key;
				if (!Core.Send(_go, ev, new object[0], false)) Core.Log("Error: AnimationEvent '" + ev + "' on animation '" + c.name + "' has no receiver!");
				if (_cur != c) break;
			}
		}
		internal override void SiEnable() { if (playAutomatically) Play(); }
		internal override void SiDestroy() { Stop(); }
	}

	public class AndroidJavaObject
	{
		internal string _class;
		internal AndroidJavaObject(string className, params object[] args) { _class = className; }
		public void Call(string methodName, params object[] args) { StandIn.Billing.Answer(methodName, args); }
		/// <summary>
		/// These generic calls reach no Java code and return defaults: an empty string, a new
		/// object of class java.lang.Object, or default(T).
		/// </summary>
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Default<ReturnType>(); }
		public FieldType GetStatic<FieldType>(string fieldName) { return Default<FieldType>(); }
		internal ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Default<ReturnType>(); }
		internal void CallStatic(string methodName, params object[] args) { }
		internal void Dispose() { }
		static T Default<T>()
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
			if (typeof(T) == typeof(string)) return (T)(object)"";
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public sealed class Ping
	{
		string _ip;
		public Ping(string address) { _ip = address; }
		/// <summary>
		/// The ping sends nothing and reports itself done at once with a time of 0.
		/// </summary>
		public bool isDone { get { return true; } }
		public int time { get { return 0; } }
		internal string ip { get { return _ip; } }
		public void DestroyPing() { }
	}
}
