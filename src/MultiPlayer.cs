/*
 * Manages a networked match of up to 8 player slots. The slot index is a player's NetworkPlayer
 * number, read as an int. The server registers the game, and clients connect from the menu's host
 * data. Spawns go through RPCs that carry view IDs the server allocates, so every peer builds
 * identical objects. A newly connected player is sent the current players, configs, crosshairs and
 * names. The scoreboard keeps names and scores by slot, and an empty name means an unused slot.
 * Its sorted copy is shown while the scoreboard button is held.
 */
using UnityEngine;
using System.Collections;

public class MultiPlayer : WorldScript {
	
	public Transform xenoraptor;
	public Transform crosshair;
	public GameObject[] crosshairs;
	/// <summary>
	/// Each spawned player has three weapon objects named 1 to 3 under this path, and each carries
	/// its own network view.
	/// </summary>
	private string weaponPath = "Torso/Neck1/Neck2/Neck3/Neck4/Neck5/Weapons";
	
	protected PlayerInfo[] scoreboard;
	/// <summary>
	/// This is scratch space for sorting, so scoreboard itself keeps its order by slot index.
	/// </summary>
	protected PlayerInfo[] sortedScores;
	protected bool showScoreboard;
	
	void Awake () {
		players = new PlayerController[8];
		crosshairs = new GameObject[8];
		scoreboard = new PlayerInfo[8];
		sortedScores = new PlayerInfo[8];
		
		for (int i = 0; i < scoreboard.Length; i++) {
			// The empty name marks a free slot, and the scoreboard, the name sync and the hover
			// label all skip such slots.
			scoreboard[i] = new PlayerInfo(string.Empty,0);
		}
		
		mainMenu = GameObject.FindWithTag("Menu").GetComponent<Menu>();
		mainMenu.GetComponent<MultiplayerMenu>().showGUI = false;
		mainMenu.menuMode = "none";
		mainMenu.prevMenu = "pause";
		
		if (Network.isServer) {
			string name = "unnamed";
			if (mainMenu.nameforum != string.Empty) {
				name = mainMenu.nameforum;
			}
			int playerNo = int.Parse(Network.player.ToString());
			string config = mainMenu.GetComponent<PlayerConfig>().GetString();
			// The server applies its own config directly, because it never gets the
			// OnConnectedToServer call that clients use to send theirs.
			SetConfig(playerNo, config);
			//Register server
			print("Server registered the game at the masterserver.");
			MultiplayerFunctions.SP.RegisterHost(GameSettings.serverTitle, GameSettings.description);
			// Slot 0 takes the server's own name.
			scoreboard[0] = new PlayerInfo(name, 0);
		}
		
		if (Network.peerType == NetworkPeerType.Disconnected) {//Join
  			// A peer that is not yet connected joins as a client, using the host data chosen in
  			// the menu.
  			MultiplayerFunctions.SP.HostDataConnect(mainMenu.hData, string.Empty, true, null);
		}
	}
	
	protected void Update() {
		// Players and crosshairs arrive through separate RPCs in either order, so the code pairs
		// them again every frame.
		for (int i = 0; i < players.Length; i++) {
			if (players[i] != null & crosshairs[i] != null) {
				players[i].Crosshair = crosshairs[i];
				crosshairs[i].GetComponent<Crosshair>().SetController(players[i]);
			}
		}
		
		if (Input.GetButtonDown("scoreboard")) {
			showScoreboard = true;
		}
		
		if (Input.GetButtonUp("scoreboard")) {
			showScoreboard = false;
		}
	}
	
	[RPC] void RequestSpawn (NetworkPlayer networkPlayer) {
		int playerNo = int.Parse(networkPlayer.ToString());
		if (!IsPlayerSlot(playerNo)) {
			return;
		}
		// Only the server spawns, and it does nothing if the slot already holds a live player.
		if (Network.isServer && players[playerNo] == null) {
			Vector3 spawnLocation = Random.insideUnitSphere*2000;
			spawnLocation = new Vector3(spawnLocation.x,40,spawnLocation.z);
			NetworkViewID id0 = Network.AllocateViewID();
			NetworkViewID id1 = Network.AllocateViewID();
			NetworkViewID id2 = Network.AllocateViewID();
			NetworkViewID id3 = Network.AllocateViewID();
			NetworkViewID id4 = Network.AllocateViewID();
			NetworkViewID id5 = Network.AllocateViewID();
			// It allocates six view IDs, one for the root and five for the children that
			// SpawnPlayer wires up in a fixed order.
			SpawnPlayer(networkPlayer, spawnLocation, Quaternion.identity,id0,id1,id2,id3,id4,id5);
		}
	}
	
	[RPC] void SpawnPlayer(NetworkPlayer networkPlayer, Vector3 pos, Quaternion rot, NetworkViewID id1, NetworkViewID id2, NetworkViewID id3, NetworkViewID id4, NetworkViewID id5, NetworkViewID id6) {
		int playerNo = int.Parse(networkPlayer.ToString());
		if (!IsPlayerSlot(playerNo)) {
			return;
		}
		Transform tempPlayer;
		tempPlayer = (Transform)Instantiate(xenoraptor, pos, rot);
		PlayerController newPlayer = tempPlayer.GetComponent<PlayerController>();
		
		// The view IDs must go onto the child objects in this same order (root, Torso/1, Torso/2,
		// weapons 1 to 3) here and in OnPlayerConnected.
		players[playerNo] = newPlayer;
		newPlayer.networkView.viewID = id1;
		newPlayer.owner = networkPlayer;
		tempPlayer.Find("Torso/1").networkView.viewID = id2;
		tempPlayer.Find("Torso/2").networkView.viewID = id3;
		tempPlayer.Find(weaponPath+"/1").networkView.viewID = id4;
		tempPlayer.Find(weaponPath+"/2").networkView.viewID = id5;
		tempPlayer.Find(weaponPath+"/3").networkView.viewID = id6;
		// The config comes from the slot's "MultiConfig" object, which SetConfig fills.
		PlayerConfig config = mainMenu.transform.Find("MultiConfig"+playerNo).GetComponent<PlayerConfig>();
		players[playerNo].config = config;
		
		// The owning peer's camera follows the ship, and that peer makes its crosshair and tells
		// the others about it.
		if (Network.player == networkPlayer) {
			GameObject.FindWithTag("MainCamera").GetComponent<PlayerCamera>().SetTarget(newPlayer);
			NetworkViewID idc = Network.AllocateViewID();
			CreateCrosshair(Network.player, idc);
			newPlayer.Crosshair = crosshairs[playerNo];
			networkView.RPC("CreateCrosshair", RPCMode.Others, Network.player, idc);
		} else {
			AssignFaction(tempPlayer);
		}
		
		if (Network.isServer) {
			// The server passes the spawn on, and the owner client runs the local branch above
			// when it gets it. Clients never forward, so the spawn does not loop.
			networkView.RPC("SpawnPlayer", RPCMode.Others, networkPlayer, pos, Quaternion.identity, id1, id2, id3, id4, id5, id6);
		}
	}
	
	protected virtual void AssignFaction(Transform t) {
		t.parent = transform.Find("enemies");
	}
	
	[RPC] void CreateCrosshair(NetworkPlayer player, NetworkViewID view) {
		if (!IsPlayerSlot(int.Parse(player.ToString()))) {
			return;
		}
		print("Created Crosshair with viewID: "+view);
		Transform tempCrosshair = (Transform)Instantiate(crosshair, Vector3.zero, Quaternion.identity);
		tempCrosshair.networkView.viewID = view;
		int playerNo = int.Parse(player.ToString());
		// The crosshair is stored by slot, and Update connects it to that slot's player.
		crosshairs[playerNo] = tempCrosshair.gameObject;
	}
	
	[RPC] void RemovePlayer(NetworkPlayer networkPlayer) {
		print("RemovePlayer "+networkPlayer);
		int playerNo = int.Parse(networkPlayer.ToString());
		PlayerController removed = IsPlayerSlot(playerNo) ? players[playerNo] : null;
		if (removed != null) {
			removed.RemoveMe();
		}
		foreach (GameObject child in crosshairs) {
			// The crosshair's view ID was allocated by its own player, so the network view's owner
			// names the player it belongs to.
			if (child != null && child.networkView.owner == networkPlayer) {
				Destroy(child);
				break;
			}
		}
	}
	
	[RPC] void SetConfig(int playerNo, string config) {
		if (!IsPlayerSlot(playerNo)) {
			return;
		}
		PlayerConfig temporaryConfig = mainMenu.transform.Find("MultiConfig"+playerNo).GetComponent<PlayerConfig>();
		// The string is loaded with an added "a|" prefix into the slot's config object, then
		// handed to the Hangar to activate.
		temporaryConfig.LoadString("a|"+config);
		mainMenu.GetComponent<Hangar>().ActivateConfig(temporaryConfig);
	}
	
	[RPC] void SetName(int pNo, string n, int s) {
		if (!IsPlayerSlot(pNo)) {
			return;
		}
		scoreboard[pNo].name = n;
		scoreboard[pNo].score = s;
	}
			
	protected void OnPlayerConnected(NetworkPlayer player) {
		print("A player has connected.");
		// The server sends these only to the newcomer. It replays each live player with its
		// current transform and existing view IDs, and every other slot's config.
		for (int i = 0; i < players.Length; i++) {
			if (players[i] != null) {
				networkView.RPC("SpawnPlayer", player, players[i].owner, players[i].transform.position, players[i].transform.rotation, players[i].networkView.viewID, players[i].transform.Find("Torso/1").networkView.viewID, players[i].transform.Find("Torso/2").networkView.viewID, players[i].transform.Find(weaponPath+"/1").networkView.viewID, players[i].transform.Find(weaponPath+"/2").networkView.viewID, players[i].transform.Find(weaponPath+"/3").networkView.viewID);
			}
			
			// The newcomer's own config is skipped because it sends that itself from
			// OnConnectedToServer.
			if (i != int.Parse(player.ToString())) {
				string config = mainMenu.transform.Find("MultiConfig"+i).GetComponent<PlayerConfig>().GetString();
				networkView.RPC("SetConfig", player, i, config);
			}
		}
		foreach (GameObject child in crosshairs) {
			if (child != null) {
				networkView.RPC("CreateCrosshair", player, child.networkView.owner, child.networkView.viewID);
				print("Sent crosshair RPC");
			}
		}
		for (int i = 0; i < scoreboard.Length; i++) {
			// Only slots that hold a name are sent.
			if (scoreboard[i].name != string.Empty) {
				networkView.RPC("SetName", player, i, scoreboard[i].name, scoreboard[i].score);
			}
		}
	}
	
	void OnConnectedToServer() {
		// Turns RPC processing back on, so the calls below and the server's state replay are
		// handled.
		Network.isMessageQueueRunning = true;
		string name = "unnamed";
		if (mainMenu.nameforum != string.Empty) {
			name = mainMenu.nameforum;
		}
		int playerNo = int.Parse(Network.player.ToString());
		string config = mainMenu.GetComponent<PlayerConfig>().GetString();
		networkView.RPC("SetConfig", RPCMode.All, playerNo, config);
		// Both RPCs go to All, so the new player's own copy is set as well, with the score
		// starting at 0.
		networkView.RPC("SetName", RPCMode.All, playerNo, name, 0);
	}
	
	void OnPlayerDisconnected(NetworkPlayer player) {
		networkView.RPC("RemovePlayer", RPCMode.All, player);
		// The blank name takes the slot off every peer's scoreboard.
		networkView.RPC("SetName", RPCMode.All, int.Parse(player.ToString()), string.Empty, 0);

	   	// After the removal is broadcast, the leaving player's RPCs and network objects are
	   	// cleared on the server.
	   	Network.RemoveRPCs(player);
	   	Network.DestroyPlayerObjects(player);
	   	
	}
	
	IEnumerator OnDisconnectedFromServer(NetworkDisconnection info) {			
		// It waits one frame, then removes each remaining connection's player locally, with no
		// RPC.
		yield return 0;
		foreach (NetworkPlayer p in Network.connections)
		{
			RemovePlayer(p);
		}			
	}
	
	void OnGUI() {
		GUI.skin = skin;
		if (Network.peerType == NetworkPeerType.Disconnected) {
			GUI.Label(new Rect(90, 0, 500, 80), "Connection status: Disconnected");
		} else {
			int playerNo = int.Parse(Network.player.ToString());
			// The Respawn button shows only while the local slot has no player. The server spawns
			// directly, and a client asks the server.
			if (IsPlayerSlot(playerNo) && !players[playerNo]) {
				if (GUI.Button(new Rect(Screen.width/2-60, Screen.height/2+5, 120, 40), "Respawn")) {
					if (Network.isServer) {
						RequestSpawn(Network.player);
					} else {
						networkView.RPC("RequestSpawn", RPCMode.Server, Network.player);
					}
				}
			}
			
			if (Network.peerType == NetworkPeerType.Connecting) {
				GUI.Label(new Rect(90, 0, 500, 80), "Connection status: Connecting");

			} else if (Network.peerType == NetworkPeerType.Client) {
				GUI.Label(new Rect(90, 0, 500, 80), "Connection status: Client!");
				// For a client, connections[0] is the server.
				GUI.Label(new Rect(0, 50, 500, 80), "Ping to server: "+Network.GetAveragePing(Network.connections[0]));
				
			} else if (Network.peerType == NetworkPeerType.Server) {
				GUI.Label(new Rect(90, 0, 500, 80), "Connection status: Server!");				
				GUI.Label(new Rect(0, 50, 500, 80),"Connections: " + Network.connections.Length);
			}

			if (GUI.Button(new Rect(0, 25, 100, 25), "Disconnect")) {
				Network.Disconnect();
			}
		}
		
		if (showScoreboard) {
			Scoreboard();
		}
		
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit rayHit;
		if (Physics.Raycast(ray, out rayHit)) {
			if (rayHit.collider.GetComponent<PlayerController>()) {
				NetworkPlayer player = rayHit.collider.GetComponent<PlayerController>().owner;
				if (Network.player != player) {
					Vector3 pos = Camera.main.WorldToScreenPoint(rayHit.transform.position);
					// When the cursor is over another player, that player's scoreboard name is
					// shown under their ship.
					string text = scoreboard[int.Parse(player.ToString())].name;
					GUI.Button(new Rect(pos.x-100, Screen.height-pos.y+50, 200, 40), text);
				}
			}
		}
	}
	
	protected void Scoreboard() {
		int scoreboardPos = Screen.height/5;
		System.Array.Copy(scoreboard, sortedScores, scoreboard.Length);
		// Comparing info2 to info1 sorts the scores from highest to lowest. Copying first keeps
		// scoreboard indexed by slot.
		System.Array.Sort(sortedScores, delegate(PlayerInfo info1, PlayerInfo info2) { return info2.score.CompareTo(info1.score); });
		for (int i = 0; i < sortedScores.Length; i++) {
			if (sortedScores[i].name != string.Empty) {
				GUI.Button(new Rect(Screen.width/2-130, scoreboardPos, 260, 23), sortedScores[i].name+": "+sortedScores[i].score);
				// Rows start at one fifth of the screen height and are 25 pixels apart, with empty
				// slots skipped.
				scoreboardPos += 25;
			}
		}
	}
	
	public virtual void AddScore(int killed, int killer) {
		// A killer value of 99999 skips scoring. Killing yourself loses one point and any other
		// kill gains one, so a killer at 3 goes to 4, or to 2 for a self-kill. The new total goes
		// to the other peers.
		if (killer != 99999) {
			if (killed == killer) {
				scoreboard[killer].score--;
			} else {
				scoreboard[killer].score++;
			}
			networkView.RPC("SetScore", RPCMode.Others, killer, scoreboard[killer].score);
		}
	}
	
	[RPC] void SetScore(int pNo, int s) {
		if (!IsPlayerSlot(pNo)) {
			return;
		}
		scoreboard[pNo].score = s;
	}
	
	private bool IsPlayerSlot(int playerNo) {
		// Valid slots are 0 to 7, the length of the scoreboard array.
		return playerNo >= 0 && playerNo < scoreboard.Length;
	}
	
	/// <summary>
	/// PlayerInfo is a reference type, so the RPC handlers change the entries in place.
	/// </summary>
	protected class PlayerInfo {
		public string name;
		public int score;
		
		public PlayerInfo (string n, int s) {
			name = n;
			score = s;
		}
	}
}
