// STAND-IN for Photon Unity Networking (early PUN 1.x, with PhotonViewID) and the game's custom Photon
// server. This is not PUN: it is a small in-process stand-in written from how src/ calls it. One lobby
// and its rooms live in this process; nothing connects anywhere. Server answers and callbacks arrive a
// frame later (StandIn.Engine.OnFrame) while isMessageQueueRunning, and reach every active component
// through StandIn.Engine.Broadcast, as PUN's callbacks do. The custom operations (210 login, 209 player
// data, 199/198 leaderboards, 245 battle result) are answered from a table of players that the stand-in
// fills from the logins and results it receives (StandIn.PhotonServer).
// PhotonTargets, DisconnectCause and the other PUN-side enums are the project's own (src/).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	// Only has to exist for `using ExitGames.Client.Photon;` (Campaign.cs, JoinType.cs). No Hashtable here:
	// the PUN calls in src take System.Collections.Hashtable.
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public class ServerSettings
{
	public string ServerAddress = "127.0.0.1";
}

public class PhotonViewID
{
	readonly int id;
	internal PhotonPlayer owner;
	internal PhotonViewID(int id, PhotonPlayer owner) { this.id = id; this.owner = owner; }
	public int ID { get { return id; } }
	public override string ToString() { return "View " + id; }
}

public class PhotonPlayer
{
	internal int ID = -1;
	internal string name = "";
	public bool isMasterClient
	{
		get { Room r = PhotonNetwork.room; return r != null && r.players.Count > 0 && r.players[0] == this; }
	}
	public override string ToString() { return "#" + ID.ToString("00") + " '" + name + "'"; }
}

public class PhotonMessageInfo
{
	internal PhotonPlayer sender;
	internal PhotonView photonView;
	internal float timestamp;
	internal PhotonMessageInfo(PhotonPlayer sender, PhotonView view) { this.sender = sender; photonView = view; timestamp = Time.time; }
}

public class RoomInfo
{
	internal string name;
	internal Hashtable properties = new Hashtable();
	internal string[] propsListedInLobby;
	internal bool visible = true;
	internal int maxPlayers;
	internal List<PhotonPlayer> players = new List<PhotonPlayer>();
	bool isOpen = true;

	public Hashtable customProperties { get { return properties; } }
	public bool open { get { return isOpen; } set { isOpen = value; } }
	public int playerCount { get { return players.Count; } }
}

public class Room : RoomInfo
{
}

public class NetworkingPeer
{
	// The custom operations of the game's server plug-in; the answer arrives as a callback by name.
	public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
	{
		return StandIn.PhotonServer.Operation(customOpCode, customOpParameters);
	}
}

public static class PhotonNetwork
{
	public static ServerSettings PhotonServerSettings = new ServerSettings();

	internal enum State { Disconnected, Connecting, Connected }
	internal static State state;
	internal static bool inLobby;
	internal static Room currentRoom;
	internal static PhotonPlayer localPlayer = new PhotonPlayer();
	internal static int lastViewID;
	static readonly NetworkingPeer peer = new NetworkingPeer();

	public static bool autoJoinLobby { get; set; } = true;
	public static bool isMessageQueueRunning { get; set; } = true;
	public static bool connected { get { return state == State.Connected; } }
	public static PhotonPlayer player { get { return localPlayer; } }
	public static Room room { get { return currentRoom; } }
	public static string playerName { get { return localPlayer.name; } set { localPlayer.name = value ?? ""; } }
	internal static PhotonPlayer[] playerList { get { return currentRoom != null ? currentRoom.players.ToArray() : new PhotonPlayer[0]; } }

	public static NetworkingPeer GetPeer() { return peer; }

	public static void ConnectUsingSettings(string gameVersion)
	{
		if (state != State.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings() failed: already connected or connecting.");
			return;
		}
		state = State.Connecting;
		StandIn.PhotonServer.Later(() =>
		{
			state = State.Connected;
			StandIn.Engine.Broadcast("OnConnectedToPhoton");
			if (autoJoinLobby)
				StandIn.PhotonServer.Later(JoinedLobby);
		});
	}

	static void JoinedLobby()
	{
		inLobby = true;
		StandIn.Engine.Broadcast("OnJoinedLobby");
	}

	public static void Disconnect()
	{
		if (state == State.Disconnected)
			return;
		StandIn.PhotonServer.DropPending();
		LeaveCurrentRoom();
		inLobby = false;
		state = State.Disconnected;
		StandIn.PhotonServer.Later(() => StandIn.Engine.Broadcast("OnDisconnectedFromPhoton"));
	}

	// Rooms in the lobby that clients may see.
	public static RoomInfo[] GetRoomList()
	{
		if (!connected)
			return new RoomInfo[0];
		return StandIn.PhotonServer.rooms.Where(r => r.visible).ToArray<RoomInfo>();
	}

	static bool CanChangeRoom(string op)
	{
		if (connected && currentRoom == null)
			return true;
		Debug.LogError(op + " failed: " + (connected ? "already in a room." : "not connected."));
		return false;
	}

	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!CanChangeRoom("CreateRoom"))
			return;
		StandIn.PhotonServer.Later(() =>
		{
			string name = string.IsNullOrEmpty(roomName) ? "Room" + (++StandIn.PhotonServer.roomCounter) : roomName;
			if (currentRoom != null || StandIn.PhotonServer.rooms.Any(r => r.name == name))
			{
				StandIn.Engine.Broadcast("OnPhotonCreateRoomFailed");
				return;
			}
			Room created = new Room { name = name, visible = isVisible, open = isOpen, maxPlayers = maxPlayers, propsListedInLobby = propsToListInLobby };
			if (customRoomProperties != null)
				foreach (DictionaryEntry e in customRoomProperties)
					created.properties[e.Key] = e.Value;
			StandIn.PhotonServer.rooms.Add(created);
			Enter(created);
			StandIn.Engine.Broadcast("OnCreatedRoom");
			StandIn.Engine.Broadcast("OnJoinedRoom");
		});
	}

	// Joins an open room that is not full and whose properties hold every expected key and value.
	public static void JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!CanChangeRoom("JoinRandomRoom"))
			return;
		StandIn.PhotonServer.Later(() =>
		{
			Room found = currentRoom != null ? null : StandIn.PhotonServer.rooms.FirstOrDefault(r =>
				r.open && r.visible && (r.maxPlayers <= 0 || r.playerCount < r.maxPlayers)
				&& (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers)
				&& (expectedCustomRoomProperties == null || expectedCustomRoomProperties.Cast<DictionaryEntry>()
					.All(e => r.properties.ContainsKey(e.Key) && Equals(r.properties[e.Key], e.Value))));
			if (found == null)
			{
				StandIn.Engine.Broadcast("OnPhotonRandomJoinFailed");
				return;
			}
			Enter(found);
			StandIn.Engine.Broadcast("OnJoinedRoom");
		});
	}

	static void Enter(Room r)
	{
		localPlayer.ID = r.players.Count == 0 ? 1 : r.players.Max(p => p.ID) + 1;
		r.players.Add(localPlayer);
		currentRoom = r;
		inLobby = false;
	}

	// The last player out closes the room, as the server does.
	internal static void LeaveCurrentRoom()
	{
		if (currentRoom == null)
			return;
		currentRoom.players.Remove(localPlayer);
		if (currentRoom.players.Count == 0)
			StandIn.PhotonServer.rooms.Remove(currentRoom);
		currentRoom = null;
		localPlayer.ID = -1;
	}

	public static void LeaveRoom()
	{
		if (currentRoom == null)
		{
			Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
			return;
		}
		LeaveCurrentRoom();
		StandIn.PhotonServer.Later(() =>
		{
			StandIn.Engine.Broadcast("OnLeftRoom");
			if (autoJoinLobby)
				StandIn.PhotonServer.Later(JoinedLobby);
		});
	}

	public static PhotonViewID AllocateViewID()
	{
		return new PhotonViewID(++lastViewID, localPlayer);
	}

	// Nothing is buffered on the way out: the in-process server has already seen every operation.
	public static void SendOutgoingCommands()
	{
	}
}

public class PhotonView : Photon.MonoBehaviour
{
	internal static readonly List<PhotonView> views = new List<PhotonView>();
	PhotonViewID id;

	public PhotonViewID viewID
	{
		get { return id; }
		set { id = value; Register(); }
	}

	internal PhotonPlayer owner { get { return id != null ? id.owner : null; } }
	internal bool isMine { get { return owner == null || owner == PhotonNetwork.player; } }

	void Awake() { Register(); }
	void OnDestroy() { views.Remove(this); }
	void Register() { if (!views.Contains(this)) views.Add(this); }

	public static PhotonView Find(int viewID)
	{
		views.RemoveAll(v => v == null);
		return views.FirstOrDefault(v => v.id != null && v.id.ID == viewID);
	}

	// All (and AllBuffered, and MasterClient when this client is the master) run the method here at once,
	// by name, on every component of this GameObject. Others reach nobody: the room holds no other client,
	// so nothing buffered is ever handed to one either.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (PhotonNetwork.room == null)
		{
			Debug.LogWarning("RPC " + methodName + " dropped: not in a room.");
			return;
		}
		bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered
			|| (target == PhotonTargets.MasterClient && PhotonNetwork.player.isMasterClient);
		if (local)
			ExecuteRPC(methodName, parameters ?? new object[0]);
	}

	internal void ExecuteRPC(string methodName, object[] args)
	{
		PhotonMessageInfo info = new PhotonMessageInfo(PhotonNetwork.player, this);
		bool found = false;
		foreach (UnityEngine.MonoBehaviour c in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
		{
			if (c == null)
				continue;
			MethodInfo best = null;
			object[] call = null;
			for (Type t = c.GetType(); t != null && best == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == methodName).OrderBy(m => IsRPC(m) ? 0 : 1))
				{
					object[] a = Fit(m.GetParameters(), args, info);
					if (a != null) { best = m; call = a; break; }
				}
			}
			if (best == null)
				continue;
			found = true;
			best.Invoke(c, BindingFlags.DoNotWrapExceptions, null, call, null);
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + (id != null ? id.ID : 0) + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s).");
	}

	static bool IsRPC(MethodInfo m)
	{
		return m.GetCustomAttributes(true).Any(a => a.GetType().Name == "RPC" || a.GetType().Name == "RPCAttribute");
	}

	// The arguments as the method takes them, with the PhotonMessageInfo added when it asks for one last.
	static object[] Fit(ParameterInfo[] ps, object[] args, PhotonMessageInfo info)
	{
		bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
		if (ps.Length != args.Length && !withInfo)
			return null;
		for (int i = 0; i < args.Length; i++)
		{
			Type p = ps[i].ParameterType;
			if (args[i] == null ? (p.IsValueType && Nullable.GetUnderlyingType(p) == null) : !p.IsInstanceOfType(args[i]))
				return null;
		}
		return withInfo ? args.Concat(new object[] { info }).ToArray() : args;
	}
}

namespace StandIn
{
	/// <summary>The in-process Photon server: the lobby's rooms, the message queue, the table of players.</summary>
	public static class PhotonServer
	{
		internal class Player
		{
			internal int id;
			internal string name;
			internal List<KeyValuePair<DateTime, bool>> results = new List<KeyValuePair<DateTime, bool>>();
		}

		internal static readonly List<Room> rooms = new List<Room>();
		internal static readonly List<Player> players = new List<Player>();
		internal static int roomCounter;
		static readonly Queue<Action> pending = new Queue<Action>();

		// Score per battle: what the game awards for it (VictoryResult: 1000 for a win, 100 for a loss).
		internal const int WinScore = 1000, LossScore = 100;

		/// <summary>For tests: disconnect without callbacks, empty the lobby, the queue and the table of players.</summary>
		public static void Reset()
		{
			pending.Clear();
			rooms.Clear();
			players.Clear();
			roomCounter = 0;
			PhotonNetwork.state = PhotonNetwork.State.Disconnected;
			PhotonNetwork.inLobby = false;
			PhotonNetwork.currentRoom = null;
			PhotonNetwork.localPlayer = new PhotonPlayer();
			PhotonNetwork.lastViewID = 0;
			PhotonNetwork.autoJoinLobby = true;
			PhotonNetwork.isMessageQueueRunning = true;
			PhotonView.views.Clear();
		}

		// An answer from the server: delivered on a later frame, while the message queue runs.
		internal static void Later(Action a)
		{
			pending.Enqueue(a);
			Engine.OnFrame -= Pump;
			Engine.OnFrame += Pump;
		}

		internal static void DropPending() { pending.Clear(); }

		/// <summary>For tests: the server drops this client (out of its room and the lobby); OnConnectionFail
		/// and OnDisconnectedFromPhoton follow, as for a lost connection.</summary>
		public static void DropConnection()
		{
			if (PhotonNetwork.state == PhotonNetwork.State.Disconnected)
				return;
			pending.Clear();
			PhotonNetwork.LeaveCurrentRoom();
			PhotonNetwork.inLobby = false;
			PhotonNetwork.state = PhotonNetwork.State.Disconnected;
			Later(() =>
			{
				Engine.Broadcast("OnConnectionFail", DisconnectCause.DisconnectByServer);
				Engine.Broadcast("OnDisconnectedFromPhoton");
			});
		}

		static void Pump()
		{
			for (int n = pending.Count; n > 0 && pending.Count > 0 && PhotonNetwork.isMessageQueueRunning; n--)
				pending.Dequeue()();
			if (pending.Count == 0)
				Engine.OnFrame -= Pump;
		}

		static int Int(Dictionary<byte, object> p, byte key)
		{
			object v;
			return p != null && p.TryGetValue(key, out v) && v != null ? Convert.ToInt32(v) : 0;
		}

		static Hashtable Row(Player p, DateTime since)
		{
			int win = p.results.Count(r => r.Key >= since && r.Value), lost = p.results.Count(r => r.Key >= since && !r.Value);
			return new Hashtable { { "name", p.name }, { "win", win }, { "lost", lost }, { "score", win * WinScore + lost * LossScore } };
		}

		// Best score first, then most wins, then name; a days window counts only players who fought in it.
		static ArrayList Board(int num, int days)
		{
			DateTime since = days > 0 ? DateTime.UtcNow.AddDays(-days) : DateTime.MinValue;
			IEnumerable<Hashtable> rows = players.Where(p => days <= 0 || p.results.Any(r => r.Key >= since)).Select(p => Row(p, since))
				.OrderByDescending(r => (int)r["score"]).ThenByDescending(r => (int)r["win"]).ThenBy(r => (string)r["name"], StringComparer.Ordinal);
			return new ArrayList(rows.Take(Math.Max(num, 0)).ToArray());
		}

		internal static bool Operation(byte op, Dictionary<byte, object> p)
		{
			if (!PhotonNetwork.connected)
				return false;
			Dictionary<byte, object> answer = new Dictionary<byte, object>();
			string callback = null;
			switch (op)
			{
				case 210: // login: the player with that name, or a new one
					string name = p != null && p.ContainsKey(205) ? p[205] as string ?? "" : "";
					Player me = players.FirstOrDefault(x => x.name == name);
					if (me == null)
						players.Add(me = new Player { id = players.Count + 1, name = name });
					answer[204] = me.id;
					answer[205] = me.name;
					callback = "OnLoginPlayer";
					break;
				case 209: // player data
					int id = Int(p, 204);
					Player who = players.FirstOrDefault(x => x.id == id);
					Hashtable row = who != null ? Row(who, DateTime.MinValue) : new Hashtable { { "win", 0 }, { "lost", 0 }, { "score", 0 } };
					answer[204] = id;
					answer[202] = row["win"];
					answer[201] = row["lost"];
					answer[203] = row["score"];
					callback = "OnRecvPlayerData";
					break;
				case 199: // leaderboard
					answer[185] = Board(Int(p, 189), 0);
					callback = "OnRecvLeadBoard";
					break;
				case 198: // leaderboard over the last days
					answer[185] = Board(Int(p, 189), Int(p, 188));
					callback = "OnRecvLeadBoardDays";
					break;
				case 245: // battle result: recorded, not answered
					int pid = Int(p, 204);
					Player fought = players.FirstOrDefault(x => x.id == pid);
					if (fought != null && p.ContainsKey(199))
						fought.results.Add(new KeyValuePair<DateTime, bool>(DateTime.UtcNow, Convert.ToBoolean(p[199])));
					break;
				default:
					Debug.LogWarning("Photon server: unknown operation " + op);
					break;
			}
			if (callback != null)
				Later(() => Engine.Broadcast(callback, answer));
			return true;
		}
	}
}
