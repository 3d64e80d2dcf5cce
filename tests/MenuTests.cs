// Jobs started from the main menu: navigation, settings, music, login, CD key, Kongregate, campaign, laboratory.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from the main menu and checks where the buttons lead, what is saved to
/// PlayerPrefs and what a later Boot restores.
/// </summary>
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
		// Quit is observed through Host.QuitRequested instead of a real exit.
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void J02_SettingsAreKeptAndRestoredAtTheNextStart() {
		Boot();
		// One "Shiny >" click raises the level by one and two "< Smooth" clicks lower it by two,
		// so from start the level ends at start - 1, and the second Boot must restore that same
		// value.
		QualityLevel start = QualitySettings.currentLevel;
		Run("click Shiny >");
		Assert.Equal(start + 1, QualitySettings.currentLevel);
		Run("click < Smooth", "click < Smooth", "click Camera: Chase", "click Survival", "click Back");
		// Clicking "Camera: Chase" switches to the fixed camera, which turns relative movement
		// off, and the setting must outlast a trip to Survival and back.
		Assert.False(Menu.relativeMovement);
		Run("click ");	// the music button has no text
		// The music toggle stores 1 under "music", and with that value no tracks are loaded within
		// 20 frames after the next Boot.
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
		// With default settings all 6 placeholder tracks are loaded within 20 frames, and the
		// playing clip is one of them.
		Assert.Equal(6, Menu.tracksLoaded);
		AudioSource a = Menu.audio;
		Assert.True(a.isPlaying);
		Assert.Contains(a.clip, Menu.music);
		a.Stop();
		Host.Frame();
		// Once the track is stopped, the menu starts a track again on the very next frame.
		Assert.True(a.isPlaying);
	}

	[Fact]
	public void J04_ForumLoginCopiesTheSiteConfigsAndIsRemembered() {
		Boot(withSite: true);
		// Only the third line, after two empty ones, holds a config, and that is the one later
		// expected in "config2".
		File.WriteAllText(SiteFile("configs-1.txt"), "\n\nRaptor|0>0>1>0>1>|0>0>0>|6>|6>|0>0>0>0>0>|5>|\n");
		Login("pilot", "wrong");
		Assert.False(Menu.loggedIn);
		Assert.Equal("", PlayerPrefs.GetString("password"));	// only a password the site accepts is remembered
		Assert.Contains("[Button] Login", Screen);
		Login("pilot", "secret");
		Assert.True(Menu.loggedIn);
		// A login accepted by the site leaves this account on the demo version, while logging out
		// switches back to the full version.
		Assert.False(Menu.fullVersion);
		Assert.Equal(1, Menu.userID);
		Assert.True(WaitFor(() => PlayerPrefs.GetString("config2").StartsWith("Raptor|")));
		Assert.Contains("[Button] Log Out", Screen);
		Assert.Contains("[Label] CD Key:", Screen);
		Boot(withSite: true);	// the next start logs in again with the remembered name and password
		Assert.True(WaitFor(() => Menu.loggedIn));
		Run("click Log Out");
		Assert.False(Menu.loggedIn);
		Assert.True(Menu.fullVersion);
		Run("click Register");
		// Register opens an outside URL instead of a menu page, and that URL is checked through
		// Host.OpenedUrls.
		Assert.Contains(Host.OpenedUrls, u => u.Contains("mode=register"));
	}

	[Fact]
	public void J05_CdKeyUpgradeIsRefused() {
		Boot(withSite: true);
		Login("pilot", "secret");
		// Types the key into text field 0 and submits it, and the site's refusal is shown until OK
		// is clicked.
		Run("type 0 ABCD-1234", "click Upgrade");
		Assert.True(WaitFor(() => Screen.Contains("This key is invalid")));
		Run("click OK");
		Assert.DoesNotContain("This key is invalid", Screen);
		Assert.False(Menu.fullVersion);
	}

	[Fact]
	public void J22_KongregateScoresAreSentOnceThePageLoadedTheApi() {
		Boot();
		// Boot asks the page to call back OnKongregateAPILoaded, and until that call comes
		// statistics are held back and no ExternalCall is made.
		Assert.Contains(log, l => l.StartsWith("ExternalEval:") && l.Contains("OnKongregateAPILoaded"));
		Kongregate.SubmitStatistic("Score", 5);
		Assert.DoesNotContain(log, l => l.StartsWith("ExternalCall"));
		Run("page MainMenu OnKongregateAPILoaded user");
		Kongregate.SubmitStatistic("Score", 5);
		Assert.Contains(log, l => l.StartsWith("ExternalCall") && l.Contains("kongregate.stats.submit"));
	}

	[Fact]
	public void J26_CampaignMapLoadsTheLevelOfAnActiveMarker() {
		Boot();
		Run("mode campaign");
		Assert.Equal("CampaignBackground", Application.loadedLevelName);
		Assert.Contains("[Button] LS-Nebula", Screen);
		// Only markers that are active get a button, so LS-Nebula is listed and Outer Rim is not.
		Assert.DoesNotContain("[Button] Outer Rim", Screen);
		Run("click SB-Nebula");
		Host.Frames(2);
		Assert.Equal("SB-Nebula", Application.loadedLevelName);
		// Loading a level from the map records "campaign" as prevMenu.
		Assert.Equal("campaign", Menu.prevMenu);
	}

	[Fact]
	public void J27_LaboratoryResearchStatesComeFromPlayerPrefs() {
		Boot();
		Technology[] techs = Menu.GetComponent<LabMenu>().techs;
		Assert.Equal(new[] { "researched", "available", "unavailable", "unavailable" }, techs.Select(t => t.researchState));	// Warp Theory needs Singularity Theory
		// The first Boot stores "Basic Weapons" as researched in PlayerPrefs.
		Assert.Equal(1, PlayerPrefs.GetInt("Basic Weapons"));
		// Marking "Beam Physics" as researched and booting again makes the next technology in the
		// chain available, while the last one stays unavailable.
		PlayerPrefs.SetInt("Beam Physics", 1);
		Boot();
		techs = Menu.GetComponent<LabMenu>().techs;
		Assert.Equal(new[] { "researched", "researched", "available", "unavailable" }, techs.Select(t => t.researchState));
		Run("mode laboratory");
		Assert.Contains("[Button] Unresearched", Screen);
	}
}
