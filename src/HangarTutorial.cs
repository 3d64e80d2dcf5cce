/*
 * Walks the player through the ship hangar as a step-by-step tutorial. Each frame it reads the
 * Hangar's selection fields and moves one stage forward when the expected change appears. The
 * value 999 in weaponSlot and weaponComponent means nothing is selected. The last stage waits on
 * the timer, shows a final message and then removes this component.
 */
using UnityEngine;

public class HangarTutorial : MonoBehaviour {
	public int stage;
	public float timer = 4.5f;
	Hangar h;
	
	// Use this for initialization
	void Start () {
		h = GameObject.FindWithTag("Menu").GetComponent<Hangar>();
	}
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;

		// Nothing happens until a Hangar has been found on the object tagged "Menu".
		if (h) {
			if (stage == 0) {
				Dialogue.SetMessage("This screen allows you to configure your ship.\n\nClick on a weapon slot to replace it.",999);
				
				stage++;
			}
			
			if (stage == 1 & h.weaponSlot != 999) {
				stage++;
				
				Dialogue.SetMessage("Now select one of the other options.", 999);
			}
			
			if (stage == 2 & !h.editWeaponBase) {
				stage++;
				
				Dialogue.SetMessage("Good. You can also customize the weapon - click one of its components.", 999);
			}
			
			if (stage == 3 & h.weaponComponent != 999) {
				stage++;
				
				Dialogue.SetMessage("Now select the component you want.", 3);
			}
			
			// This stage moves on once weaponComponent goes back to 999 after being set in stage
			// 3.
			if (stage == 4 & h.weaponComponent == 999) {
				Dialogue.SetMessage("Hit done to finish configuring this weapon.", 3);
				stage++;
			}
			
			if (stage == 5 & h.weaponSlot == 999) {
				Dialogue.SetMessage("That covers the basics of modifying the ship. Click on other parts of the ship to see which options you have, and hold the mouse over a component to see a description of its effects.", 8);
				stage++;
				// This restarts the countdown, so stage 6 comes about 8.1 seconds after stage 5
				// ends.
				timer = 8.1f; 
			}
			
			if (stage == 6 & timer < 0) {
				Dialogue.SetMessage("Saving in the first slot will make this the default ship. When you are done, press back to return to the main menu.", 7);
				// Only this component is destroyed, so the final message is set exactly once.
				Destroy(this);
			}
		}
	}
	

}
