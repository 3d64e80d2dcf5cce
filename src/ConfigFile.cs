/*
 * An empty component that Unity can serialize and attach to objects.
 */
using UnityEngine;

[System.Serializable]
public class ConfigFile : MonoBehaviour {
}
