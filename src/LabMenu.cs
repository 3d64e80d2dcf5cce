/*
 * Works out which technologies are researched, available or blocked, and draws the laboratory
 * screen while the shared Menu is in laboratory mode. Start first marks every starting tech as
 * researched in PlayerPrefs, then reads each tech's flag, and only then checks prerequisites.
 * Because of that order, a tech whose prerequisites are all starting techs is already available on
 * the first run.
 */
using UnityEngine;
using System.Xml.Serialization;

public class LabMenu : MonoBehaviour
{
	public Technology[] startingTechs;
	public Technology[] techs;
	public Menu mainMenu;
	public GUISkin skin;
	private Vector2 toolbarScrollVector = Vector2.zero;
	
	void Start ()
	{
		mainMenu = GetComponent<Menu>();
		foreach (Technology tech in startingTechs)
		{
			PlayerPrefs.SetInt(tech.name, 1);
		}
		foreach (Technology tech in techs)
		{
			// A missing key reads as 0, so any tech without a saved flag starts as available.
			if (PlayerPrefs.GetInt(tech.name) == 1)
				tech.researchState = "researched";
			else
				tech.researchState = "available";
		}
		foreach (Technology tech in techs)
		{
			if (tech.researchState == "available")
			{
				foreach (Technology preReq in tech.requirements)
				{
					if (preReq.researchState != "researched")
						tech.researchState = "unavailable";
				}
			}
		}
	}
	
	void OnGUI ()
    {
		GUI.skin = mainMenu.skin;
		if (mainMenu.menuMode == "laboratory")
		{	
			int centerW = Screen.width/2;
			int centerH = Screen.height/2;
			
			string[] unresearch = new string[7] {"a","a","a","a","a","a","a"};
			GUI.Button (new Rect (centerW-300,centerH-210,215,30), "Unresearched");
			toolbarScrollVector = GUI.BeginScrollView (new Rect(centerW-300,centerH-175,215,420), toolbarScrollVector, new Rect (centerW-300,centerH-175,195,unresearch.Length * 25));
			GUI.SelectionGrid (new Rect(centerW-300,centerH-175,195,unresearch.Length * 25),0,unresearch,1);
			GUI.EndScrollView ();
		
			GUI.Box (new Rect (centerW-80,centerH-210,380,450), string.Empty);
		}
	}
}
