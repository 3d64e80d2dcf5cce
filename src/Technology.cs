/*
 * Research node: prerequisite technologies, unlocked modules and a research-state string.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Technology : MonoBehaviour
{
	public Technology[] requirements;
	public Module[] unlocks;
	public string researchState;
}
