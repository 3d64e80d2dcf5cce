/*
 * Adds a ship part's stats to a PlayerConfig and recolours the ship. Activate adds the numeric
 * stats and mass, replaces speed only when the part sets one, and records the colour. On a live
 * controller it also shows only this part's mesh among its siblings and tints the visor optics.
 * SetTex chooses a root transform and walks it recursively, swapping the main texture of materials
 * named materialName for the texture matching a colour name.
 */
using UnityEngine;

public class ShipComponent : Module {
	
	public float health;
	public float regenRate;
	public float heatCapacity;
	public float coolRate;
	public float viewRange;
	public float moveSpeed;
	public float forwardBonus;
	public float mass;
	
	public string color;
	
	public string materialName;
	
	public Texture2D red;
	public Texture2D green;
	public Texture2D blue;
	public Texture2D yellow;
	public Texture2D purple;
	public Texture2D orange;
	public Texture2D darkBlue;
	public Texture2D black;
	
	public Texture2D opticsTex;
	public Color opticsColor;
	
	public string meshPath;
	
	// Activates this module
	public override void Activate (PlayerConfig c) 
	{
		c.health += health;
		c.regenRate += regenRate;
		c.heatCapacity += heatCapacity;
		c.coolRate += coolRate;
		c.viewRange += viewRange;
		
		// A moveSpeed of 0 means the part has no speed. A nonzero value replaces moveSpeed and
		// forwardBonus instead of adding to them, so the last part with a speed decides both.
		if(moveSpeed != 0)
		{
			c.moveSpeed = moveSpeed;
			c.forwardBonus = forwardBonus;
		}
			
		c.mass += mass;
		
		// An empty colour keeps the colour set earlier, and that is what SetTex applies below.
		if(color!="")
			c.color = color;
		
		SetTex(c.color, c);
		
		if(c.controller)
		{
			if(meshPath != "")
			{
				// Hides every MeshFilter sibling under the mesh's parent, then re-enables the
				// chosen one, so exactly one variant stays visible.
				foreach (Transform child in c.controller.transform.Find(meshPath).transform.parent)
				{
					if(child.GetComponent<MeshFilter>())
						child.gameObject.active = false;
				}
				
				c.controller.transform.Find(meshPath).gameObject.active = true;
			}
			
			if(opticsTex)
			{
				string visor = "Torso/Neck1/Neck2/Neck3/Neck4/Neck5/";
					
				// The line fades from opticsColor to clear, and the point light takes the same
				// colour.
				c.controller.transform.Find(visor+"Light").GetComponent<LineRenderer>().SetColors(opticsColor, Color.clear);
				c.controller.transform.Find(visor+"Light").light.color = opticsColor;
				
				c.controller.transform.Find(visor+"Weapons").GetComponent<LineRenderer>().material.mainTexture = opticsTex;
			}
		}
		
		foreach (ShipComponent component in c.components)
		{
			// Passes this part's own colour, not c.color. When it is empty no SetMeshTex case
			// matches, and the other parts' textures stay as they are.
			component.SetTex(color, c);
		}
	}
	
	public void SetTex(string tex, PlayerConfig c)
	{
		// Root priority is the live controller, then the hangar's shipMesh, then this module's own
		// transform.
		Transform t = transform;
     	 
		if(c.controller)
			t = c.controller.transform;
		
		else if (c.GetComponent<Hangar>())
			t = c.GetComponent<Hangar>().shipMesh;
		
		if(materialName != "" && t)
		{
			SetTexInChildren(t, tex);		
		}
	}
	
	// Sets the texture on this transform and all of its children.
  private void SetTexInChildren(Transform t, string tex){
     if (t.renderer){
		
			Material m = t.renderer.material;
     
		// Reading renderer.material gives an instanced material whose name ends in " (Instance)",
		// so the comparison adds that suffix.
		if(m.name == materialName + " (Instance)")
        {
			SetMeshTex(m, tex);
		}
     }
     
        foreach(Transform child in t)
               SetTexInChildren(child, tex);
  }
	
	void SetMeshTex(Material m, string tex)
	{
		// Names must match exactly, "dark blue" included with its space. Any other string leaves
		// the texture unchanged.
		switch(tex)
		{
			case "red":
			m.mainTexture = red;
			break;
			
			case "green":
			m.mainTexture = green;
			break;
			
			case "blue":
			m.mainTexture = blue;
			break;
			
			case "yellow":
			m.mainTexture = yellow;
			break;
			
			case "purple":
			m.mainTexture = purple;
			break;
			
			case "orange":
			m.mainTexture = orange;
			break;
			
			case "dark blue":
			m.mainTexture = darkBlue;
			break;
			
			case "black":
			m.mainTexture = black;
			break;
		}
	}
}
