/*
 * Draws the map boundary as a circle of radius mapSize in the XZ plane through a LineRenderer,
 * rebuilt every frame.
 */
using UnityEngine;

public class MapEdge : MonoBehaviour {
	public int degreesPerSegment = 1;
	public float mapSize = 9500;
	
	void Awake () {
		// A count of 360/degreesPerSegment + 1 closes the circle only when degreesPerSegment
		// divides 360, e.g. 1 gives 361 points.
		GetComponent <LineRenderer> ().SetVertexCount ( 360 / degreesPerSegment + 1 );
	}

	void Update () {
		float angle = 0;
		for ( int i = 0; i < 360 / degreesPerSegment + 1; i++ ) {
			float x = Mathf.Sin ( Mathf.Deg2Rad * angle );
			float z = Mathf.Cos ( Mathf.Deg2Rad * angle );
			GetComponent <LineRenderer> ().SetPosition ( i, new Vector3 ( x, 0, z ) * mapSize );
			angle += degreesPerSegment;
		}
	}
}
