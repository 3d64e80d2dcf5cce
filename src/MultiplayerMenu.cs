/*
 * The multiplayer screen of the main menu, drawn while showGUI is set (Menu's "multiplayer" mode).
 * Hosting fills GameSettings, starts the server and loads the chosen level, whose MultiPlayer registers
 * the game at the master server. Joining a listed game keeps its HostData in Menu.hData and loads a
 * multiplayer level, whose MultiPlayer connects to it.
 */
using UnityEngine;
using System;

public class MultiplayerMenu : MonoBehaviour
{
	public bool showGUI = false;
	public string[] levels = new string[0];	// the multiplayer levels a server can host
	private string title = "My Game";
	private string description = String.Empty;
	private string password = String.Empty;
	private string port = "25000";
	private string players = "8";
	private int level = 0;
	private bool listRequested = false;
	
	void OnGUI()
	{
		if (!showGUI)
		{
			// Clearing this makes the host list be requested again on the first frame the screen
			// is shown next.
			listRequested = false;
			return;
		}
		
		GUI.skin = GetComponent<Menu>().skin;
		int w = Screen.width;
		int h = Screen.height;
		
		// The left column is 300 pixels wide and ends 10 pixels left of the screen's centre; on an
		// 800x600 screen it starts at x 90 and y 130 (130 + 200 - 200).
		GUI.BeginGroup (new Rect (w/2-310,130 + h/3-200,300,600));
		GUILayout.Label("Host a game", GUILayout.Width(300));
		GUILayout.BeginHorizontal();
		GUILayout.Label("Title:", GUILayout.Width(80));
		title = GUILayout.TextField(title, GUILayout.Width(215));
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Description:", GUILayout.Width(80));
		description = GUILayout.TextField(description, GUILayout.Width(215));
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Password:", GUILayout.Width(80));
		password = GUILayout.TextField(password, GUILayout.Width(215));
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Port:", GUILayout.Width(80));
		port = GUILayout.TextField(port, GUILayout.Width(215));
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Max players:", GUILayout.Width(80));
		players = GUILayout.TextField(players, GUILayout.Width(215));
		GUILayout.EndHorizontal();
		
		GUILayout.Space(10);
		
		// With no levels set, no level buttons or Host button are drawn, and Join does nothing.
		if (levels.Length > 0)
		{
			// level only ever takes the index of one of these buttons, so it stays in range as
			// long as levels keeps its length.
			GUILayout.Label("Level: "+levels[level]);
			for (int i = 0; i < levels.Length; i++)
			{
				if (GUILayout.Button(levels[i], GUILayout.Height(30)))
				{
					level = i;
				}
			}
			
			GUILayout.Space(10);
			
			if (GUILayout.Button("Host", GUILayout.Height(30)))
			{
				HostGame();
			}
		}
		GUI.EndGroup();
		
		GUI.BeginGroup (new Rect (w/2+10,130 + h/3-200,300,600));
		GUILayout.Label("Games", GUILayout.Width(300));
		// The list is requested when Refresh is pressed or when the screen is first shown; after
		// that, PollHostList reads whatever has arrived each frame and is empty until a reply
		// comes.
		if (GUILayout.Button("Refresh", GUILayout.Height(30)) || !listRequested)
		{
			MasterServer.ClearHostList();
			MasterServer.RequestHostList(MultiplayerFunctions.SP.gameType);
			listRequested = true;
		}
		
		GUILayout.Space(10);
		
		HostData[] hosts = MasterServer.PollHostList();
		if (hosts.Length == 0)
		{
			GUILayout.Label("No games found.");
		}
		foreach (HostData hostData in hosts)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(hostData.gameName+" ("+hostData.connectedPlayers+"/"+hostData.playerLimit+") "+hostData.comment, GUILayout.Width(215));
			if (GUILayout.Button("Join", GUILayout.Width(75)) && levels.Length > 0)
			{
				// Joining always loads levels[0], not the level picked on the left; the chosen
				// host is handed on through the Menu component on this same object.
				GetComponent<Menu>().hData = hostData;
				Application.LoadLevel(levels[0]);
			}
			GUILayout.EndHorizontal();
		}
		GUI.EndGroup();
	}
	
	private void HostGame()
	{
		GameSettings.Clear();
		GameSettings.serverTitle = title;
		GameSettings.description = description;
		GameSettings.password = password;
		// TryParse leaves 0 in the field when it fails, so the fallback is needed; "abc" gives
		// 25000.
		if (!int.TryParse(port, out GameSettings.port))
			GameSettings.port = 25000;
		// Non-numbers and values outside 1 to 8 become 8, so both "12" and "0" give 8.
		if (!int.TryParse(players, out GameSettings.players) || GameSettings.players < 1 || GameSettings.players > 8)
			GameSettings.players = 8;
		GameSettings.level = levels[level];
		
		Network.incomingPassword = GameSettings.password;
		// The host counts as one of the players, so 8 players allow 7 incoming connections; the
		// last argument turns NAT punch-through off.
		Network.InitializeServer(GameSettings.players-1, GameSettings.port, false);
		Application.LoadLevel(GameSettings.level);
	}
}
