// Jobs in the hangar: designing the ship, its weapons, saving and loading, and the test flight.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HangarTests : GameTest {
	/// <summary>
	/// The hangar's stats box as one screen line; First throws if the box is not shown, so a test
	/// fails when it is not in the hangar.
	/// </summary>
	static string Stats { get { return Host.Screen().First(l => l.StartsWith("[Box] Health")); } }

	[Fact]
	public void J06_PickingPartsChangesTheStatsAndTheDemoGreysPartsOut() {
		Boot(withSite: true);
		Run("click Hangar", "click Head");
		Assert.Contains("[Button] Owl Head", Screen);
		Assert.Contains("Health: / 350 / View Distance: / 650", Screen);	// the start values with the parts'
		Run("click close");
		Assert.DoesNotContain("[Button] Owl Head", Screen);
		Run("click Head", "click Owl Head");
		Assert.Contains("Health: / 325 / View Distance: / 900", Screen);
		Run("click Torso", "click Heavy Torso");
		Assert.Contains("Health: / 525", Screen);
		Run("click Shift: Engine");
		Assert.Contains("[Button] Warp Drive", Screen);
		Run("click Space: Shockwave", "click Teleporter");
		Assert.Contains("[Button] Space: Teleporter", Screen);
		Run("click Hide");
		Assert.DoesNotContain("[Button] Head", Screen);
		Run("click Show", "click Back");
		Login("pilot", "secret");	// a demo account
		Run("click Hangar", "click Paint");
		Assert.Contains("[Button] Black Paint (tooltip: Unavailable in demo)", Screen);
		// Clicking a greyed part changes nothing: components[3] holds the paint and keeps the
		// default.
		Run("click Black Paint");
		Assert.Equal("Red Paint", Hangar.config.components[3].name);
	}

	[Fact]
	public void J07_WeaponSlotIsConfiguredFromItsModules() {
		Boot();
		// Closing the picker on an empty slot must leave no weapon window behind.
		Run("click Hangar", "click 2: Empty Slot", "click close");
		Assert.DoesNotContain("[Window] Select Weapon", Screen);
		Run("click 2: Empty Slot", "click Autocannon");
		Assert.Contains("[Window] Configure Weapon", Screen);
		Run("click standard ammo");
		Assert.Contains("[Window] Select Component", Screen);
		// Each module button opens Select Component, and the pick replaces that module; the slot's
		// name is then built from the chosen modules.
		Run("click explosive ammo", "click standard barrel", "click long barrel", "click Done");
		Assert.Contains("[Button] 2: explosive long Autocannon", Screen);
		Run("click dumb twin explosive rockets", "click Mines");
		Assert.Contains("[Button] small explosive mines", Screen);
	}

	[Fact]
	public void J08_SlotsAreSavedDeletedAndLoaded() {
		Boot(withSite: true);
		Run("click Hangar", "click Save", "type 0 Brawler", "click save");
		string saved = PlayerPrefs.GetString("config0");
		Assert.StartsWith("Brawler|", saved);
		// "type 3" fills the fourth name field and "#4" presses the fourth save button, so this
		// writes slot 3, stored under the key "config3".
		Run("click 1: Autocannon", "click Sprayer", "click Save", "type 3 Sprayer", "click#4 save");	// slot 3
		Assert.StartsWith("Sprayer|", PlayerPrefs.GetString("config3"));
		string stats = Stats;
		Run("click Load", "click load");
		Assert.Equal("Autocannon", Hangar.config.weapons[0].weaponBase.name);
		Run("click Load", "click#4 load");
		Assert.Equal("Sprayer", Hangar.config.weapons[0].weaponBase.name);
		// Loading slot 3 must give the same stats as when the Sprayer ship was designed before it
		// was saved.
		Assert.Equal(stats, Stats);	// the same ship, the same stats
		// Deleting a slot leaves its key holding an empty string.
		Run("click Save", "click x", "click#4 x");
		Assert.Equal("", PlayerPrefs.GetString("config0"));
		Assert.Equal("", PlayerPrefs.GetString("config3"));
		Run("click Cancel", "click Back");
		Login("pilot", "secret");
		Run("click Hangar", "click Save", "click save");
		// The site answers on another thread, and WaitFor sleeps between frames so the answer has
		// time to arrive.
		Assert.True(WaitFor(() => log.Contains("Saved")));
		Assert.StartsWith("unnamed|", File.ReadAllLines(SiteFile("configs-1.txt"))[0]);
	}

	[Fact]
	public void J09_TestFlightFliesTheDesignedShipAndReturns() {
		Boot();
		Run("click Hangar", "click Space: Shockwave", "click Shield");
		string stats = Stats;
		Run("click Test");
		Host.Frames(3);
		Assert.Equal("SB-Nebula", Application.loadedLevelName);
		Assert.NotNull(Player.GetComponent<Shield>());
		Run("press quit");	// the quit key is the test flight's Back
		Host.Frames(2);
		Assert.Equal("MenuBackground", Application.loadedLevelName);
		Assert.Equal("hangar", Menu.menuMode);
		Assert.Equal(stats, Stats);
	}

	[Fact]
	public void J20_ShipDesignTutorialFollowsTheHangarActions() {
		Boot();
		Run("click Tutorial", "click Ship Design");
		Host.Frame();
		// The tutorial shows its text a letter at a time, so one frame in, only the first letter
		// is visible.
		Assert.Contains("[Label] T", Screen);
		Assert.DoesNotContain("[Label] This screen", Screen);
		Assert.True(WaitFor(() => Screen.Contains("[Label] This screen allows you to configure your ship.")));
		Run("click 2: Empty Slot");
		Assert.True(WaitFor(() => Screen.Contains("[Label] Now select one of the other options.")));
		Run("click Autocannon");
		Assert.True(WaitFor(() => Screen.Contains("[Label] Good. You can also customize the weapon")));
		Run("click standard ammo");
		Assert.True(WaitFor(() => Screen.Contains("[Label] Now select the component you want.")));
		Run("click explosive ammo");
		Assert.True(WaitFor(() => Screen.Contains("[Label] Hit done to finish")));
		Run("click Done");
		Assert.True(WaitFor(() => Screen.Contains("[Label] That covers the basics")));
		Assert.True(WaitFor(() => Screen.Contains("[Label] Saving in the first slot"), 1000));
		// After its last message the tutorial component removes itself from the menu.
		Assert.Null(Menu.GetComponent<HangarTutorial>());
	}
}
