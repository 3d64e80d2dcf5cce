/*
 * Follows the player's controller on each physics step, either trailing behind where it faces or
 * tilted at 60 degrees and shifted toward the crosshair, as the menu's relativeMovement flag
 * selects. It also moves the audio listener to the controller's weaponPath child, shows the cursor
 * only when there is no target, and applies scroll zoom.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour {
	
	public PlayerController TargetController;
	public GameObject Listener;
	protected float survivalTime;
	public float lerpRate = 8;
	public float minZoom = 200;
	public float cameraHeight = 800;
	Vector3 lookPoint = Vector3.zero;
	Menu mainMenu;
	
	 void Start () {
		mainMenu = GameObject.FindWithTag("Menu").GetComponent<Menu>();
	}
	
	void FixedUpdate () {
		
		if (TargetController) {
			
			//Camera stuff
			if (mainMenu.relativeMovement) {
				// With cameraHeight 800, the goal sits 472.5 units behind the target ((800 + 250)
				// * 0.45) and 800 units above it.
				transform.position = Vector3.Lerp(transform.position, 
				TargetController.transform.position - (TargetController.transform.forward * (cameraHeight + 250) * 0.45f) +
				new Vector3(0, cameraHeight, 0), lerpRate * Time.deltaTime);
				
				// The look point leads the target by 5000 / cameraHeight along its forward
				// direction, which is 6.25 units at height 800, so zooming out shortens the lead.
				lookPoint = Vector3.Lerp(lookPoint, TargetController.transform.position + TargetController.transform.forward * 5000 / cameraHeight, Time.deltaTime * lerpRate);
				transform.LookAt(lookPoint);
			} else {
				transform.eulerAngles = new Vector3(60, 0, 0);
				Vector3 offset = TargetController.Crosshair.transform.position - TargetController.transform.position;
				transform.position = Vector3.Lerp(transform.position, 
				TargetController.transform.position + (offset / 5) +
				new Vector3(0, cameraHeight, -cameraHeight * 0.7f), lerpRate * 2.5f * Time.deltaTime);
			}
			
			Listener.transform.position = TargetController.transform.Find(TargetController.weaponPath).transform.position;
			
			Screen.showCursor = false;
			
			//Update zoom
			cameraHeight -= Input.GetAxis("Mouse ScrollWheel") * 1000;
			cameraHeight = Mathf.Max(minZoom, Mathf.Min(TargetController.config.viewRange, cameraHeight));
			
			// A change made to lerpRate elsewhere lasts only until the next step that has a
			// target.
			lerpRate = 8;
			
		} else {
			Screen.showCursor = true;
		}
	}
	
	public void SetTarget(PlayerController t) {
		
		TargetController = t;
		
	}
	
}
