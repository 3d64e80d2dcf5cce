// Jobs started from the main menu: navigation, settings, music, login, CD key, Kongregate, campaign, laboratory.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	[Fact]
	public void J01_MainMenuNavigatesToEachModeAndBack() {
		Boot();
		foreach (string b in new[] { "Tutorial", "Survival", "Multiplayer", "Hangar", "Quit" })
			Assert.Contains("[Button] " + b, Screen);
		Run("hover Hangar");
		Assert.Contains("[Box] Design and arm the ultimate starfighter.", Screen);
		Run("click Tutorial");
		Assert.Contains("[Button] Movement", Screen);
		Run("click Back");
		Run("click Survival");
		Assert.Contains("[Button] Nightmare", Screen);
		Run("click Back", "click Multiplayer");
		Assert.Contains("[Button] Host", Screen);
		Run("click Back", "click Hangar");
		Assert.Contains("[Button] Save", Screen);
		Run("click Back");
		Assert.Equal("main", Menu.menuMode);
		Run("click Quit");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void J02_SettingsAreKeptAndRestoredAtTheNextStart() {
		Boot();
		QualityLevel start = QualitySettings.currentLevel;
		Run("click Shiny >");
		Assert.Equal(start + 1, QualitySettings.currentLevel);
		Run("click < Smooth", "click < Smooth", "click Camera: Chase", "click Survival", "click Back");
		Assert.False(Menu.relativeMovement);
		Run("click ");	// the music button has no text
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Boot();
		Assert.Equal(start - 1, QualitySettings.currentLevel);
		Assert.Contains("[Button] Camera: Fixed", Screen);
		Host.Frames(20);
		Assert.Equal(0, Menu.tracksLoaded);
	}

	[Fact]
	public void J03_MusicPlaysARandomPlaceholderTrack() {
		Boot();
		Host.Frames(20);
		Assert.Equal(6, Menu.tracksLoaded);
		AudioSource a = Menu.audio;
		Assert.True(a.isPlaying);
		Assert.Contains(a.clip, Menu.music);
		a.Stop();
		Host.Frame();
		Assert.True(a.isPlaying);
	}
}
