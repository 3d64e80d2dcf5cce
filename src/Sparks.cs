/*
 * A short hit effect that destroys itself after effectDuration seconds. Until then it fades and
 * scrolls an attached line renderer and dims an attached light.
 */
using UnityEngine;

public class Sparks : MonoBehaviour {
	public float effectDuration = 0.2f;
	public bool beamHit = false;
	
	// Update is called once per frame
	void Update () {
		effectDuration -= Time.deltaTime;
		if(effectDuration <= 0){
			Destroy(gameObject);	
		}
		if(GetComponent<LineRenderer>()){
			// Alpha follows the time left. At 0.1 seconds the start colour has alpha 0.6 and the
			// beam-hit end colour has alpha 1.0.
			Color c1 = new Color(1,1,1,6*effectDuration);
			Color c2 = new Color(0.5f, 0.5f, 0.5f, 0.5f*effectDuration);
			if(beamHit){
				c2 = new Color(1, 1, 1, 10*effectDuration);
			}
			GetComponent<LineRenderer>().SetColors(c1, c2);
			GetComponent<LineRenderer>().SetPosition(0, transform.position+transform.forward*5);
			GetComponent<LineRenderer>().renderer.material.mainTextureOffset -= new Vector2(Time.deltaTime*20,0);
		}
		if(GetComponent<Light>()){
			light.intensity = Mathf.Lerp(light.intensity, 0, Time.deltaTime/effectDuration);
		}
	}
}
