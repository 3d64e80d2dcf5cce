/*
 * Runs the Unity IMGUI hangar screen, where the player picks ship parts, primary and secondary
 * weapons with their modules, and a special ability for a PlayerConfig. It also saves and loads up
 * to ten named configs through PlayerPrefs. On each OnGUI call in "hangar" mode with a ship mesh
 * present, HangarMenu draws a stat readout, buttons pinned to the screen positions of ship bones,
 * and whichever popup the state fields select. The value 999 in component, weaponSlot,
 * secondarySlot and weaponComponent means no selection, and CloseMenus resets every popup flag at
 * once. Each pick stores both the chosen object and its index in config's number arrays, and
 * ActivateConfig reads those indices back to rebuild the objects.
 */
using UnityEngine;
using System.Collections;

public class Hangar : MonoBehaviour
{
	private Menu mainMenu;

	public ShipComponent[] heads;
	public ShipComponent[] torsos;
	public ShipComponent[] engines;
	public ShipComponent[] armors;
	public SpecialConfig[] specialAbilities;
    /// <summary>
    /// Lookup by part slot, filled in Start: index 0 heads, 1 torsos, 2 engines, 3 armors. The same
    /// indices are used for config.components and config.componentNos.
    /// </summary>
    public ShipComponent[][] components;
    public WeaponBase[] weaponTypes;
    public WeaponBase[] secondaryTypes;

	/// <summary>
	/// Click position in GUI coordinates (origin top-left), used as the corner of the popup that
	/// the click opens.
	/// </summary>
	private int hangarX;
	private int hangarY;
    private Rect componentWindowRect;
    private Rect weaponWindowRect;
    private Rect weaponModuleWindowRect;
    /// <summary>
    /// Row of components whose part list is open, or 999 when none is open.
    /// </summary>
    private int component = 999;
    /// <summary>
    /// Component index of the edited weapon base whose module list is shown, or 999 when none is
    /// shown.
    /// </summary>
    public int weaponComponent = 999;
    /// <summary>
    /// Primary slot being edited, or 999. When it is 999, WeaponBaseWindow and WeaponModuleWindow
    /// work on secondarySlot instead.
    /// </summary>
    public int weaponSlot = 999;
    private int secondarySlot = 999;
    public bool editWeaponBase = false;
	private bool selectSpecial = false;

	public PlayerConfig config;


	private bool hideHangar = false;

	public Transform shipMesh;
	private bool saveWindow = false;
	private bool loadWindow = false;
    /// <summary>
    /// Editable names for the ten save slots; entry i belongs to PlayerPrefs key "config" + i.
    /// </summary>
    private string[] configNames;

	private int w;
	private int h;

	public GUISkin skin;

	void Start ()
	{
		mainMenu = GetComponent<Menu> ();
		config = GetComponent<PlayerConfig> ();
		// Stored strings have the form "name|data", so ParseName pulls out the display name for
		// each slot.
		configNames = new string[10];
		for (int i = 0; i < configNames.Length; i ++)
		{
			if (PlayerPrefs.GetString ("config" + i) != null)
				configNames [i] = ParseName (PlayerPrefs.GetString ("config" + i));
		}
        // The jagged table is built here from the inspector-assigned part arrays, so it exists
        // before any GUI or load call indexes it.
        components = new ShipComponent[4][];
        components[0] = heads;
        components[1] = torsos;
        components[2] = engines;
        components[3] = armors;
    }

	void OnGUI ()
	{
		GUI.skin = skin;

		// The screen size is re-read on every OnGUI call, so all layout follows resolution
		// changes.
		w = Screen.width;
		h = Screen.height;

		// shipMesh is assigned only in OnLevelWasLoaded, so the hangar is not drawn until scene 1
		// has loaded the menu ship.
		if (mainMenu.menuMode == "hangar" && shipMesh)
			HangarMenu ();
	}

	/// <summary>
	/// On scene index 1, finds the "MenuShip" object and applies a config. On first load, a
	/// non-empty saved slot 0 takes priority. firstLoad is then cleared, so later returns reapply
	/// the in-memory config.
	/// </summary>
	public void OnLevelWasLoaded (int level)
	{
		if (level == 1)
		{
			Screen.showCursor = true;
			shipMesh = GameObject.Find ("MenuShip").transform;
			if (mainMenu.firstLoad)
			{
				if (PlayerPrefs.GetString ("config0") != string.Empty)
					LoadConfig (0);
				else
					ActivateConfig (config);
				mainMenu.firstLoad = false;
			}
			else
				ActivateConfig (config);
		}
	}

	private void HangarMenu ()
	{
		if (!hideHangar)
		{
			// Mass is 80 plus the torso part's (components[1]) mass, minus 4 for each "Empty Slot"
			// weapon. Health gains 75 for each "Backup Systems" slot. Example: torso mass 20 with
			// two empty slots gives 80 + 20 - 8 = 92.
			float mass = 80f + config.components[1].mass;
			float health = config.health;
			foreach (WeaponConfig slot in config.weapons)
			{
				if (slot.weaponBase.name == "Empty Slot")
					mass -= 4f;
				if (slot.weaponBase.name == "Backup Systems")
					health += 75f;
            }
            foreach (WeaponConfig slot in config.secondaries)
            {
                if (slot.weaponBase.name == "Empty Slot")
                    mass -= 4f;
                if (slot.weaponBase.name == "Backup Systems")
                    health += 75f;
            }

			
			string text = "Health:\n" + health;
			text += "\n\nView Distance:\n" + config.viewRange;
			// Forward power adds forwardBonus to moveSpeed; sideways power uses moveSpeed alone.
			// Both are divided by 10000 for display.
			text += "\n\nForward Power:\n" + (config.moveSpeed + config.forwardBonus) / 10000f;
			text += "\n\nSideways Power:\n" + config.moveSpeed / 10000f;
			text += "\n\nMass:\n" + mass;
			GUI.Box (new Rect (20, h - 220, 160, 200), text);
			
			// WorldToScreenPoint measures y from the bottom of the screen, so the rects below use
			// h - y to convert to GUI coordinates, where y grows downward.
			Vector3 headPos = shipMesh.Find ("Torso/Neck1/Neck2/Neck3/Neck4/Neck5/HeadJoint").position;
			headPos = Camera.main.WorldToScreenPoint (headPos);
			if (GUI.Button (new Rect (headPos.x - 26, h - headPos.y - 15, 50, 50), "Head"))
			{
				hangarX = (int) Input.mousePosition.x;
				hangarY = h - (int) Input.mousePosition.y;
                componentWindowRect = new Rect(hangarX, hangarY, 260, components[0].Length * 25 + 50);
                CloseMenus();
                component = 0;
			}
			// One button per primary slot, stacked 24 px apart above the head, each labelled by
			// its weapon base's GetName.
			for (int i = 0; i < config.weapons.Length; i ++)
			{
				if (GUI.Button (new Rect (headPos.x - 170, h - headPos.y - 90 + i * 24, 340, 22), (i + 1) + ": " + config.weapons[i].weaponBase.GetName (config.weapons[i])))
				{
					hangarX = (int) Input.mousePosition.x;
					hangarY = h - (int) Input.mousePosition.y;
                    // Clamps so the 260-wide window, whose height is rows * 25 + 50, stays on
                    // screen. Example: with w = 1024 and a click at x = 900, hangarX becomes 764.
                    if (hangarX > w - 260)
                        hangarX = w - 260;
                    if (hangarY > h - (weaponTypes.Length * 25 + 50))
                        hangarY = h - (weaponTypes.Length * 25 + 50);
                    // A weapon click opens the weapon-type picker first. WeaponBaseWindow then
                    // leads on to the configure window.
                    weaponModuleWindowRect = new Rect(hangarX, hangarY, 260, weaponTypes.Length * 25 + 50);
                    CloseMenus();
                    weaponSlot = i;
                    editWeaponBase = true;
                }
            }

            // Secondary slot buttons are anchored at the torso and spaced 37 px apart.
            Vector3 torsoPos = shipMesh.Find("Torso").position;
            torsoPos = Camera.main.WorldToScreenPoint(torsoPos);
            for (int i = 0; i < config.secondaries.Length; i++)
            {
                if (GUI.Button(new Rect(torsoPos.x - 150, h - torsoPos.y - 65 + i * 37, 300, 35), config.secondaries[i].weaponBase.GetName(config.secondaries[i])))
                {
                    hangarX = (int)Input.mousePosition.x;
                    hangarY = h - (int)Input.mousePosition.y;
                    if (hangarX > w - 260)
                        hangarX = w - 260;
                    if (hangarY > h - (secondaryTypes.Length * 25 + 50))
                        hangarY = h - (secondaryTypes.Length * 25 + 50);
                    weaponModuleWindowRect = new Rect(hangarX, hangarY, 260, secondaryTypes.Length * 25 + 50);
                    CloseMenus();
                    secondarySlot = i;
                    editWeaponBase = true;
                }
            }

            if (GUI.Button(new Rect(torsoPos.x - 65, h - torsoPos.y + 10, 60, 50), "Torso"))
            {
                hangarX = (int)Input.mousePosition.x;
                hangarY = h - (int)Input.mousePosition.y;
                componentWindowRect = new Rect(hangarX, hangarY, 260, components[1].Length * 25 + 50);
                CloseMenus();
                component = 1;
            }
            // Paint opens the part list for slot 3, the armors array.
            if (GUI.Button(new Rect(torsoPos.x + 5, h - torsoPos.y + 10, 60, 50), "Paint"))
            {
                hangarX = (int)Input.mousePosition.x;
                hangarY = h - (int)Input.mousePosition.y;
                if (hangarX > w - 260)
                    hangarX = w - 260;
                if (hangarY > h - (components[3].Length * 25 + 50))
                    hangarY = h - (components[3].Length * 25 + 50);
                componentWindowRect = new Rect(hangarX, hangarY, 260, components[3].Length * 25 + 52);
                CloseMenus();
                component = 3;
            }
			// The special ability list reuses componentWindowRect but is driven by selectSpecial,
			// not by component.
			if (GUI.Button (new Rect (torsoPos.x -110, h - torsoPos.y +65 , 220, 22), "Space: " + config.specialAbility.name))
			{
				hangarX = (int) Input.mousePosition.x;
				hangarY = h - (int) Input.mousePosition.y;
                if (hangarX > w - 260)
                    hangarX = w - 260;
                if (hangarY > h - (specialAbilities.Length * 25 + 50))
                    hangarY = h - (specialAbilities.Length * 25 + 50);
                componentWindowRect = new Rect(hangarX, hangarY, 260, specialAbilities.Length * 25 + 50);
                CloseMenus();
                selectSpecial = true;
            }

            Vector3 tailPos = shipMesh.Find("Torso/Tail1/Tail2/Tail3/Tail4").position;
            tailPos = Camera.main.WorldToScreenPoint(tailPos);
            if (GUI.Button(new Rect(tailPos.x - 40, h - tailPos.y + 20, 80, 60), "Shift: Engine"))
            {
                hangarX = (int)Input.mousePosition.x;
                hangarY = h - (int)Input.mousePosition.y;
                if (hangarX > w - 260)
                    hangarX = w - 260;
                if (hangarY > h - (components[2].Length * 25 + 50))
                    hangarY = h - (components[2].Length * 25 + 50);
                componentWindowRect = new Rect(hangarX, hangarY, 260, components[2].Length * 25 + 50);
                CloseMenus();
                component = 2;
            }

			// Popups open from the state fields on every frame. The configure windows appear only
			// when the weapon base has components to set.
			if (component != 999)
                GUI.Window(0, componentWindowRect, ComponentWindow, config.components[component].name);
            if (weaponSlot != 999 && config.weapons[weaponSlot].weaponBase.components.Length > 0)
                GUI.Window(0, weaponWindowRect, WeaponWindow, "Configure Weapon");
            if (secondarySlot != 999 && config.secondaries[secondarySlot].weaponBase.components.Length > 0)
                GUI.Window(0, weaponWindowRect, SecondaryWindow, "Configure Weapon");
            // The module picker shares weaponModuleWindowRect with the type picker. WeaponWindow
            // resizes that rect when a component row is chosen.
            if (weaponComponent != 999)
                GUI.Window(0, weaponModuleWindowRect, WeaponModuleWindow, "Select Component");
            if (editWeaponBase)
				GUI.Window (0, weaponModuleWindowRect, WeaponBaseWindow, "Select Weapon");
			if (selectSpecial)
				GUI.Window (0, componentWindowRect, SpecialWindow, "Select Special Ability");
		}

        // The save and load windows sit outside the hideHangar check, so they still show while the
        // hangar is hidden.
        if (saveWindow)
            GUI.Window(0, new Rect(w / 2 - 130, h / 2 - 150, 260, 325), SaveWindow, "Select Name");
        if (loadWindow)
            GUI.Window(0, new Rect(w / 2 - 130, h / 2 - 150, 260, 325), LoadWindow, "Select Name");
        
		// The side buttons sit at 70% of the width plus 45 px, spaced 70 px apart.
		if (GUI.Button (new Rect (w / 10 * 7 + 45, h / 6, 60, 60), "Back"))
        {
            CloseMenus();
            mainMenu.Back();
        }
		if (GUI.Button (new Rect (w / 10 * 7 + 45, h / 6 + 70, 60, 60), "Save"))
		{
            CloseMenus();
            saveWindow = true;
        }

		if (GUI.Button (new Rect (w / 10 * 7 + 45, h / 6 + 140, 60, 60), "Load"))
        {
            CloseMenus();
            loadWindow = true;
        }
        if (GUI.Button(new Rect(w / 10 * 7 + 45, h / 6 + 210, 60, 60), new GUIContent("Test", "Try out your ship without enemies.")))
		{
            CloseMenus();
            Application.LoadLevel("SB-Nebula");
			mainMenu.menuMode = "none";
			// prevMenu records the hangar as the menu that the Test scene came from.
			mainMenu.prevMenu = "hangar";
		}
		if (hideHangar)
		{
			if (GUI.Button (new Rect (w / 10 * 7 + 45, h / 6 + 280, 60, 60), "Show"))
				hideHangar = false;
		}
		else if (GUI.Button (new Rect (w / 10 * 7 + 45, h / 6 + 280, 60, 60), "Hide"))
			hideHangar = true;

	}

	/// <summary>
	/// Lists the parts for the current slot. Parts that are neither inDemo nor unlocked by
	/// fullVersion are drawn tinted, with an "Unavailable in demo" tooltip, and clicking them does
	/// nothing.
	/// </summary>
	private void ComponentWindow (int windowID)
	{
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button ("close", GUILayout.Width(80)))
        {
            CloseMenus();
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
		// The close button may already have set component to 999 during this call, so return
		// before components[999] is indexed.
		if (component == 999)
			return;

		for (int i = 0; i < components[component].Length; i ++)
		{
			ShipComponent comp = components [component] [i];
			if (comp.inDemo || mainMenu.fullVersion)
			{
				if (GUILayout.Button (new GUIContent(comp.name, comp.description)))
				{
					// Hides the renderer of the part currently in the slot, then shows the new
					// part's renderer; both steps happen only when the new part has a meshPath.
					if (comp.meshPath != string.Empty)
						shipMesh.Find (config.components [component].meshPath).renderer.enabled = false;
					config.components [component] = comp;
					if (comp.meshPath != string.Empty)
						shipMesh.Find (config.components [component].meshPath).renderer.enabled = true;
					comp.Activate (config);
					// The index is what save, load and ActivateConfig use to restore this choice.
					config.componentNos [component] = i;
					component = 999;
					config.RefreshComponents ();
					// component is now 999, so the loop condition would index components[999];
					// break stops it first.
					break;
				}
			}
			else
			{
				GUI.color = new Color (0.5f, 0.2f, 0.2f, 0.8f);
				GUILayout.Button(new GUIContent(comp.name, "Unavailable in demo"));
				GUI.color = Color.white;
			}
		}
		// The tooltip of the hovered button becomes the Menu description text.
		mainMenu.description = GUI.tooltip;
    }

	/// <summary>
	/// Lists the special abilities with the same demo gating. The chosen index goes into
	/// componentNos[4], the slot after the four part slots.
	/// </summary>
	private void SpecialWindow (int windowID)
	{
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button ("close", GUILayout.Width(80)))
        {
            CloseMenus();
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

		for (int i = 0; i < specialAbilities.Length; i ++)
		{
			SpecialConfig special = specialAbilities [i];
			if (special.inDemo || mainMenu.fullVersion)
			{
				if (GUILayout.Button (new GUIContent(special.name, special.description)))
				{
					config.specialAbility = special;
					special.Activate (config);
					config.componentNos [4] = i;
					selectSpecial = false;
					config.RefreshComponents ();
				}
			}
			else
			{
				GUI.color = new Color (0.5f, 0.2f, 0.2f, 0.8f);
				GUILayout.Button(new GUIContent(special.name, "Unavailable in demo"));
				GUI.color = Color.white;
			}
		}
		mainMenu.description = GUI.tooltip;

		
	}
	
	/// <summary>
	/// Shows one row per component of the chosen primary base that has modules, labelled with the
	/// current module name and the moduleType. Clicking a row opens the module picker. Back reopens
	/// the type picker for the same slot, because weaponSlot stays set.
	/// </summary>
	private void WeaponWindow (int windowID)
	{
        WeaponConfig weapon = config.weapons[weaponSlot];
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		if (GUILayout.Button ("Back", GUILayout.Width (80)))
		{
			editWeaponBase = true;
			weaponModuleWindowRect = new Rect (hangarX, hangarY, 260, weaponTypes.Length * 25 + 50);
		}
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();

        for (int i = 0; i < weapon.weaponBase.components.Length; i ++)
		{
			if (weapon.weaponBase.components[i].modules.Length > 0)
			{
				string name = weapon.weaponBase.components[i].modules[0].name;
				name = weapon.components[i].name;
                name = name + " " + weapon.weaponBase.components[i].moduleType;
				if (GUILayout.Button (name))
				{
					weaponComponent = i;
					// The module picker's height is modules * 25 + 25.
					weaponModuleWindowRect = new Rect (hangarX, hangarY, 260, weapon.weaponBase.components[i].modules.Length * 25 + 25);
					config.RefreshComponents ();
				}
			}
		}
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		if (GUILayout.Button ("Done"))
        {
            CloseMenus();
        }
        GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
	}

	private void SecondaryWindow (int windowID)
	{
		// Same flow as WeaponWindow, for secondary slots and secondaryTypes.
		WeaponConfig weapon = config.secondaries[secondarySlot];
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		if (GUILayout.Button ("Back", GUILayout.Width (100)))
		{
			editWeaponBase = true;
			weaponModuleWindowRect = new Rect (hangarX, hangarY, 260, secondaryTypes.Length * 25 + 50);
		}
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();

		for (int i = 0; i < weapon.weaponBase.components.Length; i ++)
		{
			if (weapon.weaponBase.components[i].modules.Length > 0)
			{
				string name = weapon.weaponBase.components[i].modules[0].name;
				// If no module is assigned at this index, the label falls back to the first
				// module's name.
				if (weapon.components[i])
					name = weapon.components[i].name;
                name = name + " " + weapon.weaponBase.components[i].moduleType;
				if (GUILayout.Button (name))
				{
					weaponComponent = i;
					weaponModuleWindowRect = new Rect (hangarX, hangarY, 260, weapon.weaponBase.components[i].modules.Length * 25 + 25);
					config.RefreshComponents ();
				}
			}
		}
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		if (GUILayout.Button ("Done"))
        {
            CloseMenus();
        }
        GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
	}
	
	/// <summary>
	/// Lists the modules for component weaponComponent of the primary slot when weaponSlot is set,
	/// otherwise of the secondary slot, with the same demo gating.
	/// </summary>
	private void WeaponModuleWindow (int windowID)
	{
		if (weaponSlot != 999)
		{
			WeaponConfig weapon = config.weapons[weaponSlot];
			for (int i = 0; i < weapon.weaponBase.components[weaponComponent].modules.Length; i ++)
			{
				Module module = weapon.weaponBase.components[weaponComponent].modules[i];
				string name = module.name;
				name = name + " " + weapon.weaponBase.components[weaponComponent].moduleType;

				if (module.inDemo || mainMenu.fullVersion)
				{
					if (GUILayout.Button (new GUIContent(name, module.description)))
					{
						weapon.components[weaponComponent] = module;
						// Row layout of weaponNos and secondaryNos: [0] is the base index in the
						// type array, and [k + 1] is the module index for component k. Example:
						// base 2 with component 0 set to module 3 gives {2, 3, ...}.
						config.weaponNos[weaponSlot] [weaponComponent + 1] = i;
						weaponComponent = 999;
						config.RefreshComponents ();
						// weaponComponent is now 999, so the loop condition would index
						// components[999]; break stops it first.
						break;
					}
				}
				else
				{
					GUI.color = new Color (0.5f, 0.2f, 0.2f, 0.8f);
					GUILayout.Button(new GUIContent(module.name, "Unavailable in demo"));
					GUI.color = Color.white;
				}

			}
		}
		else
		{
			WeaponConfig weapon = config.secondaries[secondarySlot];
			for (int i = 0; i < weapon.weaponBase.components[weaponComponent].modules.Length; i ++)
			{
				Module module = weapon.weaponBase.components[weaponComponent].modules[i];
				string name = module.name;
				name = name + " " + weapon.weaponBase.components[weaponComponent].moduleType;
				
				if (module.inDemo || mainMenu.fullVersion)
				{
					if (GUILayout.Button (new GUIContent(name, module.description)))
					{
						weapon.components[weaponComponent] = module;
						config.secondaryNos[secondarySlot] [weaponComponent + 1] = i;
						weaponComponent = 999;
						config.RefreshComponents ();
						break;
					}
				}
				else
				{
					GUI.color = new Color (0.5f, 0.2f, 0.2f, 0.8f);
					GUILayout.Button(new GUIContent(module.name, "Unavailable in demo"));
					GUI.color = Color.white;
				}
				
			}
		}
        mainMenu.description = GUI.tooltip;
    }
	
	/// <summary>
	/// Picks a weapon type for the open primary or secondary slot. Close clears the slot and
	/// returns before the list is drawn.
	/// </summary>
	private void WeaponBaseWindow (int windowID)
	{
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button ("close", GUILayout.Width(80)))
        {
            weaponSlot = 999;
            secondarySlot = 999;
            editWeaponBase = false;
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
		if (!editWeaponBase)
			return;
		
		if (weaponSlot != 999)
		{
			WeaponConfig weapon = config.weapons[weaponSlot];
			for (int i = 0; i < weaponTypes.Length; i ++)
			{
				WeaponBase weaponBase = weaponTypes [i];
				if (weaponBase.inDemo || mainMenu.fullVersion)
				{
					if (GUILayout.Button (new GUIContent (weaponBase.name, weaponBase.description)))
					{
						// Picking the same base again keeps the current modules and index row. A
						// different base resets every component to its first module and creates a
						// fresh row of length components + 1, with [0] = i; the remaining zeros
						// match modules[0].
						if (weapon.weaponBase.name == weaponBase.name)
						{
							weapon.weaponBase = weaponBase;
						}
						else
						{
							weapon.weaponBase = weaponBase;
							weapon.components = new Module[weaponBase.components.Length];
							for (int j = 0; j < weapon.weaponBase.components.Length; j ++)
							{
								weapon.components [j] = weapon.weaponBase.components [j].modules [0];
							}
							config.weaponNos[weaponSlot] = new int[weapon.weaponBase.components.Length + 1];
							config.weaponNos[weaponSlot] [0] = i;
						}
						// The configure window height is components * 26 + 77. Clearing
						// editWeaponBase while the slot stays set makes HangarMenu show the
						// configure window next frame.
						weaponWindowRect = new Rect (hangarX, hangarY, 260, weapon.components.Length * 26 + 77);
						editWeaponBase = false;
						config.RefreshComponents ();
					}
				}
				else
				{
					GUI.color = new Color (0.5f, 0.2f, 0.2f, 0.8f);
					GUILayout.Button(new GUIContent(weaponBase.name, "Unavailable in demo"));
					GUI.color = Color.white;
				}
            }
		}
		else
		{
			WeaponConfig weapon = config.secondaries[secondarySlot];
			for (int i = 0; i < secondaryTypes.Length; i ++)
			{
				WeaponBase weaponBase = secondaryTypes [i];
				if (weaponBase.inDemo || mainMenu.fullVersion)
				{
					if (GUILayout.Button (new GUIContent (weaponBase.name, weaponBase.description)))
					{
						if (weapon.weaponBase.name == weaponBase.name)
						{
							weapon.weaponBase = weaponBase;
						}
						else
						{
							weapon.weaponBase = weaponBase;
							weapon.components = new Module[weaponBase.components.Length];
							for (int j = 0; j < weapon.weaponBase.components.Length; j ++)
							{
								weapon.components [j] = weapon.weaponBase.components [j].modules [0];
							}
							config.secondaryNos[secondarySlot] = new int[weapon.weaponBase.components.Length + 1];
							config.secondaryNos[secondarySlot] [0] = i;
						}
						weaponWindowRect = new Rect (hangarX, hangarY, 260, weapon.components.Length * 26 + 77);
						editWeaponBase = false;
						config.RefreshComponents ();
					}
				}
				else
				{
					GUI.color = new Color (0.5f, 0.2f, 0.2f, 0.8f);
					GUILayout.Button(new GUIContent(weaponBase.name, "Unavailable in demo"));
					GUI.color = Color.white;
				}
			}
		}
		mainMenu.description = GUI.tooltip;
	}

	/// <summary>
	/// Each row has a name field, a save button for that slot, and an "x" button that blanks the
	/// stored string and the name.
	/// </summary>
	private void SaveWindow (int windowID)
	{
		for (int i = 0; i < configNames.Length; i ++)
		{
			GUILayout.BeginHorizontal ();
			configNames [i] = GUILayout.TextArea (configNames [i]);
			GUILayout.Space (2f);
			if (GUILayout.Button ("save", GUILayout.Width (50f)))
				SaveConfig (i);
			GUILayout.Space (2f);
			if (GUILayout.Button ("x", GUILayout.Width (22f)))
			{
				PlayerPrefs.SetString ("config" + i, null);
				configNames [i] = string.Empty;
			}
                
            GUILayout.EndHorizontal ();
		}
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		if (GUILayout.Button ("Cancel", GUILayout.Width (70)))
        {
            saveWindow = false;
        }
        GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
	}

	/// <summary>
	/// Rebuilds the config's objects from its index arrays: four parts (with mesh swaps when
	/// shipMesh exists), the special ability, then each primary and secondary base with its
	/// modules. Any item that is not inDemo while fullVersion is off sets checkDemo.
	/// </summary>
	public void ActivateConfig (PlayerConfig config)
	{
		bool checkDemo = false;
		
		for (int i = 0; i < 4; i ++)
		{
			// Every stored index must be in range for its table, and componentNos needs at least
			// five entries.
			ShipComponent component = components[i][config.componentNos[i]];
			if (shipMesh && component.meshPath != string.Empty)
				shipMesh.Find (config.components[i].meshPath).renderer.enabled = false;
			config.components[i] = component;
			if (shipMesh && component.meshPath != string.Empty)
				shipMesh.Find (config.components[i].meshPath).renderer.enabled = true;
			component.Activate (config);
			if (!component.inDemo && !mainMenu.fullVersion)
				checkDemo = true;
		}
		config.specialAbility = specialAbilities [config.componentNos [4]];
		config.RefreshComponents ();
		if (!config.specialAbility.inDemo && !mainMenu.fullVersion)
			checkDemo = true;
		
		// The loop count comes from weaponNos, and the same index is used into config.weapons, so
		// weapons must be at least as long.
		for (int i = 0; i < config.weaponNos.Length; i ++)
		{
			WeaponConfig weapon = config.weapons[i];
			weapon.weaponBase = weaponTypes[config.weaponNos[i] [0]];
			weapon.components = new Module[weapon.weaponBase.components.Length];
			for (int j = 0; j < weapon.weaponBase.components.Length; j ++)
			{
				weapon.components[j] = weapon.weaponBase.components[j].modules[config.weaponNos[i][j + 1]];
				if (!weapon.components[j].inDemo && !mainMenu.fullVersion)
					checkDemo = true;
			}
			if (!weapon.weaponBase.inDemo && !mainMenu.fullVersion)
				checkDemo = true;
        }
        for (int i = 0; i < config.secondaryNos.Length; i++)
        {
            WeaponConfig secondary = config.secondaries[i];
            secondary.weaponBase = secondaryTypes[config.secondaryNos[i][0]];
            secondary.components = new Module[secondary.weaponBase.components.Length];
            for (int j = 0; j < secondary.weaponBase.components.Length; j++)
            {
                secondary.components[j] = secondary.weaponBase.components[j].modules[config.secondaryNos[i][j + 1]];
                if (!secondary.components[j].inDemo && !mainMenu.fullVersion)
                    checkDemo = true;
            }
            if (!secondary.weaponBase.inDemo && !mainMenu.fullVersion)
                checkDemo = true;
        }

        // Offline, a restricted item triggers config.Start() and a full retry. The retry repeats
        // every check and ends only once nothing restricted remains.
        if (checkDemo && Network.peerType == NetworkPeerType.Disconnected)
		{
            print("Invalid Config");
            config.Start();
            ActivateConfig(config);
        }
    }
	
	/// <summary>
	/// Writes "name|" plus config.GetString() to the slot's key. An empty name becomes "unnamed",
	/// so the slot still shows a name. When logged in, the same string is also uploaded.
	/// </summary>
	private void SaveConfig (int configNo)
	{
		if (configNames [configNo] == string.Empty)
			configNames [configNo] = "unnamed";
		string saveString = configNames[configNo] + "|";
		saveString += config.GetString ();
		PlayerPrefs.SetString ("config" + configNo, saveString);
		if (mainMenu.loggedIn)
			StartCoroutine(UploadConfig(configNo, saveString));
		saveWindow = false;
	}

	/// <summary>
	/// Returns the characters before the first '|', the whole string if there is none, or empty for
	/// empty input. Example: "Scout|1,2" gives "Scout".
	/// </summary>
	public string ParseName (string s)
	{
		string newString = string.Empty;
		for (int i = 0; i < s.Length; i ++)
		{
			if (s [i] == '|')
				break;
			else
				newString += s [i];
		}
		return newString;
	}

	/// <summary>
	/// Posts the form hash, user id, slot key "config" + n and the config string, then waits for
	/// the request to finish and prints the response text.
	/// </summary>
	IEnumerator UploadConfig (int configNo, string configString)
	{
		print ("uploading config");
		WWWForm form = new WWWForm();
		form.AddField("myform_hash", mainMenu.hash);
		form.AddField("userid", mainMenu.userID);
		form.AddField("configno", "config" + configNo);
		form.AddField("config", configString);
		string URL = "http://www.hangar-site.example/forums/save_config.php";
		WWW w = new WWW(URL, form);
		yield return w;
		print (w.text);
	}
	
	/// <summary>
	/// Names are editable here but are not stored. Each load button reads that slot's saved string.
	/// </summary>
	private void LoadWindow (int windowID)
	{
		for (int i = 0; i < configNames.Length; i ++)
		{
			GUILayout.BeginHorizontal ();
			configNames [i] = GUILayout.TextArea (configNames [i]);
			GUILayout.Space (5f);
			if (GUILayout.Button ("load", GUILayout.Width (50f)))
				LoadConfig (i);
			GUILayout.EndHorizontal ();
		}
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace ();
		if (GUILayout.Button ("Cancel", GUILayout.Width (70)))
        {
            loadWindow = false;
        }
        GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal ();
	}
	
	/// <summary>
	/// An empty stored string is ignored and the window stays open. Otherwise the full stored
	/// string, including its name prefix, goes to LoadString, and ActivateConfig rebuilds the
	/// objects from it.
	/// </summary>
	public void LoadConfig (int configNo)
	{
		string input = PlayerPrefs.GetString ("config" + configNo);
		if (input != string.Empty)
		{
			config.LoadString (input);
			ActivateConfig (config);
			loadWindow = false;
		}
	}
	/// <summary>
	/// Sets active on t and, by recursion, on every descendant.
	/// </summary>
	private void EnableLoop (Transform t, bool b)
	{
		t.gameObject.active = b;
		foreach (Transform child in t)
		{
			EnableLoop (child, b);
		}
	}

    /// <summary>
    /// Resets all popup state to closed. hideHangar and shipMesh are left as they are.
    /// </summary>
    private void CloseMenus()
    {
        saveWindow = false;
        loadWindow = false;
        editWeaponBase = false;
        secondarySlot = 999;
        weaponComponent = 999;
        component = 999;
        selectSpecial = false;
        weaponSlot = 999;
    }
}
