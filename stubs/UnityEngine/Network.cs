// Stand-in for Unity 3.x's legacy networking (Network, NetworkView, NetworkPlayer, NetworkViewID, BitStream,
// MasterServer, HostData and their enums): a single process with no remote peer. This peer is offline or the
// server (player "0"); Connect finds no server and fails; an RPC runs here when its target includes this peer
// and is dropped for other peers. The host may simulate players joining and leaving the server.
using System.Collections.Generic;

namespace UnityEngine {
	public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
	public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }
	public enum NetworkDisconnection { Disconnected = 19, LostConnection = 20 }
	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15, TooManyConnectedPlayers = 18, AlreadyConnectedToAnotherServer = -1 }

	public struct NetworkPlayer {
		internal int index;
		internal NetworkPlayer(int i) { index = i; }
		public override string ToString() { return index.ToString(); }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).index == index; }
		public override int GetHashCode() { return index; }
	}

	public struct NetworkViewID {
		internal int id;
		internal NetworkPlayer who;
		public static NetworkViewID unassigned { get { return new NetworkViewID(); } }
		public NetworkPlayer owner { get { return who; } }
		public bool isMine { get { return who == Network.player; } }
		public override string ToString() { return id == 0 ? "Unassigned" : "AllocatedID: " + id; }
		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
		public override bool Equals(object o) { return o is NetworkViewID && ((NetworkViewID)o).id == id; }
		public override int GetHashCode() { return id; }
	}

	/// <summary>
	/// Empty in this stub; Unity's NetworkMessageInfo carries the sender, timestamp and network
	/// view of the message.
	/// </summary>
	public struct NetworkMessageInfo { }

	// Values written while isWriting are read back in the same order once the stream is turned to reading.
	public class BitStream {
		List<object> values = new List<object>();
		int next;
		internal bool writing = true;
		public bool isWriting { get { return writing; } }
		public bool isReading { get { return !writing; } }
		void Pass<T>(ref T v) { if (writing) values.Add(v); else v = (T)values[next++]; }
		public void Serialize(ref char value) { Pass(ref value); }
		public void Serialize(ref float value, float maxDelta) { Pass(ref value); }
		public void Serialize(ref Vector3 value) { Pass(ref value); }
		public void Serialize(ref Vector3 value, float maxDelta) { Pass(ref value); }
	}

	public static class Network {
		static NetworkPeerType peer;
		static List<NetworkPlayer> players = new List<NetworkPlayer>();
		static int lastPlayer, lastViewID, listenPort;
		public static string incomingPassword = "";
		public static int maxConnections;
		public static float sendRate = 15;
		public static bool isMessageQueueRunning = true;

		internal static void Clear() {
			peer = NetworkPeerType.Disconnected;
			players.Clear();
			lastPlayer = lastViewID = listenPort = maxConnections = 0;
			incomingPassword = "";
			sendRate = 15;
			isMessageQueueRunning = true;
		}

		public static NetworkPeerType peerType { get { return peer; } }
		public static bool isServer { get { return peer == NetworkPeerType.Server; } }
		public static bool isClient { get { return peer == NetworkPeerType.Client; } }
		public static NetworkPlayer player { get { return new NetworkPlayer(0); } }
		public static NetworkPlayer[] connections { get { return players.ToArray(); } }
		internal static int port { get { return listenPort; } }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) {
			if (peer != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			peer = NetworkPeerType.Server;
			maxConnections = connections;
			Network.listenPort = listenPort;
			lastPlayer = 0;
			Messages.Broadcast("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string IP, int remotePort) { return Connect(IP, remotePort, ""); }
		public static NetworkConnectionError Connect(string IP, int remotePort, string password) {
			if (peer != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			// No server can be reached from here: the attempt fails at once.
			Host.Print("Failed to connect to " + IP + ":" + remotePort);
			// Scripts receive OnFailedToConnect before Connect returns; Unity reports the failure
			// on a later frame, once the attempt has timed out.
			Messages.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			return NetworkConnectionError.NoError;
		}
		public static NetworkConnectionError Connect(HostData hostData) { return Connect(hostData, ""); }
		public static NetworkConnectionError Connect(HostData hostData, string password) {
			string ip = hostData == null || hostData.ip == null || hostData.ip.Length == 0 ? "" : hostData.ip[0];
			return Connect(ip, hostData == null ? 0 : hostData.port, password);
		}

		public static void Disconnect() {
			if (peer == NetworkPeerType.Disconnected) return;
			Messages.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
			peer = NetworkPeerType.Disconnected;
			players.Clear();
		}

		public static NetworkViewID AllocateViewID() {
			NetworkViewID v = new NetworkViewID();
			v.id = ++lastViewID;
			v.who = player;
			return v;
		}

		public static void Destroy(GameObject gameObject) { Object.Destroy(gameObject); }
		public static void DestroyPlayerObjects(NetworkPlayer playerID) {
			foreach (GameObject g in GameObject.all.ToArray()) {
				NetworkView v = g.GetComponent<NetworkView>();
				if (v != null && v.viewID != NetworkViewID.unassigned && v.owner == playerID) Object.Destroy(g);
			}
		}
		// Nothing is buffered for remote peers here.
		public static void RemoveRPCs(NetworkPlayer playerID) { }
		/// <summary>
		/// Always 0 in this stub; Unity returns the average ping to that player in milliseconds.
		/// </summary>
		public static int GetAveragePing(NetworkPlayer player) { return 0; }

		internal static bool Join(out NetworkPlayer p) {
			p = new NetworkPlayer(lastPlayer + 1);
			if (players.Count >= maxConnections) return false;
			lastPlayer++;
			players.Add(p);
			return true;
		}
		internal static bool Leave(int index) { return players.Remove(new NetworkPlayer(index)); }
	}

	public sealed class NetworkView : Behaviour {
		public Component observed;
		public NetworkViewID viewID;
		List<int> hidden = new List<int>();

		public NetworkPlayer owner { get { return viewID.owner; } }

		public bool SetScope(NetworkPlayer player, bool relevancy) {
			bool was = !hidden.Contains(player.index);
			hidden.Remove(player.index);
			if (!relevancy) hidden.Add(player.index);
			return was;
		}

		public static NetworkView Find(NetworkViewID viewID) {
			foreach (GameObject g in GameObject.all)
				foreach (Component c in g.components)
					if (c is NetworkView && c && ((NetworkView)c).viewID == viewID) return (NetworkView)c;
			return null;
		}

		public void RPC(string name, RPCMode mode, params object[] args) {
			// Buffered modes are not stored, so a player added later with PlayerJoin gets none of
			// these calls; Unity replays buffered RPCs to each player that connects afterwards.
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer))
				Messages.SendAll(gameObject, name, args);
		}
		public void RPC(string name, NetworkPlayer target, params object[] args) {
			if (target == Network.player) Messages.SendAll(gameObject, name, args);
		}
	}

	public class HostData {
		public string gameType = "";
		public string gameName = "";
		public string comment = "";
		public string[] ip = new string[0];
		public int port;
		public int connectedPlayers;
		public int playerLimit;
		public bool passwordProtected;
	}

	// The master server's list holds the games registered in this process.
	public static class MasterServer {
		static List<HostData> hosts = new List<HostData>();
		static HostData[] received = new HostData[0];

		internal static void Clear() { hosts.Clear(); received = new HostData[0]; }

		public static void RegisterHost(string gameTypeName, string gameName, string comment) {
			if (!Network.isServer) { Host.Print("It's not possible to register a host until it is running."); return; }
			HostData h = hosts.Find(x => x.gameType == gameTypeName && x.gameName == gameName);
			if (h == null) hosts.Add(h = new HostData());
			h.gameType = gameTypeName;
			h.gameName = gameName;
			h.comment = comment;
			h.ip = new string[] { "127.0.0.1" };
			h.port = Network.port;
			h.connectedPlayers = Network.connections.Length + 1;
			h.playerLimit = Network.maxConnections + 1;
			h.passwordProtected = Network.incomingPassword != "";
		}
		/// <summary>
		/// The list is filled at once from the hosts registered in this process; in Unity the
		/// request goes to the master server, and PollHostList stays empty until its answer
		/// arrives.
		/// </summary>
		public static void RequestHostList(string gameTypeName) { received = hosts.FindAll(x => x.gameType == gameTypeName).ToArray(); }
		public static HostData[] PollHostList() { return received; }
		public static void ClearHostList() { received = new HostData[0]; }
	}

	public static partial class Host {
		public static void PlayerJoin() {
			NetworkPlayer p;
			if (!Network.isServer) Print("PlayerJoin: this peer is not a server.");
			else if (!Network.Join(out p)) Print("PlayerJoin: the server is full.");
			else UnityEngine.Messages.Broadcast("OnPlayerConnected", p);
		}
		public static void PlayerLeave(int player) {
			if (!Network.Leave(player)) Print("PlayerLeave: no player " + player + " is connected.");
			else UnityEngine.Messages.Broadcast("OnPlayerDisconnected", new NetworkPlayer(player));
		}
		static partial void ResetNetwork() { Network.Clear(); MasterServer.Clear(); }
	}
}
