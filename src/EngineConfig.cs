/*
 * Applies the shared ShipComponent stats, then sets up the engine. On a live ship it replaces any
 * existing Booster with the component named by engineScript and copies the boost settings into it.
 * With no controller but a HangarShip-tagged object, it only puts flareTex on that ship's three
 * Smoke renderers.
 */
using UnityEngine;

public class EngineConfig : ShipComponent {
	
	public string engineScript;
	public Texture2D flareTex;
	public GameObject effect;
	public float duration;
	public float power;
	public float coolDown;
	public float fuelUsage;
	public AudioClip[] boostSounds;
	public AudioClip loopSound;
	
	public override void Activate (PlayerConfig c) 
	{	
		base.Activate(c);
		
		if(c.controller)
		{
			if(c.controller.GetComponent<Booster>())
				DestroyImmediate(c.controller.GetComponent<Booster>());
			
			// Adds the component by type name. The lines below configure it through
			// GetComponent<Booster>(), so engineScript must name a Booster type.
			c.controller.gameObject.AddComponent(engineScript);
			
			c.controller.SetFlareTex(flareTex);
			
			c.controller.GetComponent<Booster>().duration = duration;
			c.controller.GetComponent<Booster>().power = power;
			c.controller.GetComponent<Booster>().coolDown = coolDown;
			c.controller.GetComponent<Booster>().fuelUsage = fuelUsage;
			c.controller.GetComponent<Booster>().effect = effect;
			c.controller.GetComponent<Booster>().boostSounds = boostSounds;
			c.controller.GetComponent<Booster>().loopSound = loopSound;
		}
		
		else if(GameObject.FindWithTag("HangarShip"))
		{
			GameObject.FindWithTag("HangarShip").transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").renderer.material.mainTexture = flareTex;
			GameObject.FindWithTag("HangarShip").transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").renderer.material.mainTexture = flareTex;
			GameObject.FindWithTag("HangarShip").transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").renderer.material.mainTexture = flareTex;
		}
	}
}
