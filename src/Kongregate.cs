/*
 * Only the first instance asks the page to load the Kongregate API, naming this object as the
 * callback target. SubmitStatistic sends stats only after OnKongregateAPILoaded has run.
 */
using UnityEngine;

public class Kongregate : MonoBehaviour {
	void Start () {
		if(instance == null) {
			Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){kongregateUnitySupport.initAPI('" + gameObject.name + "', 'OnKongregateAPILoaded');};");
			instance = this;
		}
	}
	
	void OnKongregateAPILoaded(string userInfoString) {
		isKongregate = true;
	}

	public static void SubmitStatistic(string stat, int val) {
		if (isKongregate) {
			Application.ExternalCall("kongregate.stats.submit", stat, val);
		}
	}

	public static bool isKongregate = false;
	private static Kongregate instance = null;
}
