// Stand-in for the EasyMotion2D plug-in (2D sprite animation), written for this port: it is NOT the
// plug-in's code. Only the names src/ uses. A SpriteAnimationClip is placeholder art (art.txt args:
// length in seconds, then event names, each `Name@time` or fired at the end). SpriteAnimation plays a
// clip for its length, sending each event by name to its GameObject (SendMessage) when its time comes;
// at the end it stops, then sends the end events. It is IBusy while a clip plays.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace EasyMotion2D
{
	public class SpriteAnimationClip : ScriptableObject, StandIn.IArt
	{
		internal float length;
		internal List<KeyValuePair<string, float>> events = new List<KeyValuePair<string, float>>();

		void StandIn.IArt.SetupArt(string name, string[] args)
		{
			this.name = name;
			length = args.Length > 0 ? float.Parse(args[0].Trim(), CultureInfo.InvariantCulture) : 0f;
			for (int i = 1; i < args.Length; i++)
			{
				if (args[i].Trim() == "") continue;
				string[] p = args[i].Trim().Split('@');
				float t = p.Length > 1 ? float.Parse(p[1], CultureInfo.InvariantCulture) : length;
				events.Add(new KeyValuePair<string, float>(p[0], t));
			}
			events = events.OrderBy(e => e.Value).ToList();
		}

		public static SpriteAnimationClip Duplicate(SpriteAnimationClip clip, bool deep)
		{
			if (clip == null) return null;
			SpriteAnimationClip c = new SpriteAnimationClip();
			c.name = clip.name;
			c.length = clip.length;
			c.events = new List<KeyValuePair<string, float>>(clip.events);
			return c;
		}
	}

	public class SpriteAnimation : MonoBehaviour, StandIn.IBusy
	{
		public SpriteAnimationClip clip;
		// the added clips and their names (serialized, so Instantiate and pools copy them)
		[SerializeField] List<string> names = new List<string>();
		[SerializeField] List<SpriteAnimationClip> clips = new List<SpriteAnimationClip>();
		SpriteAnimationClip playing;
		float time;
		int fired, gen;

		bool StandIn.IBusy.Busy { get { return playing != null; } }

		public void AddClip(SpriteAnimationClip clip, string newName)
		{
			int i = names.IndexOf(newName);
			if (i >= 0) { clips[i] = clip; return; }
			names.Add(newName);
			clips.Add(clip);
		}

		public void Clear() { Stop(); names.Clear(); clips.Clear(); }

		public bool Play() { return Begin(clip != null ? clip : clips.Count > 0 ? clips[0] : null); }

		public bool Play(string name)
		{
			int i = names.IndexOf(name);
			return i >= 0 && Begin(clips[i]);
		}

		public void Rewind() { time = 0; fired = 0; }

		public void Stop() { playing = null; gen++; }

		bool Begin(SpriteAnimationClip c)
		{
			if (c == null) return false;
			playing = c; time = 0; fired = 0; gen++;
			return true;
		}

		void Update()
		{
			SpriteAnimationClip c = playing;
			if (c == null) return;
			time += Time.deltaTime;
			int g = gen;
			if (time < c.length - 1e-4f) // the margin absorbs the float sum of frame steps
			{
				while (g == gen && this != null && fired < c.events.Count && c.events[fired].Value <= time + 1e-4f)
					gameObject.SendMessage(c.events[fired++].Key);
				return;
			}
			Stop();
			for (int i = fired; i < c.events.Count && this != null; i++)
				gameObject.SendMessage(c.events[i].Key);
		}
	}

	public class SpriteRenderer : MonoBehaviour
	{
		public int depth;
		public Vector2 localScale = new Vector2(1, 1);
	}

	public class BitmapFontTextRenderer : MonoBehaviour, StandIn.IShows
	{
		public string text;

		string StandIn.IShows.Show() { return string.IsNullOrEmpty(text) ? null : "label " + name + ": " + text; }
	}

	public class Camera2D : MonoBehaviour
	{
	}
}
