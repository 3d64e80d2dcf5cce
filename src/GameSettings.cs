/*
 * Server settings held in static fields, so they need no instance. Clear empties the text fields
 * and the dedicated flag but leaves port, players and level unchanged.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour {
	
	public static string serverTitle;
	public static string description;
	public static string password;
	public static string IP;
	public static int port;
	public static int players;
	public static bool isDedicatedServer = false;
	public static string level;
	
	public static void Clear(){//for dedicated server as creating the server doesn't get rid of values
		serverTitle = string.Empty;
		description = string.Empty;
		password = string.Empty;
		IP = string.Empty;
		isDedicatedServer = false;
	}
}
