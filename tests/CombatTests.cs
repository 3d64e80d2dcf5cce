// Jobs J10-J16 played in the levels: flying, primary and secondary weapons, specials, damage and death, pickups, enemies.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest {
	static List<Character> Enemies { get { return World.transform.Find("enemies").Cast<Transform>().Select(t => t.GetComponent<Character>()).ToList(); } }
	static Transform Slot(string path) { return Player.transform.Find(path); }
	static Vector3 Aim { get { return (Player.Crosshair.transform.position - Player.transform.position).normalized; } }
	// Live scene objects carrying a T (the stand-in keeps them in GameObject.all).
	static List<T> All<T>() where T : Component {
		var all = (List<GameObject>)typeof(GameObject).GetField("all", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		return all.Where(g => g.active).Select(g => g.GetComponent<T>()).Where(c => c).ToList();
	}

	// Runs frames until the condition holds, at most n (no web requests to wait for here).
	static bool Until(System.Func<bool> done, int n) {
		for (int i = 0; i < n && !done(); i++) Host.Frame();
		return done();
	}

	void FixedCameraFlight(params string[] hangarClicks) {
		TestFlight(hangarClicks);
		if (Menu.relativeMovement) Run("press Fire3");	// the fixed camera
	}

	// Survival on a map with the designed ship, once the first enemy is in.
	Character Survival(string map, params string[] hangarClicks) {
		Boot();
		Run("click Hangar");
		Run(hangarClicks);
		Run("click Back", "click Survival", "click " + map);
		Host.Frames(2);
		if (Menu.relativeMovement) Run("press Fire3");
		Assert.True(Until(() => Enemies.Count > 0, 400));
		return Enemies[0];
	}

	// Puts a character d units along the crosshair line, at rest.
	static void PlaceInFront(Component c, float d) {
		c.transform.position = Player.transform.position + Aim * d;
		c.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	[Fact]
	public void J10_FlyingMovesBoostsHeatsAndShowsTheHud() {
		Boot();
		Run("click Hangar", "click 2: Empty Slot", "click Particle Beam", "click Done", "click Test", "wait 3");
		Assert.True(Menu.relativeMovement);	// the chase camera first
		Run("press Fire3");
		Assert.False(Menu.relativeMovement);
		Assert.Equal(1, PlayerPrefs.GetInt("FixedCamera"));
		Vector3 start = Player.transform.position;
		Run("axis Vertical 1", "wait 30");
		Assert.True(Player.transform.position.z > start.z + 20);
		float cruise = Player.rigidbody.velocity.magnitude;
		Run("hold Boost", "wait 20");	// the default engine is the rocket: more speed while fuel lasts
		Assert.True(Player.GetComponent<Rocket>().boosting);
		Assert.True(Player.rigidbody.velocity.magnitude > cruise * 1.2f);
		Assert.True(Player.fuel < 95);	// 40 a second, less the 20 a second it refills
		Run("release Boost", "axis Vertical 0", "axis Horizontal -1", "wait 20");
		Assert.False(Player.GetComponent<Rocket>().boosting);
		Assert.True(Player.rigidbody.velocity.x < 0);
		Run("axis Horizontal 0", "wait 100");
		Assert.Equal(100, Player.fuel, 1);	// fuel refills
		Vector3 cross = Player.Crosshair.transform.position;
		Run("mouse 800 384");
		Assert.True(Player.Crosshair.transform.position.x > cross.x + 200);	// the crosshair follows the mouse
		Run("mouse 1000 700");
		Transform head = Player.transform.Find("Torso/Neck1/Neck2/Neck3/Neck4/Neck5");
		Vector3 look = Player.Crosshair.transform.position - head.position;
		Assert.True(Vector3.Angle(head.forward, look) < Vector3.Angle(Player.transform.forward, look) - 1);	// the head leads the turn
		Run("hold Fire1");
		Assert.True(Player.currentHeat > 0);
		Run("wait 10");
		Run("release Fire1", "wait 50");
		Assert.True(Player.currentHeat <= 0);	// cooled down
		Run("press Weapon2", "hold Fire1");	// the beam heats faster than the ship cools
		Assert.True(Until(() => Player.overheated, 400));
		Run("wait 1");
		Assert.False(Player.Primary.shooting);
		Run("release Fire1", "wait 60");
		Assert.False(Player.overheated);
		string hud = Screen;
		foreach (string s in new[] { "ammo bar", "heat bar", "fuel bar", "special bar", "Shockwave icon", "crosshair" })
			Assert.Contains("[Texture] " + s, hud);
		Assert.Contains("[Label] Missiles: ", hud);
		Assert.Contains("[Label] x", hud);	// the radar's own ship
		PlayerCamera cam = Camera.main.GetComponent<PlayerCamera>();
		float height = cam.cameraHeight;
		Run("axis Mouse ScrollWheel 0.1", "axis Mouse ScrollWheel 0");
		Assert.Equal(height - 100, cam.cameraHeight, 1);
		Run("press Fire3");
		Assert.True(Menu.relativeMovement);
		Assert.Equal(0, PlayerPrefs.GetInt("FixedCamera"));
	}

	[Fact]
	public void J11_PrimaryWeaponsHitAndCountAmmoAndHeat() {
		Character enemy = Survival("Nebula", "click 1: Autocannon", "click standard ammo", "click explosive ammo", "click standard barrel", "click long barrel", "click Done",
			"click 2: Empty Slot", "click Particle Beam", "click Done", "click 3: Empty Slot", "click Sprayer", "click Done");
		Player.invulnerable = true;	// (the enemies keep off an invulnerable ship)
		Weapon cannon = Slot(Player.weaponPath + "/1").GetComponent<Weapon>();
		Assert.IsType<ProjectileWeapon>(cannon);
		Assert.True(cannon.w.explosive);
		Assert.Equal(20 * 1.3f, cannon.w.damage, 3);	// the long barrel
		PlaceInFront(enemy, 120);
		float ammo = cannon.ammo, health = enemy.currentHealth;
		Run("hold Fire1");
		Assert.NotEmpty(All<Projectile>());
		Assert.True(Player.currentHeat > 0);
		Run("wait 30", "release Fire1");
		Assert.True(!enemy || enemy.currentHealth < health);
		Assert.True(cannon.ammo < ammo);

		Assert.True(Until(() => Enemies.Count > 0, 300));
		enemy = Enemies[0];
		Run("press Weapon2");
		Assert.IsType<BeamWeapon>(Player.Primary);
		PlaceInFront(enemy, 150);
		health = enemy.currentHealth;
		Run("hold Fire1", "wait 10");
		Assert.True(Player.Primary.GetComponent<LineRenderer>().enabled);
		Assert.True(!enemy || enemy.currentHealth < health);
		Run("release Fire1");
		Assert.True(Player.Primary.ammo < Player.Primary.w.maxAmmo * Player.ammoMult);

		Run("press Weapon3");
		Assert.IsType<Sprayer>(Player.Primary);
		Assert.Equal("Flamethrower", Player.Primary.w.weaponBase.GetName(Player.Primary.w));
		Run("hold Fire1", "wait 5");
		Assert.NotEmpty(All<Flame>());
		Run("release Fire1", "press Weapon1");
		Assert.Same(cannon, Player.Primary);
	}

	[Fact]
	public void J12_SecondariesLaunchMissilesLayMinesAndTeleportBearsOnALock() {
		FixedCameraFlight("click Empty Slot", "click Mines", "click Done");
		Run("mouse 512 700", "wait 60", "hold Fire2", "wait 20", "release Fire2");
		Assert.Equal(2, All<Missile>().Count);
		Assert.Contains("[Label] Missiles: ", Screen);
		Run("press SwitchSecondary");
		Assert.Equal('2', Player.secondarySelection);
		Assert.IsType<MineLayer>(Player.Secondary);
		Run("axis Vertical 1", "wait 60", "hold Fire2");
		Assert.True(Until(() => All<Mine>().Any(m => m.rigidbody.velocity.z < -15), 60));	// flying ahead, it leaves them behind at the launch speed
		Run("wait 30", "release Fire2", "axis Vertical 0");
		Assert.NotEmpty(All<Mine>());
		Assert.Contains("[Label] Mines: ", Screen);

		Character enemy = Survival("Nebula", "click Empty Slot", "click Assault Teleporter", "click Done");
		Player.invulnerable = true;
		Run("press SwitchSecondary");
		Assert.IsType<AssaultTeleporter>(Player.Secondary);
		Assert.True(Until(() => Screen.Contains("[Label] Bears: Ready"), 300));
		Run("press Fire2");
		Assert.Empty(All<AngryBears>());	// no lock, no bears
		for (int i = 0; i < 40 && Player.Target == null; i++) {
			enemy.transform.position = Player.Crosshair.transform.position;
			Host.Frame();
		}
		Assert.Same(enemy, Player.Target);
		Run("press Fire2");
		Assert.Single(All<AngryBears>());
		Assert.Same(enemy.transform, All<AngryBears>()[0].transform.parent);
		Assert.Contains("[Label] Bears: Rampaging", Screen);
	}

	[Fact]
	public void J13_SpecialsShieldBlastTeleportAndIrradiate() {
		FixedCameraFlight("click Space: Shockwave", "click Shield");
		SpecialAbility s = Player.GetComponent<Shield>();
		Run("hold Jump", "wait 5");
		Assert.True(Player.invulnerable);
		Run("release Jump");
		Assert.False(Player.invulnerable);
		Assert.True(s.ammo < 50);

		FixedCameraFlight();	// the shockwave: charge while held, blast on release
		Asteroid rock = All<Asteroid>()[0];
		rock.transform.position = Player.transform.position + new Vector3(100, 0, 0);
		float health = rock.currentHealth;
		Run("hold Jump", "wait 20");
		Assert.True(Player.transform.Find("chargeSound").audio.isPlaying);
		Run("release Jump");
		Assert.True(rock.currentHealth < health);

		FixedCameraFlight("click Space: Shockwave", "click Teleporter");
		Run("mouse 900 200", "wait 10");
		Vector3 to = Player.Crosshair.transform.position;
		Run("press Jump");
		Assert.True((Player.transform.position - to).magnitude < 10);

		FixedCameraFlight("click Space: Shockwave", "click Irradiator");
		rock = All<Asteroid>()[0];
		rock.transform.position = Player.transform.position + new Vector3(200, 0, 0);
		health = rock.currentHealth;
		Run("hold Jump", "wait 20", "release Jump");
		Assert.True(rock.currentHealth < health);
		Assert.True(Player.GetComponent<Irradiator>().ammo < 50);
	}

	[Fact]
	public void J14_RammingAndSplashHurtRegenerationHealsAndDeathIsAnnounced() {
		FixedCameraFlight();
		Asteroid rock = All<Asteroid>()[0];
		rock.transform.position = Player.transform.position + new Vector3(0, 0, 60);
		rock.rigidbody.velocity = new Vector3(0, 0, -300);	// on a collision course
		Run("wait 5");
		float afterRam = Player.currentHealth;
		Assert.True(afterRam < Player.health);
		Run("wait 60");
		Assert.True(Player.currentHealth > afterRam);	// regeneration after a second without damage
		Assert.True(Until(() => Player.currentHealth >= Player.health - 1, 400));

		rock.transform.position = Player.transform.position + Aim * 60;
		rock.rigidbody.velocity = Vector3.zero;
		float blast = rock.explosionDamage;
		Run("hold Fire1");
		Assert.True(Until(() => !rock, 600));	// shot to pieces (the hits push it off a little): its blast reaches the ship
		Run("release Fire1");
		Assert.InRange(Player.health - Player.currentHealth, 2, blast - 10);	// less than the full blast: it falls off with distance

		Player.GetComponent<Hitbox>().ApplyDamage(1000, "kinetic");
		Run("wait 3");
		Assert.Contains("[Box] You are dead.", Screen);
		Assert.Contains("[Button] Play Again!", Screen);
	}

	[Fact]
	public void J15_CratesGiveHealthAmmoAndPowerAndExpire() {
		GameObject[] drops = Survival("Nebula").dropTable;
		Player.invulnerable = true;
		Assert.True(Until(() => {	// enemies shot down until one drops a crate (a null entry drops nothing)
			foreach (Character e in Enemies) e.currentHealth = 0;
			return All<Pickup>().Count > 0;
		}, 2000));
		PlayerController p = Player;
		Weapon cannon = Slot(p.weaponPath + "/1").GetComponent<Weapon>(), missiles = Slot("Torso/1").GetComponent<Weapon>();
		cannon.ammo = missiles.ammo = 0;	// spent
		SpecialAbility special = p.GetComponent<SpecialAbility>();
		float power = special.ammo;
		foreach (GameObject drop in drops.Where(d => d))
			Object.Instantiate(drop, p.transform.position + new Vector3(0, 0, 20), Quaternion.identity);
		Run("wait 3");
		Assert.DoesNotContain(All<Pickup>(), c => (c.transform.position - p.transform.position).magnitude < 30);	// collected
		Assert.True(p.currentHealth > p.health);
		Assert.Equal(cannon.w.maxAmmo * 0.25f, cannon.ammo, 3);
		Assert.True(missiles.ammo > 0);
		Assert.Equal(power + 50, special.ammo, 3);

		GameObject far = (GameObject)Object.Instantiate(drops[0], p.transform.position + new Vector3(500, 0, 0), Quaternion.identity);
		float mega = p.currentHealth;
		Run("wait 700");
		Assert.True(far);
		Assert.True(p.currentHealth < mega - 10);	// health above the maximum bleeds off
		Run("wait 100");
		Assert.False(far);	// left for 15 s, it expires
	}

	[Fact]
	public void J16_EnemiesChaseTheNearestPlayerBlowUpAndGunshipsFire() {
		AICharacter first = (AICharacter)Survival("Nightmare");
		Assert.Equal(4, All<SpikeyMine>().Count);
		Assert.Equal(2, All<Asteroid>().Count);
		Assert.True(All<Asteroid>().All(a => a.rigidbody.velocity.magnitude > 0));	// spawned drifting
		Run("wait 1");
		Assert.Same(Player.gameObject, first.Target);
		float d = (first.transform.position - Player.transform.position).magnitude;
		Run("wait 50");
		Assert.True((first.transform.position - Player.transform.position).magnitude < d - 50);	// closing in
		Assert.True(Until(() => Enemies.Any(e => e is BombDrone), 600));
		BombDrone bomber = Enemies.OfType<BombDrone>().First();
		float health = Player.currentHealth;
		Assert.True(Until(() => !bomber, 1000));	// it rams the ship and blows up
		Assert.True(Player.currentHealth < health - 50);
		Assert.Equal(World.currentEnemies, Enemies.Count);	// counted dead once
		Player.invulnerable = true;	// the drones now keep off; gunships do not
		Assert.True(Until(() => Enemies.Any(e => e is AISharpShooter), 3000));	// one of the wave's three kinds, picked at random
		AISharpShooter gunship = Enemies.OfType<AISharpShooter>().First();
		gunship.transform.position = Player.transform.position + new Vector3(0, 0, 250);
		Assert.True(Until(() => All<AIProjectile>().Count > 0, 200));
		gunship.transform.position = Player.transform.position + new Vector3(0, 0, 400);	// beyond 300: it leads a target crossing its aim
		Player.rigidbody.velocity = new Vector3(100, 0, 0);
		gunship.Target = Player.gameObject;
		gunship.findMoveDirection();
		float p = gunship.Weapons[0].projectileSpeed;
		Assert.Equal(100 * Mathf.Sqrt(p * p - 100 * 100) / p, ((Vector3)Field(gunship, "hitLocation") - Player.transform.position).magnitude, 1);
	}
}
