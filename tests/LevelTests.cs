// Jobs played in the game levels: flying, weapons, damage, pickups, enemies, survival, the tutorials, the pause menu.
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {
	static WorldScript World { get { return GameObject.FindWithTag("WorldScript").GetComponent<WorldScript>(); } }
	static int Enemies { get { return World.transform.Find("enemies").childCount; } }

	void Survival(string map, bool withSite = false) {
		Boot(withSite);
		if (withSite) Login("pilot", "secret");
		Run("click Survival", "click " + map);
		Host.Frames(2);
	}

	[Fact]
	public void J17_SurvivalWavesEndInAWinAndTheScoreIsSent() {
		Survival("Nebula", withSite: true);
		LastStand ls = (LastStand)World;
		Player.invulnerable = true;
		Assert.True(WaitFor(() => Enemies >= 2, 400));
		ls.AddScore(100);
		ls.currentWave = ls.nextWave + 1;
		Host.Frame();
		Assert.Contains("[Label] Wave 1 Complete!", Screen);
		ls.currentWave = ls.nextWave + 1;	// wave 2 ends with its boss
		Host.Frames(2);
		Assert.Equal(1, World.transform.Find("enemies").Cast<Transform>().Count(e => e.GetComponent<KillDozer>()));
		foreach (Transform e in World.transform.Find("enemies"))
			e.GetComponent<Character>().currentHealth = 0;	// the wave's enemies and its boss are shot down
		Assert.True(WaitFor(() => Screen.Contains("Wave 2 Complete!")));
		ls.currentWave = ls.nextWave + 1;
		Assert.True(WaitFor(() => Screen.Contains("[Label] You Win!")));
		ls.AddScore(1000);	// an enemy left over after the win is shot down
		Host.Frame();
		Assert.True(WaitFor(() => log.Contains("Submitted")));
		Assert.StartsWith("1 Nebula ", System.IO.File.ReadAllText(SiteFile("scores.txt")));
		Run("click Play Again!");
		Host.Frames(2);
		Assert.Equal("LS-Nebula", Application.loadedLevelName);
	}

	[Fact]
	public void J17_DeathShowsTheWaveAndScore() {
		Survival("Nightmare");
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
		Assert.Equal(0, Time.timeScale);
		Run("click Resume");
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("[Button] Resume", Screen);
		Run("press quit", "click Main Menu");
		Host.Frames(2);
		Assert.Equal("MenuBackground", Application.loadedLevelName);
		Assert.Contains("[Button] Survival", Screen);
	}
}
