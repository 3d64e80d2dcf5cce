/*
 * Holds a ship's stats and its part choices as integer ids, and writes the ids to and reads them
 * from a string delimited by '>' and '|'. RefreshComponents resets each stat to its initial value
 * and then lets each component and the special ability adjust it, so modifiers don't stack over
 * repeated refreshes. Start must run before LoadString, because loading looks up weapon types in
 * the Hangar that Start finds.
 */
using UnityEngine;

public class PlayerConfig : MonoBehaviour {
	
	public int[] componentNos;
	public int[][] weaponNos, secondaryNos;
	public ShipComponent[] components;
	public WeaponConfig[] weapons, secondaries;
	[HideInInspector]
	public PlayerController controller;
	public float moveSpeed = 600000, forwardBonus = 200000, mass = 70;
	public float heatCapacity = 200, coolRate = 100;
	public float health = 300;
	public float regenRate = 0.15f;
	public float viewRange = 600;
	public SpecialConfig specialAbility;
	public string color;
	Hangar hangar;
	
	//Initial
	float initialMoveSpeed = 900000, initialForwardBonus = 300000;
	float initialHeatCapacity = 300, initialCoolRate = 125;
	float initialHealth = 350;
	float initialRegen = 0.12f;
	float initialViewRange = 500, initialMass = 75;
	
	// Use this for initialization
	public void Start () {
		
		// LoadString writes five component slots, so this array needs at least five entries.
		componentNos = new int[] {0, 0, 1, 0, 1};
		
		weaponNos = new int[3][];
		weaponNos[0] = new int[3];
		weaponNos[1] = new int[] {6};
		weaponNos[2] = new int[] {6};
		
		secondaryNos = new int[2][];
		secondaryNos[0] = new int[5];
		secondaryNos[1] = new int[] {5};
		
		hangar = GameObject.Find("MainMenu").GetComponent<Hangar>();
		
	}
	
	public void RefreshComponents() {
		moveSpeed = initialMoveSpeed;
		forwardBonus = initialForwardBonus;
		
		heatCapacity = initialHeatCapacity;
		coolRate = initialCoolRate;
		
		health = initialHealth;
		regenRate = initialRegen;
		
		viewRange = initialViewRange;
		mass = initialMass;
		
		foreach (Module c in components) {
			c.Activate(this);
		}
		specialAbility.Activate(this);
		
	}
	
	public void SetController (PlayerController c) {
		controller = c;
		RefreshComponents();
	}
	
	/// <summary>
	/// Each id is followed by '&gt;' and each group ends with '|'; the default component ids give
	/// "0&gt;0&gt;1&gt;0&gt;1&gt;|" as the first group.
	/// </summary>
	public string GetString() {
		string returnString = string.Empty;
		
		foreach (int n in componentNos) {
			returnString += n + ">";
		}
		returnString += "|";
		
		foreach (int[] n in weaponNos) {
			foreach (int n2 in n) {
				returnString += n2 + ">";
			}
			returnString += "|";
		}
		
		foreach (int[] n in secondaryNos) {
			foreach (int n2 in n) {
				returnString += n2 + ">";
			}
			returnString += "|";
		}
		
		return returnString;
		
	}
	
	public void LoadString(string s) {
		
		for (int i = 0; i < 5; i ++) {
				componentNos[i] = ParseData(s, 1, i);
		}
		
		//Load primary weapons
		for (int i = 0; i < weaponNos.Length; i++) {
			//Load weapon
			int id = ParseData(s, i + 2, 0);
			// Each row has one slot more than the weapon type's component count: slot 0 holds the
			// type id, and the remaining slots hold one choice per component.
			weaponNos[i] = new int[hangar.weaponTypes[id].components.Length + 1];
			weaponNos[i][0] = id;
			for (int ii = 0; ii < hangar.weaponTypes[id].components.Length;  ii++) {
				weaponNos[i][ii + 1] = ParseData(s, i + 2, ii + 1);
			}
		}
		
		//Load secondary weapons
		for (int i = 0; i < secondaryNos.Length; i++) {
			//Load weapon
			int id = ParseData(s, i + 5, 0);
			secondaryNos[i] = new int[hangar.secondaryTypes[id].components.Length + 1];
			secondaryNos[i][0] = id;
			for (int ii = 0; ii < hangar.secondaryTypes[id].components.Length;  ii++) {
				secondaryNos[i][ii + 1] = ParseData(s, i + 5, ii + 1);
			}
		}
		
	}
	
	/// <summary>
	/// Counts fields at each '&gt;' and sections at each '|', and stops at the '&gt;' that closes
	/// the requested field; for "3&gt;4&gt;|7&gt;", section 1 field 0 returns 7. If that field is
	/// never reached, the text after the last separator is parsed instead. That text is empty when
	/// the string ends in a separator, so the result is 0, as it is for any non-numeric token.
	/// </summary>
	public int ParseData(string s, int section, int field) {
		int currentSection = 0, currentField = 0;
		int returnInt = 0;
		string token = string.Empty;
		for (int i = 0; i < s.Length; i++) {
			if (s[i] == '>') {
				if ((currentSection == section) && (currentField == field)) {
					break;
				} else {
					currentField++;
					token = string.Empty;
				}
			} else if (s[i] == '|') {
					currentField = 0;
					currentSection++;
					token = string.Empty;
			} else {
				token += s[i];
			}
		}
		bool isInt = int.TryParse(token, out returnInt);
		if (isInt) {
			return returnInt;
		} else {
			return 0;
		}
	}
	
}
