/*
 * Serializable group of modules under a type string, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class ModuleArray{

	public string moduleType;
	public Module [] modules;
}
