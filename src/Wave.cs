/*
 * Inspector data for one wave. SinglePlayer spawns prefabs from its enemies and bosses.
 */
using UnityEngine;

[System.Serializable]
public class Wave{
	public GameObject [] enemies;
	public GameObject [] bosses;
	public float spawnTime = 2.0f;
}
