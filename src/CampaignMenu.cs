/*
 * Draws a button over each active level object at its projected screen position. Clicking a button
 * loads the scene named after that object and hides the main menu.
 */
using UnityEngine;

public class CampaignMenu : MonoBehaviour
{
	public GameObject[] levels;
	public Menu mainMenu;
	public GUISkin skin;

	void Start ()
	{
		mainMenu = GameObject.FindWithTag("Menu").GetComponent<Menu>();
	}

	void OnGUI ()
	{
		GUI.skin = skin;
		foreach (GameObject level in levels)
		{
			if (level.active)
			{
				Vector3 position = level.transform.position;
				position = Camera.main.WorldToScreenPoint(position);
				// Screen points count y upward and GUI rects count downward, so y is flipped
				// through Screen.height.
				if (GUI.Button(new Rect(position.x -26, Screen.height - position.y -15, 100, 100), level.name))
				{
					Application.LoadLevel(level.name);
					mainMenu.menuMode = "none";
					mainMenu.prevMenu = "campaign";
				}
			}
		}
	}
}
