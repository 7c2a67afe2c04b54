// The start: boots the game on the stand-in engine as the Unity player would, then reads commands
// from standard input, one a line, and prints what the screen shows after each (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using StandIn;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "Logo", prefs = null;
		int? seed = null;
		for (int i = 0; i < args.Length; i += 2)
		{
			int n;
			string v = i + 1 < args.Length ? args[i + 1] : null;
			if (v != null && args[i] == "--scene") scene = v;
			else if (v != null && args[i] == "--prefs") prefs = v;
			else if (v != null && args[i] == "--seed" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) seed = n;
			else { Console.Error.WriteLine("usage: host [--scene NAME] [--prefs FILE] [--seed N]"); return 2; }
		}
		var host = Commands.Boot(scene, prefs, seed);
		Print(Engine.Show());
		string line;
		while (!host.Done && (line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected && line.Trim() != "") Console.WriteLine("> " + line.Trim());
			Print(host.Run(line));
		}
		Commands.Quit();
		return 0;
	}

	static void Print(List<string> lines) { foreach (var l in lines) Console.WriteLine(l); }
}

/// <summary>The command runner: boot, then one command line at a time; each returns what `show` prints.</summary>
public class Commands
{
	public bool Done;

	/// <summary>What the missing logo scene and the Unity player did: string table, runtime flags, first scene, one frame.</summary>
	public static Commands Boot(string scene = "Logo", string prefs = null, int? seed = null)
	{
		MenuScenes.Register();
		if (prefs != null) Engine.PrefsFile = prefs;
		if (seed.HasValue) Engine.Seed(seed.Value);
		if (!StringTable.Inited && scene != "UnitTest") StringTable.InitString(); // TestManager inits its own
		rgGameRunTimeData.Startup();
		rgGameRunTimeData.SetGameTimes(); // the run count the logo scene kept: a later start reads the saved flags back
		Engine.LoadScene(scene);
		Engine.Frame();
		return new Commands();
	}

	/// <summary>What the player does on quitting: every object is destroyed (rgGameRunTimeData writes its flags), then the prefs are saved.</summary>
	public static void Quit()
	{
		foreach (var g in Core.Roots.ToArray()) UnityEngine.Object.Destroy(g);
		Engine.SavePrefs();
	}

	/// <summary>Runs one command line (tap, map, drag, swipe, pinch, gui, key, wait, show, quit) and returns the screen.</summary>
	public List<string> Run(string line)
	{
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return new List<string>();
		string rest = line.Trim().Substring(w[0].Length).Trim();
		try
		{
			switch (w[0])
			{
				case "tap":
					int n = 1;
					if (w.Length > 2 && int.TryParse(w[w.Length - 1], out n)) rest = rest.Substring(0, rest.LastIndexOf(' ')).Trim();
					else n = 1;
					var found = Ui.Controls(rest);
					if (n < 1 || n > found.Count) Debug.LogWarning("no active control " + rest + (n > 1 ? " " + n : ""));
					else if (!Ui.Tap(found[n - 1])) Debug.LogWarning("tap ignored: " + rest + (Ui.InputLocked ? " (input locked)" : " (disabled)"));
					Settle();
					break;
				case "map": Map(Int(w, 1), Int(w, 2)); Settle(); break;
				case "drag": Gestures.Drag(Num(w, 1), Num(w, 2)); Settle(); break;
				case "swipe": Gestures.Swipe(Num(w, 1), Num(w, 2)); Settle(); break;
				case "pinch": Gestures.Pinch(Num(w, 1)); Settle(); break;
				case "gui": Engine.PressGui(rest); Engine.Frame(); break;
				case "key":
					StandIn.KeyCode k;
					if (!Enum.TryParse(rest, true, out k)) throw new FormatException();
					Engine.PressKey(k);
					if (k == StandIn.KeyCode.Escape) Engine.Broadcast("OnBackSpaceDeal"); // the Android back key: the native side sends this (eGameNetBehaviour)
					Engine.Frame();
					break;
				case "wait":
					if (w.Length > 1) Engine.Run(Num(w, 1));
					else if (!Settle(60)) Debug.LogWarning("still busy after 60 s");
					break;
				case "show": break;
				case "quit": Done = true; break;
				default: Debug.LogWarning("unknown command: " + w[0]); break;
			}
		}
		catch (FormatException) { Debug.LogWarning("bad command: " + line.Trim()); }
		catch (Exception e) { Core.LogEx(e); } // as Unity logs an exception thrown by a handler and goes on
		if (Engine.QuitRequested) Done = true;
		return Engine.Show();
	}

	// Runs frames until the screen has settled: nothing busy (coroutine, Invoke, clip, tween, load) for
	// 3 frames in a row, as code that polls in Update (a clip that ended, a full bar) acts a frame later.
	public static bool Settle(float maxSeconds = 10)
	{
		int idle = 0, left = (int)(maxSeconds * 30);
		while (idle < 3 && left-- > 0) { Engine.Frame(); idle = Engine.Busy ? 0 : idle + 1; }
		return idle >= 3;
	}

	// a finger on hex x,y: the hex centre as the game places it (TitleMap), to screen through the map camera,
	// delivered to the control hit there (a unit, or the map's touch control, so TitleMapClick.ClickScreen
	// does the hex lookup itself)
	static void Map(int x, int y)
	{
		TitleMapClick map = TitleMapClick.GetIt();
		if (map == null || map.TouchScreen == null) { Debug.LogWarning("no map here"); return; }
		var xy = new TitleMap.PolyXY { x = x, y = y };
		if (!TitleMap.A.ContainsKey(x.ToString()) || !TitleMap.B.ContainsKey(y.ToString())) { Debug.LogWarning("no hex " + xy.Key()); return; }
		InGameUI ui = InGameUI.GetIt();
		GameCamera gc = ui != null ? ui.GetGameMoveCam() : null;
		Camera cam = gc != null ? gc.camera : null;
		if (cam == null) { Debug.LogWarning("no map camera"); return; }
		Vector3 screen = cam.WorldToScreenPoint(xy.Pos());
		// the finger lands on the nearest control there (a unit stands in front of the map), else on the map
		GameObject hit = map.TouchScreen.gameObject;
		foreach (RaycastHit h in Physics.RaycastAll(cam.ScreenPointToRay(screen), float.PositiveInfinity))
			if (h.transform.GetComponent<AutoSpriteControlBase>() != null) { hit = h.transform.gameObject; break; }
		if (!Ui.Tap(hit, screen, cam)) Debug.LogWarning("map tap ignored");
	}

	static int Int(string[] w, int i) { return (int)Num(w, i); }
	static float Num(string[] w, int i)
	{
		float f;
		if (i >= w.Length || !float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) throw new FormatException();
		return f;
	}
}
