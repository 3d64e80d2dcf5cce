/*
 * On a live ship, replaces any existing SpecialAbility with the component named by scriptName and
 * copies the controller, effect, cooldown, sounds and ammo usage into it. Without a controller it
 * does nothing, and unlike ShipComponent parts it adds no ship stats.
 */
using UnityEngine;

public class SpecialConfig : Module {
	
	public string scriptName;
	public float cooldown;
	public GameObject effect;
	public Texture2D icon;
	public AudioClip loopSound;
	public AudioClip[] activateSounds;
	public AudioClip[] deactivateSounds;
	
	public float ammoUsage;
	
	public override void Activate (PlayerConfig c) 
	{	
		if(c.controller)
		{
			if(c.controller.GetComponent<SpecialAbility>())
				DestroyImmediate(c.controller.GetComponent<SpecialAbility>());
			
			c.controller.gameObject.AddComponent(scriptName);
			
			c.controller.GetComponent<SpecialAbility>().p = c.controller;
			c.controller.GetComponent<SpecialAbility>().effect = effect;
			c.controller.GetComponent<SpecialAbility>().cooldown = cooldown;
			c.controller.GetComponent<SpecialAbility>().loopSound = loopSound;
			c.controller.GetComponent<SpecialAbility>().activateSounds = activateSounds;
			c.controller.GetComponent<SpecialAbility>().deactivateSounds = deactivateSounds;
			c.controller.GetComponent<SpecialAbility>().ammoUsage = ammoUsage;
		}
	}
}
