/*
 * Base for every module: a name, a description, a demo flag, and empty Activate hooks for ship
 * setups and weapon setups, overridden by subclasses.
 */
using UnityEngine;

public class Module : MonoBehaviour {
	
	public string weapName;
	public string description = "default module description";
	
	public bool inDemo = true;
	
	public virtual void Activate (PlayerConfig c) {}
	
	public virtual void Activate (WeaponConfig w) {}
}
