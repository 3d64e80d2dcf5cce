// The rules the jobs rest on: damage types, config strings, weapon names, ammo hand-on, the demo lock, survival scoring.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives a single game rule through its methods and checks the exact numbers, the config
/// strings and the names it yields.
/// </summary>
public class RuleTests : GameTest {
	[Fact]
	public void DamageTypesFillTheirPoolsScaledByResistance() {
		TestFlight();
		Hitbox h = Player.GetComponent<Hitbox>();
		PlayerController p = Player;
		p.fireResist = 0.25f;
		float start = p.currentHealth;
		// With fireResist 0.25, 20 fire damage puts 15 into burning (20 × 0.75) and takes 10 off
		// health at once.
		h.ApplyDamage(20, "fire");
		Assert.Equal(15, p.burning, 3);
		Assert.Equal(start - 10, p.currentHealth, 3);
		p.burning = 0;
		p.fireResist = 0;
		// From a burning pool of 0, 40 shock fills the shock pool to 40, leaves burning at 10 and
		// takes 32 more off health, for a total of 42.
		h.ApplyDamage(40, "shock");
		Assert.Equal(40, p.shock, 3);
		Assert.Equal(10, p.burning, 3);
		Assert.Equal(start - 42, p.currentHealth, 3);
		p.radiationResist = 0.5f;
		// With radiationResist 0.5, 10 radiation puts 5 into its pool and costs 6 health, while
		// kinetic and the unknown type cost 10 each, for 26 more in all.
		h.ApplyDamage(10, "radiation");
		Assert.Equal(5, p.radiation, 3);
		h.ApplyDamage(10, "kinetic");
		h.ApplyDamage(10, "plasma");	// unknown: logged, then kinetic
		Assert.Equal(start - 42 - 6 - 20, p.currentHealth, 3);
		Assert.Contains("INVALID DAMAGE TYPE: plasma", log);
		float before = p.currentHealth;
		Host.Frames(10);
		// Health keeps falling on later frames from the pools alone, with no new hits.
		Assert.True(p.currentHealth < before);	// the pools keep burning
	}

	[Fact]
	public void ConfigStringIsWrittenAndReadBack() {
		Boot();
		Run("click Hangar", "click 2: Empty Slot", "click Sprayer", "click Done", "click Head", "click Owl Head");
		PlayerConfig c = Hangar.config;
		string s = c.GetString();
		// The config is written as pipe-separated groups of ">"-ended numbers.
		Assert.Equal("1>0>1>0>1>|0>0>0>|1>0>0>|6>|0>0>0>0>0>|5>|", s);
		PlayerConfig other = Menu.transform.Find("MultiConfig3").GetComponent<PlayerConfig>();
		// LoadString expects a name and a pipe in front of the groups, so loading and writing
		// again must give back the same string.
		other.LoadString("name|" + s);
		Hangar.ActivateConfig(other);
		Assert.Equal(s, other.GetString());
		Assert.Equal("Owl Head", other.components[0].name);
		Assert.Equal("Sprayer", other.weapons[1].weaponBase.name);
	}

	[Fact]
	public void WeaponNamesAreComposedFromTheirModules() {
		Boot();
		Run("click Hangar", "click dumb twin explosive rockets", "click Missiles", "click dumb guidance", "click laser guidance",
			"click rocket booster engine", "click vectored thruster engine", "click Done");
		// The button name is put together from the chosen guidance, warhead and body modules.
		Assert.Contains("[Button] laser guided twin explosive missiles", Screen);
		Run("click 1: Autocannon", "click Sprayer", "click standard nozzle", "click wide nozzle", "click Done");
		Assert.Contains("[Button] 1: wide Flamethrower", Screen);
		Run("click 1: wide Flamethrower", "click Particle Beam", "click Done");
		Assert.Contains("[Button] 1: Particle Beam", Screen);
	}

	[Fact]
	public void CrateAmmoPassesOverAnEmptySlotToTheNextWeapon() {
		TestFlight("click 3: Empty Slot", "click Autocannon", "click Done");	// slot 1 full, slot 2 empty
		Transform weapons = Player.transform.Find("Torso/Neck1/Neck2/Neck3/Neck4/Neck5/Weapons");
		Weapon empty = weapons.Find("2").GetComponent<Weapon>();
		Assert.IsType<EmptyWeapon>(empty);
		empty.ammo = 0;	// whatever an empty slot counts, it hands all of a crate on
		Weapon cannon = weapons.Find("3").GetComponent<Weapon>();
		cannon.ammo = 0;
		Player.AddPrimaryAmmo();
		// The crate skips empty slot 2 and gives the cannon a quarter of its maxAmmo.
		Assert.Equal(cannon.w.maxAmmo * 0.25f, cannon.ammo, 3);
		float full = cannon.w.maxAmmo * Player.ammoMult;
		cannon.ammo = full - 10;
		// AddAmmo returns the part of the crate that does not fit, as a fraction of maxAmmo: with
		// maxAmmo 200 and room for 10 rounds, 0.25 − 10/200 = 0.2 is returned and ammo stops at
		// full.
		Assert.Equal(0.25f - 10 / cannon.w.maxAmmo, cannon.AddAmmo(0.25f), 4);	// the part of a crate that does not fit
		Assert.Equal(full, cannon.ammo, 3);
	}

	[Fact]
	public void DemoAccountFallsBackToTheDefaultConfig() {
		Boot();
		Run("click Hangar", "click Head", "click Owl Head");
		Menu.fullVersion = false;	// as a "Connected" login leaves it (J04)
		// With the demo version set, activating a config that uses Owl Head logs "Invalid Config"
		// and falls back to the Raptor Head default.
		Hangar.ActivateConfig(Hangar.config);
		Assert.Contains("Invalid Config", log);
		Assert.Equal("Raptor Head", Hangar.config.components[0].name);
	}

	[Fact]
	public void SurvivalWavesScoreWithAMultiplierThatDamageResets() {
		Boot();
		Run("click Survival", "click Nebula");
		Host.Frames(2);
		LastStand ls = GameObject.FindWithTag("WorldScript").GetComponent<LastStand>();
		ls.AddScore(10);
		Assert.Equal(10, ls.score, 3);
		// Field reads LastStand's multiplier, which is above 1 after a score, so the second 10
		// points add more than 10.
		Assert.True((float)Field(ls, "multiplier") > 1);
		ls.AddScore(10);
		Assert.True(ls.score > 20);
		// Losing half the health resets the multiplier to 1 on the next frame.
		Player.currentHealth = Player.health * 0.5f;
		Host.Frame();
		Assert.Equal(1f, (float)Field(ls, "multiplier"));
		float score = ls.score;
		// Closing the wave adds a flat 100 points, shows the wave as complete and sets currentWave
		// back to 0.
		ls.currentWave = ls.nextWave + 1;
		Host.Frame();
		Assert.Contains("[Label] Wave 1 Complete!", Screen);
		Assert.Equal(score + 100, ls.score, 3);
		Assert.Equal(0, ls.currentWave);
	}
}
