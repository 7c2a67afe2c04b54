// Stand-in for ex2D (exDev), 1.x API: only the members the game calls.
// This is NOT the real plug-in: it is a small stand-in written for this port from how src/ calls it.
// Sprites keep their atlas and sprite name (shown by `show`), sprite fonts their text and colours.
using System.Collections.Generic;
using UnityEngine;
using StandIn;

// A sprite atlas: here just the list of sprite names it holds. Any name asked for is added, so every
// sprite name the game uses resolves.
public class exAtlas : ScriptableObject
{
	internal readonly List<string> names = new List<string>();

	static readonly Dictionary<string, exAtlas> byName = new Dictionary<string, exAtlas>();

	internal static exAtlas Named(string name)
	{
		exAtlas a;
		if (!byName.TryGetValue(name, out a)) byName[name] = a = new exAtlas { name = name };
		return a;
	}

	public int GetIndexByName(string name)
	{
		int i = names.IndexOf(name);
		if (i < 0) { names.Add(name); i = names.Count - 1; }
		return i;
	}

	internal string NameAt(int index) { return index >= 0 && index < names.Count ? names[index] : null; }
}

// Base of the ex2D planes (sprites, fonts, borders): a size.
public class exPlane : MonoBehaviour
{
	[SerializeField] float width_, height_;

	public float width { get { return width_; } set { width_ = value; } }
	public float height { get { return height_; } set { height_ = value; } }
}

public class exSprite : exPlane, IShows
{
	public string textureGUID;
	[SerializeField] exAtlas atlas_;
	[SerializeField] internal int index = -1;
	[SerializeField] internal string spriteName;

	public exAtlas atlas { get { return atlas_ ?? (atlas_ = new exAtlas()); } internal set { atlas_ = value; } }

	public void SetSprite(exAtlas atlas, int index)
	{
		atlas_ = atlas;
		this.index = index;
		spriteName = atlas == null ? null : atlas.NameAt(index);
	}

	public exSpriteAnimation spanim
	{
		get { return GetComponent<exSpriteAnimation>() ?? gameObject.AddComponent<exSpriteAnimation>(); }
	}

	string IShows.Show() { return spriteName; }
}

// Frame animations of an exSprite; the clips are art that is not here, so Play records the name.
public class exSpriteAnimation : MonoBehaviour
{
	internal string playing;

	public void Play(string name) { playing = name; }
}

public class exSpriteFont : exPlane, IShows
{
	[SerializeField] string text_;
	[SerializeField] Color top = Color.white, bot = Color.white;

	public string text { get { return text_; } set { text_ = value; } }
	public Color topColor { get { return top; } set { top = value; } }
	public Color botColor { get { return bot; } set { bot = value; } }

	string IShows.Show() { return string.IsNullOrEmpty(text) ? null : text; }
}

public class exSpriteBorder : exPlane
{
}

namespace StandIn
{
	public static partial class Ui
	{
		/// <summary>Gives a sprite its atlas (shared by name) and, when given, the sprite it shows.</summary>
		public static void SetSprite(Component sprite, string atlasName, string spriteName = null)
		{
			var s = sprite as exSprite ?? sprite.GetComponent<exSprite>();
			s.atlas = exAtlas.Named(atlasName);
			if (spriteName != null) s.SetSprite(s.atlas, s.atlas.GetIndexByName(spriteName));
		}

		/// <summary>The sprite name an exSprite shows (null when none).</summary>
		public static string SpriteName(Component sprite)
		{
			var s = sprite as exSprite ?? sprite.GetComponent<exSprite>();
			return s.spriteName;
		}

		/// <summary>The animation an exSpriteAnimation was last told to play.</summary>
		public static string Playing(Component anim)
		{
			var a = anim as exSpriteAnimation ?? anim.GetComponent<exSpriteAnimation>();
			return a == null ? null : a.playing;
		}
	}
}
