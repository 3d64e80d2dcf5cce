// Stand-in for an outside networking helper (master-server registration and joining a listed game):
// SP is the one instance; it registers this server under the game's type and connects to a listed host.
using UnityEngine;

public class MultiplayerFunctions {
	static MultiplayerFunctions sp;
	public static MultiplayerFunctions SP { get { if (sp == null) sp = new MultiplayerFunctions(); return sp; } }

	public string gameType = "SpaceShooter";

	public void RegisterHost(string title, string description) {
		MasterServer.RegisterHost(gameType, title, description);
	}

	// retry and listener are not used here: the connection fails at once (no server is reachable).
	public void HostDataConnect(HostData hostData, string password, bool retry, object listener) {
		Network.Connect(hostData, password);
	}
}
