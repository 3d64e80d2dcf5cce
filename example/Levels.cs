// The game's levels in build order, built in code from what the scripts look up (shared/notes/scene-inventory.md).
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Levels
{
	/// <summary>
	/// The same array names the two network levels at registration and fills MultiplayerMenu's
	/// list, so the two stay in step.
	/// </summary>
	public static readonly string[] multiplayerLevels = { "DM-Nebula", "Coop-Nebula" };

	// Registers every level (index 0 first) and makes the prefab templates; Host.Start() then boots the game.
	public static void Register()
	{
		// Skin is made before Prefabs because Ship copies the static skin into its controller;
		// Prefabs runs before any level, so the delegates below find their templates. With index 0
		// first, this gives Boot 0, MenuBackground 1, SB-Nebula 2 and so on, up to Coop-Nebula 9.
		skin = Skin();
		Prefabs();
		Host.RegisterLevel("Boot", Boot);
		Host.RegisterLevel("MenuBackground", MenuBackground);
		// A SinglePlayer world on the Nebula map with a spawner of three asteroids.
		Host.RegisterLevel("SB-Nebula", delegate { Game<SinglePlayer>("Nebula"); Asteroids(3); });
		// Survival on Nebula: drones and rocket drones first, then gunships and bomb drones under
		// a KillDozer boss.
		Host.RegisterLevel("LS-Nebula", delegate { Survival("Nebula", new GameObject[] { chaser, rocketChaser }, new GameObject[] { gunship, bomber }); });
		// Nightmare reuses Survival with other enemy lists and adds a spawner of four Spikey
		// Mines.
		Host.RegisterLevel("LS-Nightmare", delegate { Survival("Nightmare", new GameObject[] { gunship, bomber, rocketChaser }, new GameObject[] { gunship, bomber, chaser }); Spawner(spikey, 4, "Spikey Mines"); });
		Host.RegisterLevel("Movement", Movement);
		Host.RegisterLevel("Shooting", Shooting);
		Host.RegisterLevel("CampaignBackground", Campaign);
		Host.RegisterLevel(multiplayerLevels[0], delegate { Multiplayer<MultiPlayer>(); Asteroids(3); });
		// Coop gets a single wave of a drone, a rocket drone and a gunship at spawnTime 2.
		Host.RegisterLevel(multiplayerLevels[1], delegate { Multiplayer<Coop>().waves = new Wave[] { NewWave(2, chaser, rocketChaser, gunship) }; });
	}

	/// <summary>
	/// Set by Boot and read later by Config, Parts, Lab and Shooting; Shooting's level depends on
	/// Boot having run earlier, since the static field keeps the hangar between levels.
	/// </summary>
	static Hangar hangar;

	// ---- level 0: the MainMenu object, kept for the whole game

	static void Boot()
	{
		// Hangar is added before Parts fills its lists, and Parts runs before Config and Lab,
		// which index into those lists.
		GameObject m = new GameObject("MainMenu");
		m.tag = "Menu";
		Menu menu = Add<Menu>(m);
		menu.skin = skin;
		menu.titleBig = Tex("title", 1024, 128);
		menu.titleSmall = Tex("title small", 512, 64);
		menu.musicOn = Tex("music on", 20, 20);
		menu.musicOff = Tex("music off", 20, 20);
		hangar = Add<Hangar>(m);
		hangar.skin = skin;
		Parts(Obj("Parts", m));
		Config(m);
		Dialogue d = Add<Dialogue>(m);
		d.skin = skin;
		d.icon = Tex("pilot");
		Add<MultiplayerMenu>(m).levels = multiplayerLevels;
		Add<Kongregate>(m);
		Lab(m);
		Add<AudioSource>(m);
		Add<NetworkView>(m);
		// Eight more PlayerConfig children beside the menu's own, nine in all, each with its own
		// five slot objects.
		for (int i = 0; i < 8; i++)
			Config(Obj("MultiConfig" + i, m));
	}

	static PlayerConfig Config(GameObject g)
	{
		PlayerConfig c = Add<PlayerConfig>(g);
		// The default loadout by index: Raptor Head, Light Torso, Rocket Engine and Red Paint,
		// with the Shockwave special; all five slots start without a weapon base.
		c.components = new ShipComponent[] { hangar.heads[0], hangar.torsos[0], hangar.engines[1], hangar.armors[0] };
		c.specialAbility = hangar.specialAbilities[1];
		c.weapons = new WeaponConfig[] { Slot(g, "Weapon1", null), Slot(g, "Weapon2", null), Slot(g, "Weapon3", null) };
		c.secondaries = new WeaponConfig[] { Slot(g, "Secondary1", null), Slot(g, "Secondary2", null) };
		return c;
	}

	// A weapon slot's config; with a weapon base, fitted with each module list's first module.
	static WeaponConfig Slot(GameObject parent, string name, WeaponBase b)
	{
		WeaponConfig w = Add<WeaponConfig>(Obj(name, parent));
		w.explosionEffect = det;
		// Without a base, the slot keeps only its explosion effect.
		if (b != null)
		{
			w.weaponBase = b;
			w.components = new Module[b.components.Length];
			// One module per list, always the first: an Autocannon slot gets standard ammo and the
			// standard barrel. A base whose list array is empty gets an empty module array.
			for (int i = 0; i < b.components.Length; i++)
				w.components[i] = b.components[i].modules[0];
		}
		return w;
	}

	static T Part<T>(GameObject parent, string name, bool demo, string description) where T : Module
	{
		// Each part is its own child object, named after the part, under the parent passed in.
		T p = Add<T>(Obj(name, parent));
		p.inDemo = demo;
		p.description = description;
		return p;
	}

	static ModuleArray Modules(string type, params Module[] modules) { return new ModuleArray { moduleType = type, modules = modules }; }

	/// <summary>
	/// Waves start with no bosses; Survival adds one afterwards.
	/// </summary>
	static Wave NewWave(float spawnTime, params GameObject[] enemies) { return new Wave { enemies = enemies, bosses = new GameObject[0], spawnTime = spawnTime }; }

	// The parts the hangar offers.
	static void Parts(GameObject p)
	{
		// The descriptions put a backtick between their entries.
		ShipComponent raptor = Part<ShipComponent>(p, "Raptor Head", true, "Balanced optics.`View distance +150");
		raptor.viewRange = 150;
		raptor.meshPath = meshes[0];
		ShipComponent owl = Part<ShipComponent>(p, "Owl Head", false, "Long range optics.`View distance +400`Health -25");
		owl.viewRange = 400;
		owl.health = -25;
		owl.meshPath = meshes[1];
		ShipComponent light = Part<ShipComponent>(p, "Light Torso", true, "Fast and fragile.`Mass +5");
		light.mass = 5;
		light.meshPath = meshes[2];
		ShipComponent heavy = Part<ShipComponent>(p, "Heavy Torso", true, "Armoured.`Health +200`Mass +35`Heat capacity +100");
		heavy.health = 200;
		heavy.mass = 35;
		heavy.heatCapacity = 100;
		heavy.meshPath = meshes[3];
		// Index order in each hangar list is what Config, Shooting and Lab pick by.
		hangar.heads = new ShipComponent[] { raptor, owl };
		hangar.torsos = new ShipComponent[] { light, heavy };
		// Index 1, the Rocket Engine, is Config's default. Index 2, the Warp Drive, has its
		// moveSpeed and forwardBonus set through casts on the next two lines because the array is
		// typed ShipComponent, and it is the part Warp Theory unlocks.
		hangar.engines = new ShipComponent[] { EngineCfg(p, "Plasma Thruster", "PlasmaThruster", true, 900000, 0.5f, 30), EngineCfg(p, "Rocket Engine", "Rocket", true, 600000, 0, 40), EngineCfg(p, "Warp Drive", "WarpDrive", false, 300, 0, 30) };
		((EngineConfig)hangar.engines[2]).moveSpeed = 1000000;
		((EngineConfig)hangar.engines[2]).forwardBonus = 250000;
		// Black Paint passes Color.white as its optics colour; every paint gets the same eight
		// hull textures.
		hangar.armors = new ShipComponent[] { Paint(p, "Red Paint", "red", new Color(1, 0.2f, 0.2f), true), Paint(p, "Blue Paint", "blue", new Color(0.3f, 0.5f, 1), true), Paint(p, "Black Paint", "black", Color.white, false) };
		// Index 1, Shockwave, is the default special; the effects are the shield, explosion, flash
		// and glow templates.
		hangar.specialAbilities = new SpecialConfig[] { Special(p, "Shield", "Shield", true, 25, 0, shieldFx), Special(p, "Shockwave", "Shockwave", true, 20, 0, det), Special(p, "Teleporter", "Teleporter", true, 15, 1, flash), Special(p, "Irradiator", "Irradiator", false, 12, 0, glow) };

		Ammo standard = Ammunition(p, "standard", true, "kinetic");
		standard.explosionReplacementDamage = 0.3f;
		Ammo explosive = Ammunition(p, "explosive", true, "kinetic");
		explosive.explosive = true;
		explosive.explosiveDamageType = "kinetic";
		Ammo incendiary = Ammunition(p, "incendiary", false, "fire");
		Barrel barrel = BarrelMod(p, "standard", true, 1, 1, 1);
		// BarrelMod scales scatter by 1/speed: the long barrel's speed 1.4 gives scatter about
		// 0.71, projectile length 1.4 and heat 1.3, at a 0.7 fire rate.
		Barrel longBarrel = BarrelMod(p, "long", true, 1.3f, 0.7f, 1.4f);
		Barrel gatling = BarrelMod(p, "gatling", false, 0.6f, 2.5f, 1);
		// Cannon derives heat and explosion damage from damage: the Autocannon's 20 gives heat 4
		// and explosion damage 40, the Railgun's 120 gives 24 and 240.
		ProjectileBase cannon = Cannon(p, "Autocannon", true, 20, 6, 900, 400);
		cannon.components = new ModuleArray[] { Modules("ammo", standard, explosive, incendiary), Modules("barrel", barrel, longBarrel, gatling) };
		ProjectileBase rail = Cannon(p, "Railgun", false, 120, 1, 2500, 60);
		rail.penetration = 200;
		// The Railgun takes the Autocannon's ModuleArray[] object itself, so both offer the same
		// ammo and barrel modules, and a change to one list shows in both.
		rail.components = cannon.components;

		SprayerBase sprayer = Part<SprayerBase>(p, "Sprayer", true, "Sprays burning fuel.");
		sprayer.projectileSpeed = 500;
		sprayer.projectile = flame;
		sprayer.scatter = 60;
		sprayer.heat = 40;
		sprayer.damage = 60;
		sprayer.damageType = "fire";
		sprayer.maxAmmo = 100;
		sprayer.ammoUsage = 8;
		sprayer.loopSound = Clip("flame loop", 1);
		// The nozzles are new Barrel parts, separate from the cannon's barrels, even though
		// "standard" repeats the same numbers.
		sprayer.components = new ModuleArray[] { Modules("fuel", Fuel(p, "napalm", "Flamethrower", "fire", true), Fuel(p, "plasma", "Plasma Sprayer", "energy", false)), Modules("nozzle", BarrelMod(p, "standard", true, 1, 1, 1), BarrelMod(p, "wide", true, 0.8f, 1, 1)) };

		ParticleBeam beam = Part<ParticleBeam>(p, "Particle Beam", true, "A continuous beam of energy.");
		beam.heat = 60;
		beam.damage = 150;
		beam.damageType = "energy";
		beam.maxAmmo = 100;
		beam.ammoUsage = 10;
		beam.explosionRadius = 60;
		beam.hitEffect = flash;
		beam.beamEffect = Tex("beam");
		beam.loopSound = Clip("beam loop", 1);
		BeamFocus focus = Part<BeamFocus>(p, "standard", true, "A steady beam.");
		// The cannon focus differs from the standard one by beamCannon, a 4x damage multiplier,
		// its flares and blast sounds.
		BeamFocus cannonFocus = Part<BeamFocus>(p, "cannon", true, "Charges while held, fires a blast when released.");
		cannonFocus.beamCannon = true;
		cannonFocus.damageMultiplier = 4;
		cannonFocus.muzzleFlare = flash;
		cannonFocus.beamCannonFlare = glow;
		cannonFocus.explosionSounds = Clips("beam blast");
		// Both beam modules come from Beam with heat 120, damage 150 and range 800, and differ
		// only in name and damage type.
		beam.components = new ModuleArray[] { Modules("beam", Beam(p, "particle", "Particle Beam", "energy", true), Beam(p, "gamma", "Gamma Beam", "radiation", false)), Modules("focus", focus, cannonFocus) };

		WeaponBase storage = Part<WeaponBase>(p, "Ammo Storage", true, "More ammunition for the other weapons.");
		storage.ammo = true;
		WeaponBase backup = Part<WeaponBase>(p, "Backup Systems", true, "More health.");
		backup.backups = true;
		WeaponBase empty = Part<WeaponBase>(p, "Empty Slot", true, "Less mass.");
		empty.empty = true;
		// Indexes are 0 Autocannon, 1 Sprayer, 2 Particle Beam, 3 Railgun, 4 Ammo Storage, 5
		// Backup Systems and 6 Empty Slot; Shooting picks 0, 1 and 6.
		hangar.weaponTypes = new WeaponBase[] { cannon, sprayer, beam, rail, storage, backup, empty };

		MissileBase missiles = Part<MissileBase>(p, "Missiles", true, "Guided explosives.");
		missiles.damage = 60;
		missiles.damageType = "kinetic";
		missiles.shotsPerSecond = 2;
		missiles.launchSpeed = 150;
		missiles.travelTime = 5;
		missiles.maxAmmo = 12;
		missiles.ammoUsage = 1;
		missiles.projectileNumber = 2;
		missiles.explosionRadius = 60;
		missiles.explosionDamage = 120;
		missiles.explosionDamageType = "kinetic";
		missiles.explosionColor = new Color(1, 0.6f, 0.2f);
		missiles.explosionSounds = Clips("missile explosion");
		missiles.shotSounds = Clips("missile launch");
		missiles.missile = missile;
		// These defaults match the first guidance and engine modules, the dumb guidance and the
		// rocket booster.
		missiles.guidanceSystem = guideDumb;
		missiles.engine = rocketEngine;
		// Only the homing guidance takes a lock time, 0.5.
		missiles.components = new ModuleArray[] {
			Modules("guidance", Guide(p, "dumb", guideDumb, 0), Guide(p, "laser", guideLaser, 0), Guide(p, "homing", guideHoming, 0.5f)),
			Modules("engine", Thruster(p, "rocket booster", rocketEngine), Thruster(p, "vectored thruster", vectorEngine)),
			Modules("warhead", Warhead(p, "explosive", "kinetic", true), Warhead(p, "incendiary", "fire", false)),
			Modules("pod", PodMod(p, "twin", 2, 1, 1), PodMod(p, "quad", 4, 0.7f, 0.6f)) };

		MineBase mines = Part<MineBase>(p, "Mines", true, "Left behind; they blow up when an enemy comes close.");
		mines.damage = 30;
		mines.damageType = "kinetic";
		mines.shotsPerSecond = 1.5f;
		mines.launchVelocity = 20;
		mines.travelTime = 20;
		mines.drag = 2;
		mines.maxAmmo = 10;
		mines.ammoUsage = 1;
		mines.explosionRadius = 80;
		mines.explosionDamage = 150;
		mines.explosionDamageType = "kinetic";
		mines.mine = mine;
		mines.mineColor = new Color(1, 0, 0);
		// Large mines lay one at a time at 1.6 scale and double damage; both charges are in the
		// demo.
		mines.components = new ModuleArray[] { Modules("charge", Warhead(p, "explosive", "kinetic", true), Warhead(p, "incendiary", "fire", true)), Modules("mines", PodMod(p, "small", 3, 1, 1), PodMod(p, "large", 1, 1.6f, 2)) };

		ATBase teleporter = Part<ATBase>(p, "Assault Teleporter", true, "Teleports angry bears onto a locked target.");
		teleporter.heat = 10;
		teleporter.shotsPerSecond = 0.2f;
		teleporter.lockTime = 0.5f;
		teleporter.hitEffect = bears;
		// Indexes are 0 Missiles, 1 Mines and 2 Assault Teleporter, followed by the same three
		// storage, backup and empty objects the weapon list holds.
		hangar.secondaryTypes = new WeaponBase[] { missiles, mines, teleporter, storage, backup, empty };
	}

	static EngineConfig EngineCfg(GameObject p, string name, string script, bool demo, float power, float duration, float fuel)
	{
		// script also starts the description: "Rocket" gives "Rocket booster.". Every engine uses
		// flash as its effect.
		EngineConfig e = Part<EngineConfig>(p, name, demo, script + " booster.");
		e.engineScript = script;
		e.power = power;
		e.duration = duration;
		e.fuelUsage = fuel;
		e.effect = flash;
		e.flareTex = Tex(name + " flare");
		e.boostSounds = Clips("boost");
		e.loopSound = Clip("boost loop", 1);
		return e;
	}

	static ShipComponent Paint(GameObject p, string name, string color, Color optics, bool demo)
	{
		// The colour word goes into the description and the color field, and the material targeted
		// is always "Hull", the name Frame gives the hull renderers.
		ShipComponent c = Part<ShipComponent>(p, name, demo, "Paints the hull " + color + ".");
		c.color = color;
		c.materialName = "Hull";
		c.opticsColor = optics;
		c.opticsTex = Tex(color + " optics", 32, 8);
		c.red = Tex("hull red");
		c.green = Tex("hull green");
		c.blue = Tex("hull blue");
		c.yellow = Tex("hull yellow");
		c.purple = Tex("hull purple");
		c.orange = Tex("hull orange");
		c.darkBlue = Tex("hull dark blue");
		c.black = Tex("hull black");
		return c;
	}

	static SpecialConfig Special(GameObject p, string name, string script, bool demo, float ammoUsage, float cooldown, GameObject effect)
	{
		// Only the Teleporter has a nonzero cooldown, 1.
		SpecialConfig s = Part<SpecialConfig>(p, name, demo, script + " special ability.");
		s.scriptName = script;
		s.ammoUsage = ammoUsage;
		s.cooldown = cooldown;
		s.effect = effect;
		s.icon = Tex(name + " icon");
		s.loopSound = Clip(name + " loop", 1);
		s.activateSounds = Clips(name + " on");
		s.deactivateSounds = Clips(name + " off");
		return s;
	}

	static ProjectileBase Cannon(GameObject p, string name, bool demo, float damage, float rate, float speed, float ammo)
	{
		// Every cannon is explosive with a 30-unit radius, fires the bullet template and uses
		// flash for its hits and muzzle.
		ProjectileBase g = Part<ProjectileBase>(p, name, demo, "Fires bullets.");
		g.damage = damage;
		g.damageType = "kinetic";
		g.shotsPerSecond = rate;
		g.heat = damage / 5;
		g.projectileSpeed = speed;
		g.scatter = 40;
		g.inertiaMultiplier = 1;
		g.projectileNumber = 1;
		g.travelTime = 1.2f;
		g.maxAmmo = ammo;
		g.ammoUsage = 1;
		g.explosive = true;
		g.explosionRadius = 30;
		g.explosionDamage = damage * 2;
		g.explosionDamageType = "kinetic";
		g.projectile = bullet;
		g.projectileTex = Tex("bullet");
		g.projectileLength = 4;
		g.projectileWidth = 1;
		g.animateProjectile = true;
		g.hitEffect = flash;
		g.muzzleFlare = flash;
		g.shotSounds = Clips(name + " shot");
		g.explosionSounds = Clips("bullet explosion");
		return g;
	}

	static Ammo Ammunition(GameObject p, string name, bool demo, string damageType)
	{
		// Every multiplier starts at 1 and the explosive damage type follows the ammo's own type;
		// callers change only what differs.
		Ammo a = Part<Ammo>(p, name, demo, name + " rounds.");
		a.damageMultiplier = 1;
		a.damageType = damageType;
		a.speedMultiplier = 1;
		a.scatterMultiplier = 1;
		a.projectileNumber = 1;
		a.explosiveDamageMultiplier = 1;
		a.explosiveDamageType = damageType;
		a.projectileLengthMultiplier = 1;
		a.projectileWidthMultiplier = 1;
		a.projectileTex = Tex(name + " round");
		return a;
	}

	static Ammo Warhead(GameObject p, string name, string damageType, bool demo)
	{
		// A Warhead is Ammunition with explosive set; the missile warheads and mine charges come
		// from here.
		Ammo a = Ammunition(p, name, demo, damageType);
		a.explosive = true;
		return a;
	}

	static Barrel BarrelMod(GameObject p, string name, bool demo, float damage, float rate, float speed)
	{
		Barrel b = Part<Barrel>(p, name, demo, name + " barrel.");
		// The heat multiplier follows damage and the projectile length follows speed.
		b.damageMultiplier = damage;
		b.fireRateMultiplier = rate;
		b.speedMultiplier = speed;
		b.scatterMultiplier = 1 / speed;
		b.heatMultiplier = damage;
		b.projectileLengthMultiplier = speed;
		b.projectileWidthMultiplier = 1;
		return b;
	}

	static SprayerAmmo Fuel(GameObject p, string name, string weapName, string damageType, bool demo)
	{
		// Both fuels fire the flame template for 0.6 s with scatter 60.
		SprayerAmmo f = Part<SprayerAmmo>(p, name, demo, name + " fuel.");
		f.weapName = weapName;
		f.heatMultiplier = 1;
		f.damageMultiplier = 1;
		f.damageType = damageType;
		f.projectile = flame;
		f.travelTime = 0.6f;
		f.scatter = 60;
		f.loopSound = Clip(name + " loop", 1);
		return f;
	}

	static BeamAmmo Beam(GameObject p, string name, string weapName, string damageType, bool demo)
	{
		BeamAmmo b = Part<BeamAmmo>(p, name, demo, name + " beam.");
		b.weapName = weapName;
		b.heat = 120;
		b.damage = 150;
		b.damageType = damageType;
		b.beamEffect = Tex(name + " beam");
		b.beamRange = 800;
		return b;
	}

	static MissileComponent Guide(GameObject p, string name, Transform guidance, float lockTime)
	{
		// Guidance modules are always marked for the demo, as are the engine and pod modules.
		MissileComponent m = Part<MissileComponent>(p, name, true, name + " guidance.");
		m.guidanceSystem = guidance;
		m.lockTime = lockTime;
		return m;
	}

	static MissileComponent Thruster(GameObject p, string name, Transform engine)
	{
		MissileComponent m = Part<MissileComponent>(p, name, true, name + " engine.");
		m.engine = engine;
		return m;
	}

	static Pod PodMod(GameObject p, string name, int number, float scale, float damage)
	{
		// radiusMultiplier follows scale: "quad" fires 4 at a time at 0.7 scale and 0.6 damage.
		Pod pod = Part<Pod>(p, name, true, number + " at a time.");
		pod.projectileNumber = number;
		pod.scale = scale;
		pod.damageMultiplier = damage;
		pod.radiusMultiplier = scale;
		pod.shotsPerSecondMultiplier = 1;
		pod.scatter = 5;
		return pod;
	}

	static void Lab(GameObject m)
	{
		// The techs form a chain from Basic Weapons through Beam Physics and Singularity Theory to
		// Warp Theory. Only the last unlocks anything, the Warp Drive, and only Basic Weapons is
		// held at the start.
		GameObject lab = Obj("Lab", m);
		Technology basic = Add<Technology>(Obj("Basic Weapons", lab));
		Technology beams = Add<Technology>(Obj("Beam Physics", lab));
		Technology singularity = Add<Technology>(Obj("Singularity Theory", lab));
		Technology warp = Add<Technology>(Obj("Warp Theory", lab));
		beams.requirements = new Technology[] { basic };
		singularity.requirements = new Technology[] { beams };
		warp.requirements = new Technology[] { singularity };
		warp.unlocks = new Module[] { hangar.engines[2] };
		LabMenu l = Add<LabMenu>(m);
		l.skin = skin;
		l.startingTechs = new Technology[] { basic };
		l.techs = new Technology[] { basic, beams, singularity, warp };
	}

	// ---- levels

	static void MenuBackground()
	{
		// The hangar's display ship has only Frame's hull, with no controller, and is found by its
		// HangarShip tag; the camera is placed 600 units above the origin.
		GameObject s = new GameObject("MenuShip");
		s.tag = "HangarShip";
		Frame(s);
		Cam(new Vector3(0, 600, 0));
		// Three cosmetic asteroids, flagged cosmetic.
		AsteroidSpawner a = Add<AsteroidSpawner>(new GameObject("Cosmetic Asteroids"));
		a.asteroidToSpawn = cosmetic;
		a.number = 3;
		a.cosmetic = true;
	}

	static GameObject Cam(Vector3 position)
	{
		GameObject c = new GameObject("Main Camera");
		c.tag = "MainCamera";
		c.transform.position = position;
		Add<Camera>(c);
		return c;
	}

	// Every game level: the WorldScript object with "enemies" and "allies", the camera, the backdrop.
	static T Game<T>(string map) where T : WorldScript
	{
		// The enemies and allies children must exist under World; Movement finds allies by name.
		GameObject g = new GameObject("World");
		g.tag = "WorldScript";
		T ws = Add<T>(g);
		ws.skin = skin;
		ws.mapname = map;
		Obj("enemies", g);
		Obj("allies", g);
		// The camera sits at (0, 840, -560), above and behind the spawn point, and its
		// PlayerCamera gets a fresh Listener object.
		Add<PlayerCamera>(Cam(new Vector3(0, 840, -560))).Listener = new GameObject("Listener");
		GameObject nebula = new GameObject("Nebula");
		Rend(nebula);
		Add<NebulaRotation>(nebula).speed = 1;
		GameObject edge = new GameObject("Map Edge");
		Rend<LineRenderer>(edge, "Edge");
		Add<MapEdge>(edge).degreesPerSegment = 10;
		// The is test also matches subclasses, so both network levels (Multiplayer<T> requires T
		// to be a MultiPlayer) skip the local ship; every other level spawns one at (0, 40, 0).
		if (!(ws is MultiPlayer))
			Object.Instantiate(ship, new Vector3(0, 40, 0), Quaternion.identity);
		return ws;
	}

	static void Spawner(GameObject prefab, int number, string name)
	{
		GameObject g = new GameObject(name);
		// Spawners sit at the ship's spawn height, 40, with a speed of 30.
		g.transform.position = new Vector3(0, 40, 0);
		AsteroidSpawner a = Add<AsteroidSpawner>(g);
		a.asteroidToSpawn = prefab;
		a.number = number;
		a.speed = 30;
		Add<NetworkView>(g);
	}

	static void Asteroids(int number) { Spawner(asteroid, number, "Asteroids"); }

	static void Survival(string map, GameObject[] first, GameObject[] second)
	{
		// There are three waves: the first list at spawnTime 3, the second list with a KillDozer
		// boss at 3, then each list's first enemy at 2.5. For LS-Nebula that last wave is a drone
		// and a gunship.
		Wave boss = NewWave(3, second);
		boss.bosses = new GameObject[] { dozer };
		Game<LastStand>(map).waves = new Wave[] { NewWave(3, first), boss, NewWave(2.5f, first[0], second[0]) };
		Asteroids(2);
	}

	static void Movement()
	{
		MoveTutorial t = Game<MoveTutorial>("Movement");
		t.drPlutonium = Tex("dr plutonium");
		t.grimdarkian = Tex("grimdarkian");
		t.tutorialWASD = Tex("tutorial wasd", 256, 256);
		t.tutorialShoot = Tex("tutorial shoot", 256, 256);
		// Marker 3 sits at the scene root; marker 7 goes under allies, which Game created.
		Marker(t, 3, new Vector3(0, 40, -300), null);
		Marker(t, 7, new Vector3(600, 40, -900), t.transform.Find("allies").gameObject);
	}

	static void Marker(MoveTutorial t, int stage, Vector3 position, GameObject parent)
	{
		GameObject g = Obj("Marker " + stage, parent);
		g.transform.position = position;
		MoveTutorialTrigger m = Add<MoveTutorialTrigger>(g);
		m.tutorial = t;
		m.stage = stage;
		// A 60-unit trigger sphere.
		Sphere(g, 60, true);
		Rend(g);
	}

	static void Shooting()
	{
		ShootTutorial t = Game<ShootTutorial>("Shooting");
		// Four waves, each at spawnTime 2.
		t.waves = new Wave[] { NewWave(2, chaser, chaser), NewWave(2, chaser, bomber), NewWave(2, rocketChaser, chaser), NewWave(2, gunship) };
		GameObject target = new GameObject("Target");
		// The target stands 250 units ahead of the ship's spawn point.
		target.transform.position = new Vector3(0, 40, 250);
		Character c = Add<Character>(target);
		c.health = 50;
		c.explosionEffect = det;
		Add<Hitbox>(target);
		Body(target, 50, 5);
		Sphere(target, 15, false);
		Rend(target);
		t.firstTarget = target;
		// The prompts expect slot 2 = flamethrower, secondary 2 = missiles and the shockwave.
		GameObject g = new GameObject("Tutorial Ship Config");
		PlayerConfig pc = Add<PlayerConfig>(g);
		pc.components = new ShipComponent[] { hangar.heads[0], hangar.torsos[0], hangar.engines[1], hangar.armors[0] };
		pc.specialAbility = hangar.specialAbilities[1];
		pc.weapons = new WeaponConfig[] { Slot(g, "Weapon1", hangar.weaponTypes[0]), Slot(g, "Weapon2", hangar.weaponTypes[1]), Slot(g, "Weapon3", hangar.weaponTypes[6]) };
		pc.secondaries = new WeaponConfig[] { Slot(g, "Secondary1", hangar.secondaryTypes[1]), Slot(g, "Secondary2", hangar.secondaryTypes[0]) };
		// Game has already spawned the ship tagged Player, so FindWithTag finds it here and gives
		// it the tutorial loadout.
		GameObject.FindWithTag("Player").GetComponent<PlayerController>().config = pc;
	}

	static void Campaign()
	{
		Cam(new Vector3(0, 600, 0));
		CampaignMenu c = Add<CampaignMenu>(new GameObject("Campaign"));
		c.skin = skin;
		List<GameObject> levels = new List<GameObject>();
		// "Outer Rim" is not a registered level name.
		string[] names = { "SB-Nebula", "LS-Nebula", "LS-Nightmare", "Outer Rim" };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject l = new GameObject(names[i]);
			// The nodes step 200 units in x and alternate z between 0 and 150: (-300,0,0),
			// (-100,0,150), (100,0,0), (300,0,150). Only the first three are active.
			l.transform.position = new Vector3(-300 + i * 200, 0, (i % 2) * 150);
			l.active = i < 3;
			levels.Add(l);
		}
		c.levels = levels.ToArray();
	}

	static T Multiplayer<T>() where T : MultiPlayer
	{
		T mp = Game<T>("Multiplayer");
		// xenoraptor gets the ship template's transform, and crosshair gets the crosshair
		// template's.
		mp.xenoraptor = ship.transform;
		mp.crosshair = crosshair.transform;
		mp.maxEnemies = 4;
		// The NetworkView goes on the World object after Game has built it.
		Add<NetworkView>(mp.gameObject);
		return mp;
	}
}
