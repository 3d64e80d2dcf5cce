// Builds what the game's scenes and prefabs held, in code: helpers, the prefab templates and the parts the hangar offers.
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Levels
{
	/// <summary>
	/// Path gives each Neck link 12 units of forward offset, so the five links put Neck5, and the
	/// head joint and weapon mount under it, 60 units ahead of the torso.
	/// </summary>
	const string Neck = "Torso/Neck1/Neck2/Neck3/Neck4/Neck5";
	const string W = Neck + "/Weapons";
	/// <summary>
	/// The order matters: Parts takes meshes[0] to [3] as the mesh paths of the Raptor head, Owl
	/// head, Light torso and Heavy torso, and Frame builds all four on each ship.
	/// </summary>
	static readonly string[] meshes = { Neck + "/HeadJoint/RaptorHead", Neck + "/HeadJoint/OwlHead", "Torso/LightTorso", "Torso/HeavyTorso" };
	/// <summary>
	/// With Path's offsets, the left wing smoke sits at x -36, the right at +36, and the tail smoke
	/// at z -48.
	/// </summary>
	static readonly string[] smokes = { "Torso/WingL1/WingL2/WingL3/Smoke", "Torso/WingR1/WingR2/WingR3/Smoke", "Torso/Tail1/Tail2/Tail3/Tail4/Smoke" };

	static GUISkin skin;
	/// <summary>
	/// Templates made once by Prefabs and referenced by later templates and by the levels; they
	/// stay null until Register has run Prefabs.
	/// </summary>
	static GameObject det, flash, glow, bullet, aiBullet, flame, missile, mine, bears, shieldFx, crosshair, ship;
	static GameObject chaser, rocketChaser, gunship, bomber, dozer, spikey, asteroid, cosmetic;
	/// <summary>
	/// The drop table handed to every enemy built by Enemy; its fifth entry is null.
	/// </summary>
	static GameObject[] drops;
	static Transform guideDumb, guideLaser, guideHoming, rocketEngine, vectorEngine;

	// ---- helpers

	static GameObject Obj(string name, GameObject parent)
	{
		GameObject g = new GameObject(name);
		// A null parent leaves the object at the scene root, as Marker relies on for one of its
		// markers.
		if (parent != null)
			g.transform.parent = parent.transform;
		return g;
	}

	// A child at a path under root, making the missing links; each link sits 12 units further along its name's way.
	static GameObject Path(GameObject root, string path)
	{
		Transform t = root.transform;
		foreach (string part in path.Split('/'))
		{
			// Links are looked up among direct children and reused, so paths sharing a prefix,
			// such as the three weapon-mount slots, share the same objects.
			Transform c = t.Find(part);
			if (c == null)
			{
				c = Obj(part, t.gameObject).transform;
				// Only new links are placed. The checks run in order Neck, Tail, WingL, WingR; any
				// other name, such as Torso or Smoke, sits at its parent's origin.
				c.localPosition = part.StartsWith("Neck") ? new Vector3(0, 0, 12) : part.StartsWith("Tail") ? new Vector3(0, 0, -12) : part.StartsWith("WingL") ? new Vector3(-12, 0, 0) : part.StartsWith("WingR") ? new Vector3(12, 0, 0) : Vector3.zero;
			}
			t = c;
		}
		return t.gameObject;
	}

	// Adds a component with the inspector's defaults: public arrays empty, public strings "".
	static T Add<T>(GameObject g) where T : Component
	{
		T c = g.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (f.GetValue(c) == null)
			{
				if (f.FieldType == typeof(string))
					f.SetValue(c, "");
				else if (f.FieldType.IsArray)
					f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			}
		return c;
	}

	static Texture2D Tex(string name, int w, int h)
	{
		// Tex(name) gives 64x64; callers pass other sizes where a size is wanted, such as the
		// screen overlays.
		Texture2D t = new Texture2D(w, h);
		t.name = name;
		return t;
	}

	static Texture2D Tex(string name) { return Tex(name, 64, 64); }

	/// <summary>
	/// Mono clip at 8000 samples a second: 0.5 s gives 4000 samples.
	/// </summary>
	static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false, false); }

	static AudioClip[] Clips(string name) { return new AudioClip[] { Clip(name, 0.5f) }; }

	static T Rend<T>(GameObject g, string material) where T : Renderer
	{
		// Each renderer gets a new material of its own with only a name, so renderers sharing a
		// material name share no instance.
		T r = Add<T>(g);
		r.sharedMaterial = new Material();
		r.sharedMaterial.name = material;
		return r;
	}

	static Renderer Rend(GameObject g) { return Rend<Renderer>(g, g.name); }

	static Rigidbody Body(GameObject g, float mass, float drag)
	{
		// Rigidbodies come from Add, so mass and drag are the only values set here.
		Rigidbody r = Add<Rigidbody>(g);
		r.mass = mass;
		r.drag = drag;
		return r;
	}

	static SphereCollider Sphere(GameObject g, float radius, bool trigger)
	{
		SphereCollider s = Add<SphereCollider>(g);
		s.radius = radius;
		s.isTrigger = trigger;
		return s;
	}

	static GameObject Prefab(GameObject g) { return Host.MakePrefab(g); }

	static GUISkin Skin()
	{
		// A skin holding three default custom styles, named label, bigText and red, shared by the
		// menu, world, ship and dialogue.
		GUISkin s = new GUISkin();
		s.name = "GameSkin";
		foreach (string n in new string[] { "label", "bigText", "red" })
			s.customStyles.Add(new GUIStyle { name = n });
		return s;
	}

	// ---- prefab templates

	static void Prefabs()
	{
		// The order is load-bearing: det, flash and glow come first because most later templates
		// reference them, aiBullet precedes every Gun, drops and crosshair are set before Enemy
		// and Ship read them, and bears and shieldFx exist before Parts hands them to weapons and
		// specials.
		det = new GameObject("Explosion");
		Add<Detonator>(det);
		Add<DetonatorSparks>(det);
		Add<DetonatorSound>(det);
		Prefab(det);
		flash = Prefab(Flash("Flash"));
		glow = new GameObject("Glow");
		Rend(glow);
		Add<ParticleEmitter>(glow);
		Add<Light>(glow);
		Add<Flicker>(glow);
		Prefab(glow);

		bullet = new GameObject("Bullet");
		Add<Projectile>(bullet).animate = true;
		Rend(bullet);
		Body(bullet, 0.1f, 0);
		Sphere(bullet, 1, true);
		Prefab(bullet);

		aiBullet = new GameObject("Enemy Bullet");
		Add<AIProjectile>(aiBullet);
		Rend(aiBullet);
		Sphere(aiBullet, 3, true);
		Prefab(aiBullet);

		flame = new GameObject("Flame");
		Body(flame, 0.1f, 1);
		Sphere(flame, 0.3f, false);
		GameObject effect = Obj("Effect", flame);
		Add<Flame>(effect);
		Sphere(effect, 1, true);
		Prefab(flame);

		missile = new GameObject("Missile");
		Add<Missile>(missile);
		Body(missile, 2, 1);
		Sphere(missile, 4, true);
		Add<AudioSource>(missile);
		Rend(Obj("Mesh", missile));
		Prefab(missile);
		guideDumb = Guidance<GuidanceSystem>("Dumb Guidance");
		guideLaser = Guidance<LaserGuided>("Laser Guidance");
		guideHoming = Guidance<Homing>("Homing Guidance");
		rocketEngine = MissileEngine("Rocket Booster", 60000, 90);
		vectorEngine = MissileEngine("Vectored Thruster", 45000, 240);

		mine = new GameObject("Mine");
		Add<Mine>(mine);
		Body(mine, 3, 2);
		Sphere(mine, 5, true);
		GameObject fuse = Obj("Detonator", mine);
		Add<MineDetonator>(fuse);
		Sphere(fuse, 40, true);
		Body(fuse, 1, 0).isKinematic = true;	// its own body: the fuse's trigger messages stay off the mine
		Rend(Obj("Mesh", mine));
		Add<Light>(Obj("Point light", mine));
		Prefab(mine);

		bears = new GameObject("Angry Bears");
		AngryBears b = Add<AngryBears>(bears);
		Add<ParticleEmitter>(bears);
		b.damage = 300;
		b.soundEffect = Clip("bears", 1.5f);
		b.bearIcon = Tex("bear");
		b.teleportEffect = flash;
		Prefab(bears);

		shieldFx = new GameObject("Shield Effect");
		Sphere(shieldFx, 25, false);
		Rend(shieldFx);
		for (int i = 0; i < 3; i++)
		{
			GameObject orb = Obj("Orb" + i, shieldFx);
			// Orbs sit at 0, 120 and 240 degrees about the y axis, 22 units out; the second lands
			// near (19, 0, -11), just inside the 25-unit effect sphere.
			orb.transform.localPosition = Quaternion.Euler(0, i * 120, 0) * new Vector3(0, 0, 22);
			Add<ShieldOrb>(orb);
			Sphere(orb, 6, false);
			Rend(orb);
		}
		Prefab(shieldFx);

		crosshair = new GameObject("Crosshair");
		// Layer 2 is Unity's built-in Ignore Raycast layer.
		crosshair.layer = 2;
		Crosshair ch = Add<Crosshair>(crosshair);
		ch.lockingLoop = Clip("locking", 1);
		ch.lockSound = Clip("lock", 0.3f);
		Sphere(crosshair, 30, true);
		Add<NetworkView>(crosshair);
		Prefab(crosshair);

		// Crate calls Prefab itself, so each non-null entry is already a template; the table ends
		// with a null slot.
		drops = new GameObject[] { Crate<HealthCrate>("Health Crate"), Crate<AmmoCrate>("Ammo Crate"), Crate<SecondaryCrate>("Secondary Crate"), Crate<PowerCore>("Power Core"), null };
		ship = Prefab(Ship());

		// Enemy sets the drone's own enginePower from mass (5 gives 150000), and its separate
		// Engine child is given the same 150000.
		chaser = Enemy<AICharacter>("Drone", 60, 12, 5);
		chaser.GetComponent<AICharacter>().Engine = Add<Engine>(Obj("Engine", chaser));
		chaser.GetComponent<AICharacter>().Engine.enginePower = 150000;
		Prefab(chaser);

		// Mass 5 again gives the character 150000, while its RocketBooster child runs at 120000.
		rocketChaser = Enemy<AICharacter>("Rocket Drone", 80, 15, 5);
		GameObject re = Obj("Engine", rocketChaser);
		RocketBooster rb = Add<RocketBooster>(re);
		rb.enginePower = 120000;
		rb.boostSounds = Clips("rocket boost");
		Add<ParticleEmitter>(re);
		Add<AudioSource>(re);
		Add<Light>(re);
		rocketChaser.GetComponent<AICharacter>().Engine = rb;
		Prefab(rocketChaser);

		// Mass 10 gives the gunship enginePower 300000; its one gun uses the flash template as
		// muzzle flare.
		gunship = Enemy<AISharpShooter>("Gunship", 120, 25, 10);
		gunship.GetComponent<AISharpShooter>().Weapons = new AIProjectileWeapon[] { Gun(gunship, flash) };
		Prefab(gunship);

		bomber = Enemy<BombDrone>("Bomb Drone", 40, 14, 4);
		bomber.GetComponent<BombDrone>().tex = Tex("bomb drone");
		Prefab(bomber);

		// Mass 60 gives the dozer's own enginePower 1800000, while its Engine child is set to
		// 500000.
		dozer = Enemy<KillDozer>("KillDozer", 600, 150, 60);
		dozer.GetComponent<KillDozer>().Engine = Add<Engine>(Obj("Engine", dozer));
		dozer.GetComponent<KillDozer>().Engine.enginePower = 500000;
		GameObject blade = Obj("DozerBlade", dozer);
		Sphere(blade, 14, true);
		Add<AudioSource>(blade);
		Chainsaw saw = Add<Chainsaw>(blade);
		saw.sparks = flash;
		saw.idle = Clip("saw idle", 1);
		saw.chops = Clips("saw chop");
		GameObject turret = Obj("Turret", dozer);
		Turret tu = Add<Turret>(turret);
		// The turret's gun gets no muzzle flare.
		tu.Weapons = new AIProjectileWeapon[] { Gun(turret, null) };
		tu.explosionEffect = det;
		tu.explosionRadius = 40;
		Prefab(dozer);

		spikey = new GameObject("Spikey Mine");
		// Built by hand rather than through Enemy, so it gets no points, drop table or engine
		// power.
		SpikeyMine sm = Add<SpikeyMine>(spikey);
		sm.health = 80;
		sm.explosionEffect = det;
		sm.explosionRadius = 80;
		sm.explosionDamage = 60;
		Body(spikey, 10, 0.5f);
		Sphere(spikey, 10, false);
		Add<Hitbox>(spikey);
		Add<Light>(spikey);
		Rend(spikey);
		Add<NetworkView>(spikey);
		Prefab(spikey);

		asteroid = new GameObject("Asteroid");
		Asteroid a = Add<Asteroid>(asteroid);
		a.health = 400;
		a.explosionEffect = det;
		a.collisionSparks = flash;
		a.fragments = new GameObject[] { flash };
		Body(asteroid, 200, 0.1f);
		Sphere(asteroid, 30, false);
		Add<Hitbox>(asteroid);
		Rend(asteroid);
		Add<NetworkView>(asteroid);
		Prefab(asteroid);

		cosmetic = new GameObject("Cosmetic Asteroid");
		Add<CosmeticAsteroid>(cosmetic);
		Rend(cosmetic);
		Prefab(cosmetic);
	}

	// A short-lived effect (hits, flares, sparks, teleports, fragments): it removes itself.
	static GameObject Flash(string name)
	{
		GameObject g = new GameObject(name);
		Rend<LineRenderer>(g, name);
		Body(g, 1, 0);
		Add<ParticleEmitter>(g);
		Add<Light>(g);
		Add<Sparks>(g);
		return g;
	}

	static Transform Guidance<T>(string name) where T : GuidanceSystem
	{
		GameObject g = new GameObject(name);
		Add<T>(g);
		return Prefab(g).transform;
	}

	static Transform MissileEngine(string name, float power, float turn)
	{
		GameObject g = new GameObject(name);
		Engine e = Add<Engine>(g);
		e.enginePower = power;
		e.turnSpeed = turn;
		Add<ParticleEmitter>(g);
		Add<ParticleAnimator>(g);
		Add<Light>(g);
		GameObject smoke = Obj("missileSmoke", g);
		Add<ParticleEmitter>(smoke);
		Add<ParticleAnimator>(smoke);
		Add<Sparks>(smoke).enabled = false;
		return Prefab(g).transform;
	}

	static GameObject Crate<T>(string name) where T : Pickup
	{
		GameObject g = new GameObject(name);
		Add<T>(g).pickupEffect = flash;
		Body(g, 5, 1);
		Sphere(g, 6, false);
		Add<Light>(g);
		Rend(g);
		GameObject t = Obj("Trigger", g);
		Add<PickupTrigger>(t);
		Sphere(t, 15, true);
		return Prefab(g);
	}

	static GameObject Enemy<T>(string name, float health, float points, float mass) where T : AICharacter
	{
		GameObject g = new GameObject(name);
		T a = Add<T>(g);
		a.health = health;
		a.points = points;
		a.enginePower = 300000 * mass / 10;
		a.runDistance = 120;
		a.explosionEffect = det;
		a.explosionRadius = 60;
		a.explosionDamage = 20;
		a.explosionSounds = Clips("explosion");
		a.dropTable = drops;
		a.fragments = new GameObject[] { flash };
		a.collisionSparks = flash;
		Rend(g);
		Body(g, mass, 3);
		Sphere(g, 12, false);
		Add<Hitbox>(g);
		Add<NetworkView>(g);
		return g;
	}

	static AIProjectileWeapon Gun(GameObject parent, GameObject flare)
	{
		// The gun sits 10 units ahead of its parent and fires aiBullet, which must already exist.
		GameObject g = Obj("Gun", parent);
		g.transform.localPosition = new Vector3(0, 0, 10);
		Add<AudioSource>(g);
		AIProjectileWeapon w = Add<AIProjectileWeapon>(g);
		w.projectile = aiBullet;
		w.explosionEffect = det;
		w.hitEffect = flash;
		w.muzzleFlare = flare;
		w.shotSounds = Clips("enemy shot");
		w.damage = 6;
		w.shotCooldown = 0.15f;
		w.burstDuration = 1;
		w.burstCooldown = 1.5f;
		w.projectileSpeed = 600;
		w.travelTime = 1.2f;
		return w;
	}

	// The ship's frame: what the hangar's MenuShip and the player's ship share.
	static void Frame(GameObject root)
	{
		// Torso is made with Obj so every later Path under it finds and reuses it. Each smoke node
		// gets a Flare renderer and an emitter, and each mesh node a Hull renderer and a
		// MeshFilter.
		Rend<Renderer>(Obj("Torso", root), "Hull");
		foreach (string s in smokes)
		{
			Rend<Renderer>(Path(root, s), "Flare");
			// Find with the full path returns the node Path has just made.
			Add<ParticleEmitter>(root.transform.Find(s).gameObject);
		}
		Rend<Renderer>(Path(root, "Torso/Tail1/Tail2/Tail3/Tail4"), "Hull");
		Rend<Renderer>(Path(root, Neck + "/HeadJoint"), "Hull");
		foreach (string m in meshes)
		{
			Rend<Renderer>(Path(root, m), "Hull");
			Add<MeshFilter>(root.transform.Find(m).gameObject);
		}
	}

	static GameObject Ship()
	{
		// Frame runs first because the neck segment and the weapon slots hang off links it
		// created; Layer runs last so every child added here lands on layer 8.
		GameObject g = new GameObject("Ship");
		g.tag = "Player";
		Frame(g);
		PlayerController p = Add<PlayerController>(g);
		Body(g, 75, 2);
		Sphere(g, 12, false);
		Add<Hitbox>(g);
		Add<Animation>(g);
		Add<AudioSource>(g);
		Add<NetworkView>(g);
		HeadLookController look = Add<HeadLookController>(g);
		// One bending segment, running from Neck1 to Neck5.
		look.segments = new BendingSegment[] { new BendingSegment { firstTransform = g.transform.Find("Torso/Neck1"), lastTransform = g.transform.Find(Neck) } };
		// Five slots: two under the torso and three on the weapon mount; only the mount's three
		// get a Beam line, added disabled.
		foreach (string s in new string[] { "Torso/1", "Torso/2", W + "/1", W + "/2", W + "/3" })
		{
			GameObject slot = Path(g, s);
			Add<AudioSource>(slot);
			Add<NetworkView>(slot);
			if (s.StartsWith(W))
				Rend<LineRenderer>(slot, "Beam").enabled = false;
		}
		// W exists by now because the slot loop made it through Path.
		Rend<LineRenderer>(g.transform.Find(W).gameObject, "Laser Sight");
		GameObject optics = Path(g, Neck + "/Light");
		Rend<LineRenderer>(optics, "Optics");
		Add<Light>(optics);
		Add<ParticleEmitter>(Path(g, "Torso/Effects/coolantFlush")).emit = false;
		Add<Light>(Path(g, "Torso/Effects/HeatSink"));
		GameObject smoke = Path(g, "Torso/Effects/damageSmoke");
		Rend(smoke);
		Add<ParticleEmitter>(smoke).emit = false;

		p.health = 350;
		p.damageEffect = smoke;
		p.explosionEffect = det;
		p.explosionRadius = 80;
		p.explosionSounds = Clips("ship explosion");
		p.collisionSparks = flash;
		p.CrosshairPrefab = crosshair;
		p.crosshairTex = Tex("crosshair", 50, 50);
		p.LockIcon = Tex("lock icon", 128, 128);
		// The overlay sizes fit the 1024x768 screen: the top and bottom bars are 1024 wide, the
		// left and right 768 tall.
		p.damageOverlayTop = Tex("damage top", 1024, 128);
		p.damageOverlayBottom = Tex("damage bottom", 1024, 128);
		p.damageOverlayLeft = Tex("damage left", 128, 768);
		p.damageOverlayRight = Tex("damage right", 128, 768);
		p.ammoCounter = Tex("ammo counter", 256, 128);
		p.fuelCounter = Tex("fuel counter", 256, 128);
		p.ammoBar = Tex("ammo bar", 175, 20);
		p.fuelBar = Tex("fuel bar", 175, 20);
		p.specialBar = Tex("special bar", 175, 20);
		p.heatBar = Tex("heat bar", 175, 14);
		p.overheatSound = Clip("overheat", 1);
		p.skin = skin;
		Layer(g.transform);
		return g;
	}

	// The ship sits on its own layer (8), which its beams and bullets leave out of their casts.
	static void Layer(Transform t)
	{
		// Sets this node, then recurses into each child, so the whole hierarchy built so far is
		// covered.
		t.gameObject.layer = 8;
		foreach (Transform c in t)
			Layer(c);
	}
}
