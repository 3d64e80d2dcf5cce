/*
 * Runs one player character: it reads local input, moves and turns the body, picks and fires
 * weapons, tracks weapon heat, draws the HUD and radar, and mirrors state across the legacy Unity
 * network. On the owning machine, or offline, Update reads input into inputMovement and the
 * crosshair position. Fire, special and boost presses go to the server as RPCs, or are called
 * directly when not a client, and the server relays each one to the other peers. Position, health,
 * heat, burning and weapon selections are streamed by OnSerializeNetworkView, while movement input
 * reaches remote copies through SyncInput and is applied as force in FixedUpdate. Heat changes
 * only on the server or offline; crossing the limits there sends overheatRPC to everyone else.
 */
using UnityEngine;

public class PlayerController : Character
{
	[HideInInspector]
	public NetworkPlayer owner;
	
	/// <summary>
	/// Set by ActivateConfig to ammoAverage / ammoCount. With no flagged weapon slots this is 5/5 =
	/// 1; one slot flagged ammo gives 5.5/4 = 1.375.
	/// </summary>
	public float ammoMult = 1f; //For difficulty
	
	[HideInInspector]
	public Weapon Primary;
	[HideInInspector]
	public Weapon Secondary;
	[HideInInspector]
	public float fuel = 100f;
	[HideInInspector]
	public string weaponPath = "Torso/Neck1/Neck2/Neck3/Neck4/Neck5/Weapons";
	[HideInInspector]
	public Vector3 lookDirection = Vector3.forward;
	[HideInInspector]
	public Vector3 aimDirection = Vector3.forward;
	
	public Character Target;
	
	
	//HUD
	public GameObject CrosshairPrefab;
	public GameObject Crosshair;
	public Texture2D crosshairTex;
	public Texture2D LockIcon;
	public Texture2D damageOverlayTop;
	public Texture2D damageOverlayBottom;
	public Texture2D damageOverlayLeft;
	public Texture2D damageOverlayRight;
	public Texture2D ammoCounter;
	public Texture2D fuelCounter;
	public Texture2D ammoBar;
	public Texture2D fuelBar;
	public Texture2D specialBar;
	public Texture2D heatBar;
	public GUISkin skin;
	
	
	//Heat
	public float coolDownTime = 0f;
	[HideInInspector]
	public float currentHeat;
	[HideInInspector]
	public float coolTime = 0f;
	[HideInInspector]
	public bool overheated = false;
	
	
	//Movement
	protected float aimAngle = 0f;
	protected float spawnTime = 0f;
	
	[HideInInspector]
	public char weaponSelection = '1';
	[HideInInspector]
	public char secondarySelection = '1';
	
	[HideInInspector]
	public bool primaryFire = false;
	[HideInInspector]
	public bool secondaryFire = false;
	[HideInInspector]
	public bool specialActivated = false;
	/// <summary>
	/// Set from the axes on the owner and from SyncInput everywhere else. ProcessInput keeps its
	/// length at 1 or less.
	/// </summary>
	[HideInInspector]
	public Vector3 inputMovement = new Vector3(0,0,0);
	
	
	
	//Network
	private float lastInputSync;

	//Sound
	public AudioClip overheatSound;
	[HideInInspector]
	public bool invulnerable = false;
	
	public PlayerConfig config;
	
	public Menu mainMenu;
	
	// Use this for initialization
	void Start()
	{
		// Needs an object tagged "Menu" in the scene. It holds the movement-mode flag and is the
		// fallback source of PlayerConfig.
		mainMenu = GameObject.FindWithTag("Menu").GetComponent<Menu>();
		spawnTime = Time.time;
		animation.Stop();
		animation.Play("idle");
		
		if(config == null)
		{
			config = GameObject.FindWithTag("Menu").GetComponent<PlayerConfig>();
		}
		
		// Health, mass, regen and weapon loading come from the config before the crosshair exists
		// and before base.Start runs.
		ActivateConfig();
		
		// Offline, the crosshair is spawned here. Networked copies receive theirs through
		// SetCrosshairView instead. The layer branch parses the owner as a number, so player 1
		// puts the whole hierarchy on layer 8.
		if(Network.peerType == NetworkPeerType.Disconnected)
		{
			Crosshair = (GameObject) Instantiate(CrosshairPrefab, Vector3.zero, Quaternion.identity);
			Crosshair.GetComponent<Crosshair>().SetController(this);
		}
		else
		{
			//LEGACY
			SetLayerInChildren(transform, int.Parse(owner.ToString()));
		}

		base.Start();
		
	}

	//Process logic
	// Update is called once per frame
	void Update()
	{
		base.Update();

		// Only the owning peer, or an offline game, reads input. The non-short-circuit | evaluates
		// both checks.
		if(Network.player == owner | Network.peerType == NetworkPeerType.Disconnected)
		{
			//Process input
			ProcessInput();
		}
		
		// Runs on every copy, but heat values change only on the server or offline.
		ProcessHeat();
		
		//Process animation based on inputs
		ProcessAnimation();
		
		//And look(also done on server)
		if(Crosshair)
		{
			GetComponent<HeadLookController>().target = Crosshair.transform.position;
		}
		
		// The child named by weaponSelection is looked up every frame, so a selection streamed
		// from the network takes effect here. The old weapon is stopped first so it does not keep
		// firing after the switch.
		if(transform.Find(weaponPath + "/" + weaponSelection).GetComponent<Weapon>() != Primary)
		{
			if(Primary)
				Primary.stopShooting();
			Primary = transform.Find(weaponPath + "/" + weaponSelection).GetComponent<Weapon>();
		}
		
		// Secondaries sit directly under Torso as "1" or "2", which SwitchSecondary toggles
		// between.
		if(transform.Find("Torso/" + secondarySelection).GetComponent<Weapon>() != Secondary)
		{
			if(Secondary)
				Secondary.stopShooting();
			Secondary = transform.Find("Torso/" + secondarySelection).GetComponent<Weapon>();
		}
		
		//Let the player shoot where they're aiming!
		if(Crosshair)
		{
			Vector3 tmpVec = Crosshair.transform.position - transform.Find(weaponPath).transform.position;
			// Y is zeroed so aimDirection stays in the ground plane, while lookDirection below
			// keeps the height difference.
			tmpVec = new Vector3(tmpVec.x, 0f, tmpVec.z);
			aimDirection = tmpVec.normalized;
			
			tmpVec = Crosshair.transform.position - transform.position;
			lookDirection = tmpVec.normalized;
			
			// Draws a 400-unit aiming line from the weapon mount toward the crosshair.
			transform.Find(weaponPath).GetComponent<LineRenderer>().SetPosition(0, transform.Find(weaponPath).transform.position);
			Vector3 testVector = Crosshair.transform.position - transform.Find(weaponPath).transform.position;
			transform.Find(weaponPath).GetComponent<LineRenderer>().SetPosition(1, transform.Find(weaponPath).transform.position + (testVector.normalized * 400f));
		}
		
		// The clamp runs before the regen, so fuel can sit slightly above 100 for one frame. For
		// example, 99.9 plus 20 × 0.02 gives 100.3, which is cut back on the next frame.
		if(fuel > 100)
			fuel = 100;
		if(fuel < 100)
			fuel += 20f * Time.deltaTime;
		
		// Below 90% of maximum health, the LastStand multiplier is reset on every frame, if that
		// component is present.
		if(currentHealth < (health * 0.9f) )
		{
			if(ws.GetComponent<LastStand>() != null)
				ws.GetComponent<LastStand>().ResetMultiplier();
		}
		
		
	}
	
	public void FixedUpdate()
	{
		// The base force is always applied. A second forwardBonus force is added when input length
		// is at least 0.1 and the move direction is within 65° of lookDirection. Moving at 30° to
		// the crosshair gets both forces; strafing at 90° gets only the first.
		rigidbody.AddForce(this.inputMovement * Time.deltaTime * config.moveSpeed * speedMultiplier);
		
		//Stationary Bonus
		aimAngle = Vector3.Angle(inputMovement, lookDirection);
		if(Mathf.Abs(inputMovement.magnitude) >= 0.1f & aimAngle <= 65)
		{
			rigidbody.AddForce(this.inputMovement * Time.deltaTime * config.forwardBonus * speedMultiplier);
		}
		
		
		base.FixedUpdate();
	}
	
	void OnGUI()
	{
		// The HUD is drawn only for the owning peer, or offline.
		if(owner == Network.player | Network.peerType == NetworkPeerType.Disconnected)
		{
			GUI.skin = skin;
			
			if(Target)
			{
				Vector2 targetPos = Camera.main.WorldToScreenPoint(Target.transform.position);
				// GUI coordinates start at the top left, so the screen-space y is flipped before
				// the 128-pixel lock icon is centred on the target.
				targetPos = new Vector2(targetPos.x, Screen.height - targetPos.y);
				GUI.Label(new Rect(targetPos.x - 64f, targetPos.y - 64f, 128f, 128f), LockIcon);
			}
			
			//Cursor location
			float x = Input.mousePosition.x;
			float y = Screen.height - Input.mousePosition.y;
			
			GUI.color = config.components[3].opticsColor;
			
			Color colorTmp = GUI.color;
			// The optics colour is brightened by 20% and made opaque for the cursor.
			GUI.color = new Color(colorTmp.r * 1.2f, colorTmp.g * 1.2f, colorTmp.b * 1.2f, 1f);
			GUI.DrawTexture(new Rect(x - (50/2), y - (50/2), 50, 50), crosshairTex);
				
			// The heat ratio sets both the alpha and the size of two bars drawn 23 px above and
			// below the cursor. At half heat they are 10 × 2 px at 50% opacity.
			float heat = currentHeat / config.heatCapacity;
			GUI.color = new Color(1f, 1f, 1f, heat);
			GUI.DrawTexture(new Rect(x-(heat*10), (y+23) - (2f * heat), heat*20f, 4f*heat), config.components[3].opticsTex);
			GUI.DrawTexture(new Rect(x-(heat*10), (y-23) - (2f * heat), heat*20f, 4f*heat), config.components[3].opticsTex);
			
			
			if(Primary)
			{
				//Screen overlay
				GUI.color = new Color(1f, 0f, 0.2f, 0.8f - (currentHealth / health) + Mathf.Sin(Time.time * 12f) * 0.1f);
				DrawTiled(new Rect(0, 0, Screen.width, 128), damageOverlayTop);
				DrawTiled(new Rect(0, Screen.height - 128, Screen.width, 128), damageOverlayBottom);
				DrawTiled(new Rect(0, 0, 128, Screen.height), damageOverlayLeft);
				DrawTiled(new Rect(Screen.width - 128, 0, 128, Screen.height), damageOverlayRight);

				GUI.color = Color.white;
				
				GUI.DrawTexture(new Rect(Screen.width - 256, Screen.height - 128, 256, 128), ammoCounter);
				
				// The ammo bar grows leftward from 61 px inside the right edge and is 175 px at
				// full ammo. The heat bar overlays it, scaled again by the heat ratio.
				GUI.DrawTexture(new Rect(Screen.width - 61 - (175 * Primary.GetAmmoPercent()), Screen.height - 36, 175*Primary.GetAmmoPercent(), 20), ammoBar);
				GUI.DrawTexture(new Rect(Screen.width - 61 - (175 * Primary.GetAmmoPercent() * heat), Screen.height - 33, 175*Primary.GetAmmoPercent()*heat, 14), heatBar);
				
				
				GUI.Label(new Rect(Screen.width - 225, Screen.height - 63, 170, 22), Secondary.GetAmmo());
				
				GUI.DrawTexture(new Rect(0, Screen.height - 128, 256, 128), fuelCounter);
				
				GUI.DrawTexture(new Rect(62, Screen.height - 36, GetComponent<SpecialAbility>().GetAmmo() * 175, 20), specialBar);
				// A full tank of 100 fuel draws a 164 px bar.
				GUI.DrawTexture(new Rect(63, Screen.height - 69, fuel * 1.64f, 18), fuelBar);
				
				GUI.DrawTexture(new Rect(1, Screen.height - 64 - 2, 64, 64), config.specialAbility.icon);
			}
			
			//Radar
			GUI.color = new Color(1f, 1f, 1f, 0.5f);
			GUI.Box(new Rect(2, Screen.height - 228, 150, 150), "");
			GUI.color = Color.white;
			
			// Each enemy offset is divided by 20 and clamped to ±70 px around the radar centre. An
			// enemy 600 units east plots 30 px right. In relative mode the offset is taken in
			// local space, so the radar turns with the player.
			foreach(Transform t in ws.transform.Find("enemies"))
			{
				Vector3 posTmp = t.position - transform.position;
				if(mainMenu.relativeMovement)
				{
					posTmp = transform.InverseTransformPoint(t.position);
				}
				
				float scaleX = Mathf.Clamp(posTmp.x / 20, -70, 70);
				float scaleY = Mathf.Clamp(posTmp.z / 20, -70, 70);
				
				string symbol = "*";
				// These checks run in order and later ones overwrite earlier ones. For example,
				// 150 points shows "}+{" and 15 points shows "o".
				if(t.GetComponent<Character>().points > 12)
				{
					symbol = "o";
				}
				if(t.GetComponent<Character>().points > 20)
				{
					symbol = "X";
				}
				if(t.GetComponent<Character>().points > 100)
				{
					symbol = "}+{";
				}
				
				GUI.Label(new Rect((scaleX + 65), Screen.height - 155 - scaleY, 10, 10), symbol, GUI.skin.GetStyle("red"));
			}
			
			
			//Display self in center
			GUI.Label(new Rect(72, Screen.height - 155, 10, 10), "x");
			
			//Allies
			foreach(Transform t in ws.transform.Find("allies"))
			{
				Vector3 posTmp = t.position - transform.position;
				if(mainMenu.relativeMovement)
				{
					posTmp = transform.InverseTransformPoint(t.position);
				}
				
				float scaleX = Mathf.Clamp(posTmp.x / 20, -70, 70);
				float scaleY = Mathf.Clamp(posTmp.z / 20, -70, 70);
				
				GUI.Label(new Rect((scaleX + 65), Screen.height - 155 - scaleY, 10, 10), "X");
			}
		}
	}
	
	/// <summary>
	/// Both branches must serialize the same fields in the same order: position, burning, health,
	/// heat, primary selection, then secondary selection.
	/// </summary>
	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		//Send/Recieve input from player
		//This way all clients can process the same logic!
		
		if(stream.isWriting)
		{
			Vector3 posTmp = transform.position;
			float burnTmp = burning;
			float healthTmp = currentHealth;
			float heatTmp = currentHeat;
			char primeSel = weaponSelection;
			char secondSel = secondarySelection;
			
			
			//Serialize, bypass the network stack!
			
			
			stream.Serialize(ref posTmp);
			stream.Serialize(ref burnTmp, 0.1f);
			stream.Serialize(ref healthTmp, 0.1f);
			stream.Serialize(ref heatTmp, 0.1f);
			stream.Serialize(ref primeSel);
			stream.Serialize(ref secondSel);
		}
		else
		{
			//Variables
			Vector3 posTmp = transform.position;
			float heatTmp = 0f;
			float burnTmp = 0f;
			float healthTmp = 0f;
			char primeSel = '1';
			char secondSel = '1';
			
			//Serialize, bypass the network stack!!!
			stream.Serialize(ref posTmp);
			stream.Serialize(ref burnTmp, 0.1f);
			stream.Serialize(ref healthTmp, 0.1f);
			stream.Serialize(ref heatTmp, 0.1f);
			stream.Serialize(ref primeSel);
			stream.Serialize(ref secondSel);
			
			currentHeat = heatTmp;
			// The received position goes to serverPos and is not written to the transform here.
			serverPos = posTmp;
			burning = burnTmp;
			currentHealth = healthTmp;
			weaponSelection = primeSel;
			secondarySelection = secondSel;
		}
		
	}
	
	void ProcessInput()
	{
		//Process movement
		if(mainMenu.relativeMovement)
		{
			// Relative mode steers along the body's own axes; the other mode uses world X and Z.
			inputMovement = Input.GetAxis("Horizontal") * transform.right;
			inputMovement += Input.GetAxis("Vertical") * transform.forward;
		}
		else
		{
			inputMovement = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		}
		
		//Prevent sonically exceeding
		if(inputMovement.sqrMagnitude > 1)
		{
			inputMovement = inputMovement.normalized;
		}

		
		//Cursor movement
		Plane playerPlane = new Plane(Vector3.up, new Vector3(0, 40f, 0));
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		float dist;
		if (playerPlane.Raycast(ray, out dist)){
      		this.Crosshair.transform.position = ray.GetPoint(dist);
		}
		
		//Sync inputMovement
		if((lastInputSync + (1f / Network.sendRate) < Time.time) & Network.player == owner)
		{
			networkView.RPC("SyncInput", RPCMode.Others, inputMovement);
			lastInputSync = Time.time;
		}
		
		//Then shoot if we need to
		if(Primary)
		{
			if(Input.GetButtonDown("Fire1"))
			{
				// Clients ask the server, which relays the call to the others. The host or an
				// offline game calls the handler directly.
				if(Network.isClient)
				{
					networkView.RPC("PrimaryRPC", RPCMode.Server, true);
				}
				else
				{
					PrimaryRPC(true);
				}
			}
			if (Input.GetButtonUp("Fire1"))
    		{
				if(Network.isClient)
				{
					networkView.RPC("PrimaryRPC", RPCMode.Server, false);
				}
				else
				{
					PrimaryRPC(false);
				}
   			}
			
			if (Input.GetButtonDown("Fire2"))
			{
				if(Network.isClient)
				{
					networkView.RPC("SecondaryRPC", RPCMode.Server, true);
				}
				else
				{
					SecondaryRPC(true);
				}
			}
			if (Input.GetButtonUp("Fire2"))
    		{
				if(Network.isClient)
				{
					networkView.RPC("SecondaryRPC", RPCMode.Server, false);
				}
				else
				{
					SecondaryRPC(false);
				}
   			}
			
			if (Input.GetButtonDown("Jump"))
			{
				if(Network.isClient)
				{
					networkView.RPC("SpecialRPC", RPCMode.Server, true);
				}
				else
				{
					SpecialRPC(true);
				}
			}
			if (Input.GetButtonUp("Jump"))
			{
				if(Network.isClient)
				{
					networkView.RPC("SpecialRPC", RPCMode.Server, false);
				}
				else
				{
					SpecialRPC(false);
				}
			}
			
			if (Input.GetButtonDown("Boost"))
			{
				if(Network.isClient)
				{
					networkView.RPC("BoostRPC", RPCMode.Server, true);
				}
				else
				{
					BoostRPC(true);
				}
			}
			if (Input.GetButtonUp("Boost"))
			{
				if(Network.isClient)
				{
					networkView.RPC("BoostRPC", RPCMode.Server, false);
				}
				else
				{
					BoostRPC(false);
				}
			}
			
			if(Input.GetButtonDown("Fire3"))
			{
				// Toggles the movement mode and stores it inverted as FixedCamera. The huge
				// lerpRate is set on the camera as the mode switches.
				mainMenu.relativeMovement = !mainMenu.relativeMovement;
				Camera.main.GetComponent<PlayerCamera>().lerpRate = 1000000000;
				if(mainMenu.relativeMovement)
				{
					PlayerPrefs.SetInt("FixedCamera", 0);
				}
				else
				{
					PlayerPrefs.SetInt("FixedCamera", 1);
				}
			}
			
		}
		if(Input.GetButtonDown("Weapon1"))
		{
			if(Network.isClient)
			{
				networkView.RPC("SelectRPC", RPCMode.Server, "1");
			}
			else
			{
				// Offline or on the server, the field is set directly; clients reach the others
				// through the streamed selection.
				weaponSelection = '1';
			}
		}
		if(Input.GetButtonDown("Weapon2"))
		{
			if(Network.isClient)
			{
				networkView.RPC("SelectRPC", RPCMode.Server, "2");
			}
			else
			{
				weaponSelection = '2';
			}
		}
		if(Input.GetButtonDown("Weapon3"))
		{
			if(Network.isClient)
			{
				networkView.RPC("SelectRPC", RPCMode.Server, "3");
			}
			else
			{
				weaponSelection = '3';
			}
		}
		if(Input.GetButtonDown("SwitchSecondary"))
		{
			char secondarySelect;
			// Toggles between '1' and '2'; any other current value also leads to '1'.
			if(secondarySelection == '1')
			{
				secondarySelect = '2';
			}
			else
			{
				secondarySelect = '1';
			}
			if(Network.isClient)
			{
				networkView.RPC("SelectRPC2", RPCMode.Server, secondarySelect.ToString() );
			}
			else
			{
				SelectRPC2(secondarySelect.ToString());
			}
		}
	}
	/// <summary>
	/// Both damage overloads are blocked while invulnerable is set.
	/// </summary>
	public override void ApplyDamage(float damage)
	{
		if(!invulnerable)
			base.ApplyDamage(damage);
	}
	public override void ApplyDamage(float damage, string damageType)
	{
		if(!invulnerable)
			base.ApplyDamage(damage, damageType);
	}
	/// <summary>
	/// Offline, it shows the death message and destroys the local crosshair. On the server, it
	/// credits the score to the owner number and lastAttacker. The owning peer removes its
	/// networked crosshair. Then the base removal runs.
	/// </summary>
	[RPC]
	public override void RemoveMe()
	{
		if(Network.peerType == NetworkPeerType.Disconnected)
		{
			ws.DeathMessage();
			Destroy(Crosshair);
		}
		
		if(Network.isServer)
			ws.GetComponent<MultiPlayer>().AddScore(int.Parse(owner.ToString()), lastAttacker);
		
		if(owner == Network.player)
		{
			Network.Destroy(Crosshair);
		}
		
		base.RemoveMe();
	}
	
	//-----RPC--------
	
	[RPC]
	public void SyncInput(Vector3 im)
	{
		// Remote copies feed this into FixedUpdate, so they push the body with the same force as
		// the owner.
		inputMovement = im;
	}

	[RPC]
	public void PrimaryRPC(bool b)
	{
		if(b)
		{
			Primary.startShooting();
		}
		else
		{
			Primary.stopShooting();
		}
		
		if(Network.isServer)
			networkView.RPC("PrimaryRPC", RPCMode.Others, b);
	}
	
	[RPC]
	public void SecondaryRPC(bool b)
	{
		if(b)
		{
			Secondary.startShooting();	
		}
		else
		{
			Secondary.stopShooting();
		}
		
		if(Network.isServer)
			networkView.RPC("SecondaryRPC", RPCMode.Others, b);
	}
	
	[RPC]
	public void SpecialRPC(bool b)
	{
		if(b)
		{
			GetComponent<SpecialAbility>().Activate();	
		}
		else
		{
			GetComponent<SpecialAbility>().Deactivate();
		}
		
		if(Network.isServer)
			networkView.RPC("SpecialRPC", RPCMode.Others, b);
	}
	
	[RPC]
	public void BoostRPC(bool b)
	{
		if(b)
		{
			GetComponent<Booster>().Boost();	
		}
		else
		{
			GetComponent<Booster>().EndBoost();
		}
		
		if(Network.isServer)
			networkView.RPC("BoostRPC", RPCMode.Others, b);
	}
	
	[RPC]
	public void SelectRPC(string weap)
	{
		// Only the first character is kept, so "2" becomes '2'.
		weaponSelection = weap[0];
	}
	
	[RPC]
	public void SelectRPC2(string weap)
	{
		secondarySelection = weap[0];
	}
	
	[RPC]
	public void overheatRPC(bool o)
	{
		if(o == true)
		{
			Primary.stopShooting();
			Secondary.stopShooting();
			GetComponent<SpecialAbility>().Deactivate();
		}
		
		overheated = o;
	}
	
	[RPC]
	public void SetCrosshairView(NetworkViewID view)
	{
		Crosshair = (GameObject) Instantiate(CrosshairPrefab, Vector3.zero, Quaternion.identity);
		
		Crosshair.GetComponent<Crosshair>().SetController(this);
		Crosshair.networkView.viewID = view;
	}
	
	//------------
	
	//LEGACY on first test version
	private void SetLayerInChildren(Transform t, int playerNo)
	{
		t.gameObject.layer = playerNo + 7;

		foreach(Transform c in t.transform)
		{
			SetLayerInChildren(c, playerNo);
		}
	}
	
	public void MegaHealth()
	{
		// Goes above maximum health: with health 200, this gives 500.
		currentHealth = (1.5f * health) + 300;
	}
	
	public void AddPrimaryAmmo()
	{
		// Tries primaries 1, 2 and 3 in order with 0.25 each, and stops at the first weapon whose
		// AddAmmo returns 0.
		float amount = 0.25f;
		for(int i = 1; i < 4; i++)
		{
			if(transform.Find(weaponPath + "/" + i).GetComponent<Weapon>().AddAmmo(amount) == 0f)
			{
				break;
			}
		}
	}
	
	public void AddSecondaryAmmo()
	{
		float amount = 0.25f;
		for(int i = 1; i < 3; i++)
		{
			if(transform.Find("Torso/" + i).GetComponent<Weapon>().AddAmmo(amount) == 0f)
			{
				break;
			}
		}
	}
	
	public void RechargeSpecial(float power)
	{
		// Caps special ammo at 100. For example, 90 plus 30 becomes 100.
		if(power + (GetComponent<SpecialAbility>().ammo) > 100)
			GetComponent<SpecialAbility>().ammo = 100;
		else
			GetComponent<SpecialAbility>().ammo += power;
	}
	
	private void ProcessAnimation()
	{
		// The angle between movement and facing picks the clip: 55° or less is forward, 135° or
		// more is back, anything between is a side. flyVector is where the body should turn.
		aimAngle = Vector3.Angle(inputMovement, transform.forward);
		
		Vector3 flyVector = Vector3.Slerp(inputMovement, lookDirection, 0.5f);
		
		//Animation!
		float blendTime = 0.25f;
		
		if(Mathf.Abs(inputMovement.magnitude) < 0.1)
		{
			//Not moving
			animation.CrossFade("idle", blendTime);
			EngineEffects("Hover");
			// Zeroed when idle so the bank angle computed below is zero.
			aimAngle = 0f;
		}
		else
		{
			float lerpAmount;
			//Aiming straight
			if(aimAngle <= 55f)
			{
				// Forward lerp is 0.3 plus angle/110. At 30° the blend is about 0.57 toward the
				// look direction.
				lerpAmount = (aimAngle / 110);
				lerpAmount += 0.3f;
				animation.CrossFade("forward", blendTime);
				
				flyVector = Vector3.Slerp(inputMovement, lookDirection, lerpAmount);
				
				EngineEffects("Forward");
			}
			else if(aimAngle >= 135f)
			{
				// Back mirrors the forward scale. At 170°, 170 − 125 = 45 and 55 − 45 = 10, so the
				// lerp is 10/110 + 0.3 ≈ 0.39.
				aimAngle -= 125f;
				aimAngle = 55 - aimAngle;
				lerpAmount = (aimAngle / 110);
				lerpAmount += 0.3f;
				
				//			Aiming backwards
				animation.CrossFade("back", blendTime);
				flyVector = Vector3.Slerp(-inputMovement, lookDirection, lerpAmount);
				
				EngineEffects("Back");
			}
			else
			{
				if(AngleDir(inputMovement, lookDirection) == -1)
				{
					//Moving right
					float aimTmp = aimAngle;
					// Side lerp is 0.3 plus the distance from 90° over 70. At 100°, 10/70 + 0.3 ≈
					// 0.44.
					aimTmp -= 90;
					aimTmp /= 70;
					lerpAmount = Mathf.Abs(aimTmp);
					lerpAmount += 0.3f;
					animation.CrossFade("right", blendTime);
					Vector3 tmpVec = Vector3.Cross(inputMovement, Vector3.up);
					flyVector = Vector3.Slerp(tmpVec, lookDirection, lerpAmount);
					
					EngineEffects("Right");
				}
				else
				{
					//Moving left
					float aimTmp = aimAngle;
					aimTmp -= 90;
					aimTmp /= 70;
					lerpAmount = Mathf.Abs(aimTmp);
					lerpAmount += 0.3f;
					animation.CrossFade("left", blendTime);
					Vector3 tmpVec = Vector3.Cross(inputMovement, -Vector3.up);
					flyVector = Vector3.Slerp(tmpVec, lookDirection, lerpAmount);
					
					EngineEffects("Left");
				}
			}
		}
		
		float rotationSpeed;
		if(mainMenu.relativeMovement)
		{
			//Do something if we exceed the mouse view
			rotationSpeed = Vector3.Angle(transform.forward, aimDirection);
			// Only the angle past 55° between facing and aim counts; it is squared and scaled by
			// 0.2. At 75°, 20² × 0.2 = 80.
			rotationSpeed -= 55;
			
			if(rotationSpeed < 0)
			{
				rotationSpeed = 0f;
			}
			rotationSpeed *= rotationSpeed;
			rotationSpeed *= 0.2f;
			
			float distance = (transform.position - Crosshair.transform.position).magnitude;
			// Turning happens only when the crosshair is farther than 15% of (cameraHeight − 50),
			// with the extra factor capped at 1.5. With height 250 the radius is 30; a distance of
			// 60 gives factor 1, so 80°/s.
			float cameraHeight = Camera.main.GetComponent<PlayerCamera>().cameraHeight - 50;
			cameraHeight *= 0.15f;
			
			if(distance > cameraHeight)
			{
				//Add extra angle
				rotationSpeed *= Mathf.Min((distance - cameraHeight) / 30, 1.5f);
			}
			else
			{
				//Just angle smoothness!
				rotationSpeed = 0f;
			}
			
			rotationSpeed = Mathf.Min(rotationSpeed, 250);
		}
		else
		{
			// The non-relative mode turns at a fixed 200°/s.
			rotationSpeed = 200f;
		}
		
		Vector3 flyVec = Vector3.RotateTowards(transform.forward, flyVector, rotationSpeed * Mathf.Deg2Rad * Time.deltaTime, 1f);
		
		// Y is flattened before LookRotation, so the body only yaws here.
		flyVec = new Vector3(flyVec.x, 0, flyVec.z);
		
		transform.rotation = Quaternion.LookRotation(flyVec);
		
		
		//Turning
		float turnAmount = aimAngle * 0.35f;
		if(AngleDir(inputMovement, transform.forward) == -1)
		{
			turnAmount = -turnAmount;
		}
		
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, turnAmount);
	}
	/// <summary>
	/// Sets the three smoke emitters' local velocities for the given direction; unknown strings
	/// change nothing.
	/// </summary>
	public void EngineEffects(string dir)
	{
		if(dir == "Hover")
		{
			//Left    Down
			transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(-20f, -10f, -5f);
			//Right	  Down
			transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(20f, -10f, -5f);
			//Middle  Down
			transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(0f, -10f, -10f);
		}
		
		if(dir == "Forward")
		{
			//Left    Back
			transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(-10f, -10f, -30f);
			//Right	  Back
			transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(10f, -10f, -30f);
			//Middle  Back
			transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(0f, -10f, -60f);
		}
		
		if(dir == "Back")
		{
			//Left    Back
			transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(-40f, -10f, 30f);
			//Right	  Back
			transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(40f, -10f, 30f);
			//Middle  Back
			transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(0f, -10f, 40f);
		}
		
		if(dir == "Right")
		{
			//Left    Right
			transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(-50f, 0f, -10f);
			//Right	  Down
			transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(0f, -40f, 25f);
			//Middle  Down
			transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(-20f, -10f, -40f);
		}
		
		if(dir == "Left")
		{
			//Left    Down
			transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(0f, -40f, 25f);
			//Right	  Right
			transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(50f, 0f, -10f);
			//Middle  Down
			transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").GetComponent<ParticleEmitter>().localVelocity = new Vector3(20f, -10f, -40f);
		}
	}
	
	private void ProcessHeat()
	{
		// Stays true, so the recovery test below just checks that overheated is set.
		bool debugOH = true; //To enable cooldowns
		if(Network.isServer | Network.peerType == NetworkPeerType.Disconnected)
		{
			if(Primary && Primary.shooting == true)
			{
				coolDownTime = 0.25f;
			}
		
			// Hysteresis: overheat above capacity, recover below 75% of it. With capacity 100,
			// heat trips past 100 and clears under 75.
			if(currentHeat > config.heatCapacity & overheated == false)
			{
				overheated = true;
			
				if(Network.isServer)
					networkView.RPC("overheatRPC", RPCMode.Others, true);
			
				audio.PlayOneShot(overheatSound);
				transform.Find("Torso/Effects/coolantFlush").gameObject.GetComponent<ParticleEmitter>().emit = true;
			}
		
			if(currentHeat < config.heatCapacity * 0.75f & overheated == debugOH)
			{
				overheated = false;
			
				if(Network.isServer)
					networkView.RPC("overheatRPC", RPCMode.Others, false);
				
				transform.Find("Torso/Effects/coolantFlush").gameObject.GetComponent<ParticleEmitter>().emit = false;
			}
		
		
			if(currentHeat > 0)
			{
				// Full coolRate when no primary fire happened in the last 0.25 s, half rate
				// otherwise.
				if(coolDownTime <= 0)
				{
					currentHeat -= config.coolRate * Time.deltaTime;
				}
				else
				{
					currentHeat -= 0.5f * config.coolRate * Time.deltaTime;
				}
			}
			coolDownTime -= Time.deltaTime;
		}
		
		// Runs on every copy, so clients also stop the primary while the streamed flag is set.
		if(overheated)
		{
			Primary.stopShooting();
		}
		// Intensity runs from −1 at zero heat to 9 at capacity.
		transform.Find("Torso/Effects/HeatSink").gameObject.GetComponent<Light>().intensity = 10 * (currentHeat / config.heatCapacity) - 1;
	}
	
	public void addHeat(float heat)
	{
		//Only apply if its from the server, or single player
		if(Network.isServer | Network.peerType == NetworkPeerType.Disconnected)
		{
			currentHeat += heat;	
		}
	}
	
	void DrawTiled(Rect rect, Texture tex)
	{
	    GUI.BeginGroup(rect);
	    int maxX=Mathf.RoundToInt(rect.width);
	    int maxY=Mathf.RoundToInt(rect.height);
		
	    // Tiles from the group's top left; the last row and column overrun and are clipped by the
	    // group. A 1920 × 128 strip with 128 px tiles needs 15 tiles.
	    for(int y=0;y < maxY ;y+=tex.height){
			for(int x=0;x < maxX ;x+=tex.width){
	            GUI.DrawTexture(new Rect(x,y,tex.width,tex.height), tex);
			}
	    }
		
	    GUI.EndGroup();
	}
	
	public void SetFlareTex(Texture2D tex)
	{
		transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").renderer.material.mainTexture = tex;
		transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").renderer.material.mainTexture = tex;
		transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").renderer.material.mainTexture = tex;
	}
	
	public void ActivateConfig()
	{
		//Neat configuration variables
		float ammoAverage = 5f; //Primary
		float ammoCount = 5f; //Ammo
		
		//Enabled/disable things based on config findings
		config.SetController(this);
		
		//Basic info
		health = config.health;
		rigidbody.mass = config.mass;
		
		Color c = config.components[3].opticsColor;
		// The optics colour at half alpha tints the damage smoke and becomes explosionColor.
		c = new Color(c.r, c.g, c.b, 0.5f);
		transform.Find("Torso/Effects/damageSmoke").renderer.material.SetColor("_TintColor", c);
		
		explosionColor = c;
		
		for(int i = 0; i < config.weapons.Length; i++)
		{
			// Primaries are initialized with suffixes "/1", "/2" and so on. Slot flags then change
			// the ammo ratio, mass or health.
			config.weapons[i].Initialize(this, "/" + (i + 1), "primary");
			
			if(config.weapons[i].ammo == true)
			{
				ammoAverage += 0.5f;
				ammoCount -= 1;
			}
			else if(config.weapons[i].empty == true)
			{
				rigidbody.mass -= 4;
				ammoCount -= 1;
				ammoAverage -= 1;
			}
			else if(config.weapons[i].backups == true)
			{
				health += 50f;
				ammoCount -= 1;
				ammoAverage -= 1;
			}
		}
		for(int i = 0; i < config.secondaries.Length; i++)
		{
			config.secondaries[i].Initialize(this, "/" + (i + 1), "secondary");
			
			if(config.secondaries[i].ammo == true)
			{
				ammoAverage += 0.5f;
				ammoCount -= 1;
			}
			else if(config.secondaries[i].empty == true)
			{
				rigidbody.mass -= 4;
				ammoCount -= 1;
				ammoAverage -= 1;
			}
			else if(config.secondaries[i].backups == true)
			{
				// Secondary backups add 75 health, compared with 50 for primaries.
				health += 75f;
				ammoCount -= 1;
				ammoAverage -= 1;
			}
			else if(config.secondaries[i].scriptName == "AssaultTeleporter")
			{
				ammoCount -= 1;
				ammoAverage -= 1;
			}
		}
		
		// Regen scales with the final health, including backup bonuses.
		regenRate = config.regenRate * health;
		ammoMult = ammoAverage / ammoCount;
		
		// Every Weapon on every child under weaponPath is loaded after initialization; secondaries
		// are loaded through their weaponObject.
		foreach(Transform child in transform.Find(weaponPath))
		{
			foreach(Weapon weap in child.GetComponents<Weapon>())
			{
				weap.Load();	
			}
		}
		
		for(int i = 0; i < config.secondaries.Length; i++)
		{
			//Just reset and load secondaries
			config.secondaries[i].weaponObject.GetComponent<Weapon>().Load();
		}
	}
}
