// Stand-in for the PlayMaker visual state machine plug-in (Hutong Games), written for this port: it is
// NOT the plug-in's code. A PlayMakerFSM runs the graph named by its FsmName, read with
// Resources.Load(FsmName + ".fsm") as a TextAsset, i.e. from <ResourcesDir>/<FsmName>.fsm.txt:
//
//   # a comment; blank lines are skipped; words are separated by spaces
//   state NAME                 a state; the first one is the start state, entered when the FSM starts
//   EVENT -> STATE             a transition of the state above
//   SendMessage METHOD [ARG]   an enter action: SendMessage to the FSM's GameObject; ARG (the rest of
//                              the line) is a string when "quoted", else an int or a float if it
//                              parses as one, else a string
//   LoadLevel SCENE            an enter action: Application.LoadLevel(SCENE)
//   Wait SECONDS EVENT         an enter action: send EVENT after SECONDS, unless the state was left
//   SendEvent EVENT            an enter action: send EVENT to this FSM
//
// Entering a state runs its actions in order. Events sent meanwhile (by an action or by the code that
// an action called) are queued and handled after them, in order. An event with no transition in the
// active state is ignored. The FSM is IBusy while a Wait is pending. It shows `fsm NAME: STATE`.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		internal PlayMakerFSM owner;

		public void Event(string fsmEventName) { owner.SendEvent(fsmEventName); }
	}
}

public class PlayMakerFSM : MonoBehaviour, StandIn.IShows, StandIn.IBusy
{
	[SerializeField] internal string FsmName = "";

	class State
	{
		public string name;
		public List<string[]> actions = new List<string[]>();
		public Dictionary<string, string> next = new Dictionary<string, string>();
	}

	Dictionary<string, State> states;
	State cur;
	HutongGames.PlayMaker.Fsm fsm;
	readonly Queue<string> pending = new Queue<string>();
	readonly List<KeyValuePair<float, string>> waits = new List<KeyValuePair<float, string>>();
	bool running;

	public string ActiveStateName { get { Ensure(); return cur != null ? cur.name : ""; } }

	public HutongGames.PlayMaker.Fsm Fsm
	{
		get { if (fsm == null) fsm = new HutongGames.PlayMaker.Fsm { owner = this }; return fsm; }
	}

	bool StandIn.IBusy.Busy { get { return waits.Count > 0; } }

	string StandIn.IShows.Show() { return "fsm " + FsmName + ": " + (cur != null ? cur.name : ""); }

	public void SendEvent(string eventName)
	{
		Ensure();
		pending.Enqueue(eventName);
		Pump();
	}

	void Start() { Ensure(); }

	void Update()
	{
		for (int i = 0; i < waits.Count; i++)
		{
			waits[i] = new KeyValuePair<float, string>(waits[i].Key - Time.deltaTime, waits[i].Value);
			if (waits[i].Key > 1e-4f) continue; // margin: float sum of frame steps
			string e = waits[i].Value;
			waits.RemoveAt(i);
			SendEvent(e);
			return; // the state may have changed: the other waits are gone or wait for the next frame
		}
	}

	// Reads the graph and enters the start state, once.
	void Ensure()
	{
		if (states != null) return;
		states = new Dictionary<string, State>();
		TextAsset ta = Resources.Load(FsmName + ".fsm") as TextAsset;
		if (ta == null) { Debug.LogError("PlayMakerFSM: no graph " + FsmName + ".fsm.txt"); return; }
		State first = null, s = null;
		foreach (string raw in ta.text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			string[] w = line.Split(new[] { ' ', '\t' }, 3, System.StringSplitOptions.RemoveEmptyEntries);
			if (w[0] == "state")
			{
				s = new State { name = w[1] };
				states[s.name] = s;
				if (first == null) first = s;
			}
			else if (s == null) Debug.LogError("PlayMakerFSM " + FsmName + ": line before any state: " + line);
			else if (w.Length == 3 && w[1] == "->") s.next[w[0]] = w[2].Trim();
			else s.actions.Add(w);
		}
		if (first != null) { Enter(first); Pump(); }
	}

	void Pump()
	{
		if (running) return;
		running = true;
		try
		{
			while (pending.Count > 0 && this != null)
			{
				string e = pending.Dequeue();
				string to;
				if (e == null || cur == null || !cur.next.TryGetValue(e, out to)) continue; // ignored
				State s;
				if (states.TryGetValue(to, out s)) Enter(s);
				else Debug.LogError("PlayMakerFSM " + FsmName + ": no state " + to);
			}
		}
		finally { running = false; }
	}

	void Enter(State s)
	{
		bool outer = running;
		running = true;
		cur = s;
		waits.Clear();
		foreach (string[] a in s.actions)
		{
			if (this == null || cur != s) break;
			switch (a[0])
			{
				case "SendMessage":
					if (a.Length > 2) gameObject.SendMessage(a[1], Arg(a[2].Trim()));
					else gameObject.SendMessage(a[1]);
					break;
				case "LoadLevel": Application.LoadLevel(a[1]); break;
				case "Wait":
					waits.Add(new KeyValuePair<float, string>(float.Parse(a[1], CultureInfo.InvariantCulture), a[2].Trim()));
					break;
				case "SendEvent": pending.Enqueue(a[1]); break;
				default: Debug.LogError("PlayMakerFSM " + FsmName + ": unknown action " + a[0]); break;
			}
		}
		running = outer;
	}

	static object Arg(string s)
	{
		int i;
		float f;
		if (s.Length >= 2 && s.StartsWith("\"") && s.EndsWith("\"")) return s.Substring(1, s.Length - 2);
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return s;
	}
}
