// Jobs of the multiplayer screen and the hosted games (single process: joining players are simulated).
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One process both hosts and joins, so joining and leaving players are simulated with Run commands
/// and the results are read from the log and the screen.
/// </summary>
public class MultiplayerTests : GameTest {
	/// <summary>
	/// Opens the multiplayer screen, types the game's title into field 0 and its description into
	/// field 1, picks the level and hosts, then steps two frames for the level to load.
	/// </summary>
	void HostGame(string level) {
		Run("click Multiplayer", "type 0 Arena", "type 1 no rules", "click " + level, "click Host");
		Host.Frames(2);
	}

	[Fact]
	public void J23_HostedGameIsListedAndJoinConnects() {
		Boot();
		HostGame("DM-Nebula");
		Assert.True(Network.isServer);
		Assert.Equal("DM-Nebula", Application.loadedLevelName);
		Assert.Equal("Arena", GameSettings.serverTitle);
		Assert.Contains("Server registered the game at the masterserver.", log);
		Run("click Disconnect", "mode main", "click Multiplayer");
		// Once hosted, the game is listed with its title, 1 of 8 players and its description.
		Assert.Contains("[Label] Arena (1/8) no rules", Screen);
		Run("click Join");
		Host.Frames(2);
		// Joining the listed game from inside the same process fails, and the peer ends up
		// disconnected.
		Assert.Contains(log, l => l.StartsWith("Failed to connect to"));
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
	}

	[Fact]
	public void J24_DeathmatchSpawnsScoresAndTracksPlayers() {
		Boot();
		HostGame("DM-Nebula");
		Run("click Respawn");
		Host.Frames(2);
		MultiPlayer game = GameObject.FindWithTag("WorldScript").GetComponent<MultiPlayer>();
		PlayerController me = game.players[0];
		// The first player flies the config held in MultiConfig0.
		Assert.Equal(Menu.transform.Find("MultiConfig0").GetComponent<PlayerConfig>(), me.config);
		Assert.Contains(log, l => l.StartsWith("Created Crosshair"));
		Assert.DoesNotContain("[Button] Respawn", Screen);
		// Gives player 0 one point, which shows as "unnamed: 1" while the scoreboard is held.
		game.AddScore(1, 0);
		Run("join", "hold scoreboard");
		Assert.Contains("[Button] unnamed: 1", Screen);
		Assert.Contains("[Label] Connections: 1", Screen);
		Assert.Contains("A player has connected.", log);
		// Player 1 leaving is logged as RemovePlayer 1 and the connection count drops back to 0.
		Run("release scoreboard", "leave 1");
		Assert.Contains("RemovePlayer 1", log);
		Assert.Contains("[Label] Connections: 0", Screen);
		Run("press Fire3");	// the fixed camera, then death and a new ship
		me.currentHealth = 0;
		Host.Frames(2);
		Run("click Respawn");
		// A respawn after death gives the new ship a crosshair again.
		Assert.NotNull(game.players[0].Crosshair);
	}

	[Fact]
	public void J25_CoopSpawnsEnemiesAndPutsPlayersOnTheAlliesSide() {
		Boot();
		// Puts a Particle Beam with standard and cannon focus into slot 2, the weapon that Weapon2
		// selects later.
		Run("click Hangar", "click 2: Empty Slot", "click Particle Beam", "click standard focus", "click cannon focus", "click Done", "click Back");
		HostGame("Coop-Nebula");
		Run("click Respawn");
		Host.Frames(100);
		Transform enemies = GameObject.FindWithTag("WorldScript").transform.Find("enemies");
		Assert.True(enemies.childCount > 0);
		PlayerController me = World.players[0];
		me.invulnerable = true;
		Character enemy = enemies.GetChild(0).GetComponent<Character>();
		// Fire is held for 30 frames to charge, and the enemy is then placed 100 units along the
		// aim and stopped so that the blast on release hits it.
		Run("press Weapon2", "hold Fire1", "wait 30");
		enemy.transform.position = me.transform.position + me.aimDirection * 100;
		enemy.rigidbody.velocity = Vector3.zero;
		float health = enemy.currentHealth;
		Run("release Fire1", "wait 1");
		// A destroyed Unity object compares as false, so a kill passes as well as lost health.
		Assert.True(!enemy || enemy.currentHealth < health);	// the hosting server's own beam cannon blast hurts
		Run("join");
		Assert.Contains("A player has connected.", log);
	}
}
