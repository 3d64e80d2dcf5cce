// Jobs played in the game levels: flying, weapons, damage, pickups, enemies, survival, the tutorials, the pause menu.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots the game through the GameTest helpers and plays a level by feeding input with
/// Run, stepping frames with Host, and reading the drawn UI back from Screen.
/// </summary>
public class LevelTests : GameTest {
	/// <summary>
	/// Counts the direct children of the current world's "enemies" object, looking World up again
	/// on each read so the count follows whichever level is loaded now.
	/// </summary>
	static int Enemies { get { return World.transform.Find("enemies").childCount; } }

	/// <summary>
	/// Boots the game, logs in only when the test site is wanted, picks Survival and the named map,
	/// then steps two frames so the level can load before the test touches World or Player.
	/// </summary>
	void Survival(string map, bool withSite = false) {
		Boot(withSite);
		if (withSite) Login("pilot", "secret");
		Run("click Survival", "click " + map);
		Host.Frames(2);
	}

	[Fact]
	public void J17_SurvivalWavesEndInAWinAndTheScoreIsSent() {
		Survival("Nebula", withSite: true);
		// A direct cast, so the test stops with an exception if the loaded world script is not a
		// LastStand.
		LastStand ls = (LastStand)World;
		// Keeps enemy fire from ending the run while the test waits up to 400 frames for at least
		// two enemies to spawn.
		Player.invulnerable = true;
		Assert.True(WaitFor(() => Enemies >= 2, 400));
		ls.AddScore(100);
		// Moving currentWave past nextWave makes the level close the running wave on the next
		// frame, as RuleTests also relies on.
		ls.currentWave = ls.nextWave + 1;
		Host.Frame();
		Assert.Contains("[Label] Wave 1 Complete!", Screen);
		ls.currentWave = ls.nextWave + 1;	// wave 2 ends with its boss
		Host.Frames(2);
		// Two frames into wave 2 exactly one of the spawned enemies carries a KillDozer component.
		Assert.Equal(1, World.transform.Find("enemies").Cast<Transform>().Count(e => e.GetComponent<KillDozer>()));
		foreach (Transform e in World.transform.Find("enemies"))
			e.GetComponent<Character>().currentHealth = 0;	// the wave's enemies and its boss are shot down
		Assert.True(WaitFor(() => Screen.Contains("Wave 2 Complete!")));
		ls.currentWave = ls.nextWave + 1;
		Assert.True(WaitFor(() => Screen.Contains("[Label] You Win!")));
		ls.AddScore(1000);	// an enemy left over after the win is shot down
		Host.Frame();
		// The win sends the score to the test site, and the written scores file must start with "1
		// Nebula ".
		Assert.True(WaitFor(() => log.Contains("Submitted")));
		Assert.StartsWith("1 Nebula ", System.IO.File.ReadAllText(SiteFile("scores.txt")));
		Run("click Play Again!");
		Host.Frames(2);
		// Play Again reloads the same map, named "LS-" plus the map.
		Assert.Equal("LS-Nebula", Application.loadedLevelName);
	}

	[Fact]
	public void SurvivalDeathShowsTheWaveAndScore() {
		Survival("Nightmare");
		// With no login the death screen shows wave 1 and 0 points, since no wave was finished and
		// nothing was scored.
		Player.currentHealth = 0;
		Host.Frames(3);
		Assert.Contains("[Box] You got to wave 1 with 0 points.", Screen);
		Run("click Play Again!");
		Host.Frames(2);
		Assert.Equal("LS-Nightmare", Application.loadedLevelName);
	}

	[Fact]
	public void J21_PauseMenuResumesAndLeavesForTheMainMenu() {
		Survival("Nebula");
		Run("press quit");
		Assert.Contains("[Button] Resume", Screen);
		Assert.Contains("[Button] Camera: Chase", Screen);
		// The pause menu stops game time by setting timeScale to 0, and Resume must set it back to
		// 1.
		Assert.Equal(0, Time.timeScale);
		Run("click Resume");
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("[Button] Resume", Screen);
		Run("press quit", "click Main Menu");
		Host.Frames(2);
		Assert.Equal("MenuBackground", Application.loadedLevelName);
		Assert.Contains("[Button] Survival", Screen);
		// Leaving through the pause menu must not leave time stopped, so timeScale is checked
		// again once back at the main menu.
		Run("click Tutorial", "click Back");	// J01's Tutorial and Back, after a game
		Assert.Equal("main", Menu.menuMode);
		Assert.Equal(1, Time.timeScale);
	}

	/// <summary>
	/// Waits two frames so newly spawned enemies have started, then sets the health of each child
	/// of "enemies" to zero.
	/// </summary>
	static void ShootDownEnemies() {
		Host.Frames(2);	// spawned enemies start
		foreach (Transform e in World.transform.Find("enemies"))
			e.GetComponent<Character>().currentHealth = 0;
	}

	[Fact]
	public void J18_MovementTutorialAdvancesWithThePlayersActions() {
		Boot();
		Run("click Tutorial", "click Movement", "mouse 512 50");	// behind the ship: it turns around
		Assert.True(WaitFor(() => Screen.Contains("[Button] Follow the path between the markers.")));
		Run("mouse 512 600", "axis Vertical 1");
		// The path takes many frames to fly, so this wait allows up to 1000.
		Assert.True(WaitFor(() => Screen.Contains("[Button] Press Shift and a movment key to boost."), 1000));
		Run("axis Vertical 0", "press Boost");
		Assert.Contains("[Button] You can change camera mode", Screen);
		Run("press Fire3");
		Assert.Contains("[Button] Now the camera is fixed", Screen);
		// Fire3 switches to the fixed camera, after which the minimap step follows within 300
		// frames.
		Assert.True(WaitFor(() => Screen.Contains("[Button] There is a minimap"), 300));
		Player.transform.position = new Vector3(600, 40, -900);	// flown to the minimap's marker
		Host.Frames(3);
		Assert.Equal("tutorial", Menu.menuMode);
		Assert.Contains("[Button] Ship Design", Screen);
		Run("click#2 Back");	// the tutorial menu's own
		Assert.Equal("main", Menu.menuMode);
	}

	[Fact]
	public void J19_ShootingTutorialWalksThroughTargetWavesAndWeapons() {
		Boot();
		Run("click Tutorial", "click Shooting");
		Assert.Contains("[Button] Aim at the target and click to fire.", Screen);
		((ShootTutorial)World).firstTarget.GetComponent<Character>().currentHealth = 0;
		Assert.True(WaitFor(() => Screen.Contains("[Button] Enemies incoming:")));
		Assert.True(WaitFor(() => Enemies > 0, 400));
		ShootDownEnemies();
		Assert.True(WaitFor(() => Screen.Contains("[Button] Switch to the flamethrower by pressing 2")));
		Run("press Weapon2");
		Assert.True(WaitFor(() => Enemies > 0));
		ShootDownEnemies();
		Assert.True(WaitFor(() => Screen.Contains("[Button] Switch secondary weapon to missiles")));
		Run("press SwitchSecondary");
		Assert.Contains("[Button] Fire missiles by right clicking", Screen);
		ShootDownEnemies();
		Assert.True(WaitFor(() => Screen.Contains("[Button] Charge your shockwave core")));
		ShootDownEnemies();
		Assert.True(WaitFor(() => Screen.Contains("[Button] Well done. Returning to menu in:")));
		// After the closing countdown the game returns to the tutorial menu, whose Ship Design
		// button opens the hangar.
		Assert.True(WaitFor(() => Menu.menuMode == "tutorial", 300));
		Run("click Ship Design");
		Assert.Equal("hangar", Menu.menuMode);
	}
}
