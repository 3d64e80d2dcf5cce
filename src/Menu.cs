/*
 * Runs the game's persistent front end. The string in menuMode selects which panel OnGUI draws
 * each frame, and prevMenu records where Back returns to. Start restores saved quality, camera,
 * music and login settings from PlayerPrefs and keeps the object alive across level loads, so one
 * instance serves both the menus and in-game pausing. Update loads music tracks one at a time
 * through LoadMusic and plays random loaded ones. Login, LoadWebConfigs and UpgradeAccount post
 * forms and turn plain-text replies into flags, PlayerPrefs entries or a message that ErrorScreen
 * shows until it is dismissed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml.Serialization;
using System.Security;
using System.Security.Cryptography;
using System.Text;

public class Menu : MonoBehaviour
{
	/// <summary>
	/// Target state for Back. The value "pause" marks that a level is running, so Back opens the
	/// pause panel instead of returning to a menu.
	/// </summary>
	public string prevMenu = "main";
	/// <summary>
	/// Selects the panel in OnGUI's switch. Values with no case there, such as "none", draw no
	/// panel; "laboratory" is read by LabMenu.
	/// </summary>
	public string menuMode = "main";
	public bool fullVersion;
	public bool loggedIn;
	public int numTracks = 6;
	/// <summary>
	/// Full-screen target size, taken from the last entry of Screen.resolutions.
	/// </summary>
	private int maxW, maxH;
	private bool resSet = false;
	public Texture2D titleBig;
	public Texture2D titleSmall;
	public Texture2D musicOn;
	public Texture2D musicOff;
	public GUISkin skin;
	public Hangar hangar;
	public string description = string.Empty;
	private int windowTop;
	private int w, h;
	public bool relativeMovement = false;
	private string musicURL = "http://media.example/music/";
	/// <summary>
	/// Number of music slots filled so far. It is also the index LoadMusic fills next and the
	/// exclusive upper bound for picking a random track.
	/// </summary>
	public int tracksLoaded = 0;
	private bool musicEnabled = false;
	public AudioClip[] music;
	/// <summary>
	/// True while a LoadMusic coroutine runs, so Update starts at most one load at a time.
	/// </summary>
	private bool loading = false;
	
	public float updateInterval = 0.5f;
    public string nameforum = String.Empty;
    private string passforum = String.Empty;
    private string formText = String.Empty;
    public string hash = "YOUR_FORM_HASH";
    public int userID;
	public HostData hData;
	public bool firstLoad = true;
	/// <summary>
	/// Cleared after the first login reply that arrives without a network error, successful or not,
	/// so only that reply can trigger Hangar.LoadConfig(0).
	/// </summary>
	private bool firstLogin = true;
	private string cdkey = String.Empty;
	/// <summary>
	/// While this is non-empty, OnGUI shows ErrorScreen in place of the selected panel.
	/// </summary>
	private string errorWindowText = String.Empty;
	
	void Start ()
	{
        Application.targetFrameRate = 120;
		// Keeps this object across level loads, so mode, music and login state survive switching
		// between menu scenes and game levels.
		DontDestroyOnLoad(this);
		if(!Application.isWebPlayer)
			Application.LoadLevel("MenuBackground");
		hangar = GetComponent<Hangar>();
		
        maxW = Screen.resolutions[Screen.resolutions.Length - 1].width;
        maxH = Screen.resolutions[Screen.resolutions.Length - 1].height;
		
		int level;
		// Quality is stored as an int string. A missing or non-numeric value fails TryParse and
		// keeps the current level; only values below 6 are applied.
		if (int.TryParse(PlayerPrefs.GetString("QualitySettings"),out level) && level < 6)
			QualitySettings.currentLevel = (QualityLevel)level;
		
		// A missing key reads as 0, so chase movement is the default. SharedButtons writes 1 for
		// the fixed camera and 0 for chase.
		if (PlayerPrefs.GetInt("FixedCamera") == 0)
			relativeMovement = true;
		else	
			relativeMovement = false;
		
		// The stored flag is inverted: 0 or missing means music on, and MusicButton writes 1 when
		// the player turns music off.
		if (PlayerPrefs.GetInt("music") == 0)
			musicEnabled = true;
		else
			musicEnabled = false;
		
		// One slot per track; slots stay null until LoadMusic fills them in index order.
		music = new AudioClip[numTracks];
		
		nameforum = PlayerPrefs.GetString("username");
		passforum = PlayerPrefs.GetString("password");
		// Credentials saved by an earlier successful login trigger an automatic login.
		if (nameforum != String.Empty)
			StartCoroutine(Login());
		
		if(!Application.isWebPlayer)
			fullVersion = true;
	}
	
	void Update ()
	{
		if (musicEnabled)
		{
			// Starts a load only when none is in flight and the next slot is still empty. Each
			// finished load advances tracksLoaded, so tracks arrive one per coroutine.
			if (tracksLoaded < numTracks && !loading && !music[tracksLoaded])
				StartCoroutine(LoadMusic());
			
			if (!audio.isPlaying && tracksLoaded > 0)
			{
				// Integer Random.Range excludes the upper bound, so with tracksLoaded at 3 it
				// picks 0, 1 or 2. If the chosen clip is not ready, the next frame picks again.
				int randomTrack = UnityEngine.Random.Range(0,tracksLoaded);
				if (music[randomTrack].isReadyToPlay)
				{
					audio.clip = music[randomTrack];
					audio.Play();
				}
			}
		}
		// The quit button steps back along the same path as the on-screen Back button.
		if (Input.GetButtonUp("quit"))
		{
			Back();
		}
		
		// Keeps full screen at the largest resolution. The width check stops SetResolution from
		// being called again once the width matches.
		if (Screen.fullScreen && Screen.width != maxW)
            Screen.SetResolution(maxW,maxH,true);
	}
	
	public void OnGUI()
    {
		// On the web player, level 1 is loaded as soon as it has streamed in while level 0 is
		// still active.
		if (Application.isWebPlayer && Application.CanStreamedLevelBeLoaded(1) && Application.loadedLevel == 0)
			Application.LoadLevel(1);
	
		GUI.skin = skin;
		// Layout values are reset every pass; MainMenu may raise windowTop to 200 when it shows
		// the large title.
		windowTop = 130;
		w = Screen.width;
		h = Screen.height;
		
		// Shown only in the web player when the host check in the condition is false. Going full
		// screen re-reads the largest resolution first.
		if (!Kongregate.isKongregate && Application.isWebPlayer && GUI.Button(new Rect (Screen.width-100,0,100,22), "FullScreen")) 
		{
            if (Screen.fullScreen)
			{
				Screen.fullScreen = false;
			}
			else
			{
				maxW = Screen.resolutions[Screen.resolutions.Length - 1].width;
        		maxH = Screen.resolutions[Screen.resolutions.Length - 1].height;
                Screen.fullScreen = true;
				Screen.SetResolution(maxW,maxH,true);
			}
        }
		
		// The music toggle sits beside Back; on the main panel there is no Back button, so the
		// toggle moves to x 0.
		if (menuMode != "main")
		{
			if (GUI.Button(new Rect(0,0,60,24), "Back"))
			{
				Back();
			}
			MusicButton(new Rect(65,0,24,24));
		}
		else
			MusicButton(new Rect(0,0,24,24));
		
		// Time runs at normal speed on every pass. PauseMenu sets it to 0 later in the same pass,
		// so the game stays frozen only while the pause panel is drawn.
		Time.timeScale = 1;
		
		if (errorWindowText != String.Empty)
		{
			ErrorScreen();
		}
		else
		{
			switch (menuMode)
			{
			case "main":
				MainMenu();
				break;
			case "campaign":
				CampaignMenu();
				break;
			case "hangar":
					// The hangar panel is not drawn here; this branch only makes sure the
					// MenuBackground scene is loaded.
					if (Application.loadedLevelName != "MenuBackground")
						Application.LoadLevel("MenuBackground");
				break;
			// Nothing is drawn here; MainMenu switches on MultiplayerMenu's own GUI when it enters
			// this mode.
			case "multiplayer":
				break;
			case "lastStand":
				LastStandMenu();
				break;
			case "tutorial":
				TutorialMenu ();
				break;
			case "pause":
				PauseMenu();
				break;
			}
		}
		
		if (description != String.Empty)
		{
			// Input.mousePosition counts y from the bottom, while GUI counts from the top, hence
			// height minus y. With a width of 800 and mouse x at 600, 600 + 260 exceeds 800, so
			// the window moves to x 320.
			Rect r = new Rect(Input.mousePosition.x, Screen.height-Input.mousePosition.y + 20, 260,100);
			if (r.x + 260 > w)
				r.x = Input.mousePosition.x - 280;
			if (r.y > h-100)
				r.y = h - Input.mousePosition.y - 120;
			GUI.Window(1,r, DescriptionWindow, "Component Data");
			GUI.BringWindowToFront(1);
		}
	}
	
	/// <summary>
	/// Draws the title, mode buttons, shared settings, account controls and quit. While this panel
	/// is active, level 1 is kept loaded and any network session is dropped.
	/// </summary>
	private void MainMenu()
	{
		if (Application.loadedLevel != 1)
			Application.LoadLevel(1);
		
		if (Network.peerType != NetworkPeerType.Disconnected)
			Network.Disconnect();
		
		// Screens at least 1024 wide get the 1024-pixel title; narrower ones get the small title
		// and keep windowTop at 130.
		if (w > 1023)
		{
			Rect titleRect = new Rect(w/2-512,50,1024,128);
			GUI.Label (titleRect, titleBig);
			windowTop = 200;
		}
		else
		{
			Rect titleRectSmall = new Rect(w/2-266,30,512,64);
			GUI.Label(titleRectSmall, titleSmall);
		}
		// GUILayout controls inside this group are placed relative to its corner; the group is
		// closed by the EndGroup at the end of the method.
		GUI.BeginGroup (new Rect (w/2-150,windowTop + h/3-200,300,600));
		// In the web player, mode buttons wait until the last level has streamed. The placeholder
		// shows progress, so 0.42 becomes 42%, and clicking it does nothing.
		if (Application.isWebPlayer && Application.GetStreamProgressForLevel(Application.levelCount-1) < 1)
			GUILayout.Button ("Game - Loading: "+(int)(Application.GetStreamProgressForLevel(Application.levelCount-1)*100)+"%", GUILayout.Width(300),GUILayout.Height(30));
		else
		{
			if (GUILayout.Button (new GUIContent("Tutorial","Learn how to play."),GUILayout.Width(300),GUILayout.Height(30)))
			{
				menuMode = "tutorial";
				prevMenu = "main";
			}
			
			GUILayout.Space(10);
			
			if (GUILayout.Button (new GUIContent("Survival","See how many points you can get fighting endless hordes of enemies."),GUILayout.Height(30)))
			{
				menuMode = "lastStand";
				prevMenu = "main";
			}
			
			GUILayout.Space(10);
			
			if (GUILayout.Button ("Multiplayer",GUILayout.Height(30)))
			{
				menuMode = "multiplayer";
				prevMenu = "main";
				// Back hides this GUI again unless prevMenu is multiplayer.
				GetComponent<MultiplayerMenu>().showGUI = true;
			}
		}
		
		GUILayout.Space (20);
		
		// The hangar needs only level 1, so it can become available before the game modes.
		if (Application.isWebPlayer && Application.GetStreamProgressForLevel(1) < 1)
			GUILayout.Button ("Hangar - Loading: "+(int)(Application.GetStreamProgressForLevel(1)*100)+"%", GUILayout.Height(30));
		else if (GUILayout.Button (new GUIContent("Hangar","Design and arm the ultimate starfighter."),GUILayout.Height(30)))
		{
			menuMode = "hangar";
			prevMenu = "main";
		}
		
		GUILayout.Space(10);
		
		SharedButtons();
		
		if (loggedIn)
		{
			GUILayout.Space(20);
		
			// Players without the full version can enter a key here; UpgradeAccount reports its
			// result through errorWindowText.
			if (!fullVersion)
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label("CD Key:", GUILayout.Width(80));
				cdkey = GUILayout.TextField(cdkey, GUILayout.Width(135));
            	if (GUILayout.Button("Upgrade", GUILayout.Width(75)))
				{
					StartCoroutine(UpgradeAccount());
				}
        		GUILayout.EndHorizontal();
			}
			
			GUILayout.Space(10);
			
			// Logging out resets fullVersion to the build default and loads the local PlayerConfig
			// back into the hangar.
			if (GUILayout.Button("Log Out", GUILayout.Height(30)))
			{
				loggedIn = false;
				if(Application.isWebPlayer)
					fullVersion = false;
				else
					fullVersion = true;
				hangar.ActivateConfig(GetComponent<PlayerConfig>());
			}
		}
		else
		{
			GUILayout.Space(10);
			GUILayout.BeginHorizontal();
			GUILayout.Label("Username:", GUILayout.Width(80));
			nameforum = GUILayout.TextField(nameforum, GUILayout.Width(135));
            if (GUILayout.Button("Login", GUILayout.Width(75)))
			{
				StartCoroutine(Login());
			}
        	GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Password:", GUILayout.Width(80));
			// Masked field of at most 25 characters; "*"[0] supplies the mask character.
			passforum = GUILayout.PasswordField(passforum, "*"[0], 25, GUILayout.Width(135));
            if (GUILayout.Button("Register", GUILayout.Width(75)))
			{
				Application.OpenURL("http://game.example/forums/ucp.php?mode=register");
			}
        	GUILayout.EndHorizontal();
		}
		
		if (!Application.isWebPlayer)
		{
			GUILayout.Space(20);
			if (GUILayout.Button(new GUIContent("Quit","Run away."),GUILayout.Height(30)))
			{
				Application.Quit();
			}
		}
		
		GUI.EndGroup();
		
		// GUI.tooltip holds the tooltip of the GUIContent control under the mouse. The x position
		// is clamped so the 220-pixel box stays on screen.
		if (GUI.tooltip != String.Empty)
		{
			Rect r = new Rect(Input.mousePosition.x, h-Input.mousePosition.y + 20, 220,60);
			if (r.x + 220 > w)
				r.x = w - 220;
			if (r.y + 800 < 0)
				r.y = 60;
			GUI.Box(r, GUI.tooltip);
		}
		GUI.Label(new Rect(5,h-20,695,20), "Music by The Machinist: http://www.last.fm/music/The+Machinist");
	}
	
	/// <summary>
	/// Each map loads its level and sets menuMode to none, so no panel is drawn during play. It
	/// also sets prevMenu to pause, so the next Back opens PauseMenu.
	/// </summary>
	private void LastStandMenu()
	{
		GUI.BeginGroup (new Rect (w/2-135,windowTop + h/3-200,270,600));
		
		if (GUILayout.Button("Nebula",GUILayout.Width(270),GUILayout.Height(30)))
		{
			Application.LoadLevel("LS-Nebula");
			menuMode = "none";
			prevMenu = "pause";
		}
		
		GUILayout.Space(5);
		
		if (GUILayout.Button("Nightmare",GUILayout.Height(30)))
		{
			Application.LoadLevel("LS-Nightmare");
			menuMode = "none";
			prevMenu = "pause";
		}
		
		GUILayout.Space(20);
		
		if (GUILayout.Button("Back",GUILayout.Height(30)))
		{
			menuMode = "main";
		}
		
		GUI.EndGroup();
		if (GUI.tooltip != String.Empty)
		{
			Rect r = new Rect(Input.mousePosition.x, Screen.height-Input.mousePosition.y + 20, 220,80);
			if (r.x + 220 > w)
				r.x = w - 220;
			if (r.y + 100 < 0)
				r.y = 80;
			GUI.Box(r, GUI.tooltip);
		}
	}
	
	private void TutorialMenu()
	{
		GUI.BeginGroup (new Rect (w/2-135,windowTop + h/3-200,270,600));
		
		if (GUILayout.Button("Movement",GUILayout.Width(270),GUILayout.Height(30)))
		{
			Application.LoadLevel("Movement");
			menuMode = "none";
			prevMenu = "pause";
		}
		
		GUILayout.Space(5);
		
		if (GUILayout.Button("Shooting",GUILayout.Height(30)))
		{
			Application.LoadLevel("Shooting");
			menuMode = "none";
			prevMenu = "pause";
		}
		
		GUILayout.Space(5);
		
		// Ship Design stays in the menu scene: it attaches a HangarTutorial and opens the hangar,
		// and Back destroys that component on the way out.
		if (GUILayout.Button("Ship Design",GUILayout.Height(30)))
		{
			gameObject.AddComponent(typeof(HangarTutorial));
			menuMode = "hangar";
			prevMenu = "main";
		}

		GUILayout.Space(20);
		
		if (GUILayout.Button("Back",GUILayout.Height(30)))
		{
			menuMode = "main";
		}
		
		GUI.EndGroup();
		if (GUI.tooltip != String.Empty)
		{
			Rect r = new Rect(Input.mousePosition.x, Screen.height-Input.mousePosition.y + 20, 220,80);
			if (r.x + 220 > w)
				r.x = w - 220;
			if (r.y + 100 < 0)
				r.y = 80;
			GUI.Box(r, GUI.tooltip);
		}
	}	
	
	/// <summary>
	/// Sets prevMenu to main on every pass, so Back always returns to the main panel. It also keeps
	/// CampaignBackground loaded while this mode is active. The Back button's x offset scales with
	/// screen height.
	/// </summary>
	private void CampaignMenu()
	{	
		prevMenu = "main";
		if (GUI.Button(new Rect(w/2+h*0.4f,windowTop + 20,60,60), "Back"))
		{
			Back();
		}
		if (Application.loadedLevelName != "CampaignBackground")
			Application.LoadLevel("CampaignBackground");
		if (GUI.tooltip != String.Empty)
		{
			Rect r = new Rect(Input.mousePosition.x, Screen.height-Input.mousePosition.y + 20, 220,60);
			GUI.Box(r, GUI.tooltip);
		}
	}
	
	/// <summary>
	/// Pressing OK empties errorWindowText, which lets OnGUI draw the normal panel on the next
	/// pass.
	/// </summary>
	private void ErrorScreen()
	{
		GUI.Box(new Rect(w/2-200,windowTop + h/3-200,400,300), errorWindowText);
		if (GUI.Button(new Rect(w/2-50,windowTop + h/3+105,100,30), "OK"))
			errorWindowText = String.Empty;
	}
	
	private void PauseMenu()
	{
		// Resume sets menuMode to none, and the reset at the top of OnGUI restores time on the
		// next pass.
		Time.timeScale = 0;
		GUI.BeginGroup (new Rect (w/2-135,windowTop + h/3-200,270,600));
		if (GUILayout.Button("Resume",GUILayout.Height(30),GUILayout.Width(270)))
		{
			menuMode = "none";
		}
		
		GUILayout.Space(5);
		
		SharedButtons();
		
		GUILayout.Space(5);
		
		if (GUILayout.Button("Main Menu",GUILayout.Height(30)))
		{
			menuMode = "main";
		}
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Quality and camera controls shared by the main and pause panels. Each change is written to
	/// PlayerPrefs at once, in the form Start reads back.
	/// </summary>
	private void SharedButtons()
	{
		GUILayout.BeginHorizontal();
			if (GUILayout.Button(new GUIContent("< Smooth","Reduce graphical quality."), GUILayout.Width(80), GUILayout.Height(30)))
				if (QualitySettings.currentLevel > 0)
				{
					QualitySettings.currentLevel -= 1;
					PlayerPrefs.SetString("QualitySettings",((int)QualitySettings.currentLevel).ToString());
				}
			GUILayout.Space(5);
			// Shows the current quality name; clicking it does nothing.
			GUILayout.Button(QualitySettings.currentLevel.ToString(), GUILayout.Height(30));
			GUILayout.Space(5);
			if (GUILayout.Button(new GUIContent("Shiny >","Increase graphical quality."), GUILayout.Width(80), GUILayout.Height(30)))
				if (QualitySettings.currentLevel < QualityLevel.Fantastic)
				{
					QualitySettings.currentLevel += 1;
					PlayerPrefs.SetString("QualitySettings",((int)QualitySettings.currentLevel).ToString());
				}
		GUILayout.EndHorizontal();
		
		GUILayout.Space(10);
		
		// Each button shows the current camera mode and switches to the other one.
		if (relativeMovement == false)
		{
			if (GUILayout.Button(new GUIContent("Camera: Fixed","The camera will stay at the same angle at all times"), GUILayout.Height(30)))
			{
				relativeMovement = true;
				PlayerPrefs.SetInt("FixedCamera",0);
			}
		}
		else
		{
			if (GUILayout.Button(new GUIContent("Camera: Chase","The camera will stay behind your ship"), GUILayout.Height(30)))
			{
				relativeMovement = false;
				PlayerPrefs.SetInt("FixedCamera",1);
			}
		}
	}
	
	void DescriptionWindow(int windowID)
	{
		// Backticks become line breaks. The field itself is overwritten, so later passes find none
		// left; the trailing newlines pad the window.
		description = description.Replace("`","\n");
		GUILayout.Label(description+"\n\n\n\n\n\n\n\n");
	}
	
	/// <summary>
	/// Steps back one level. From pause, it resumes play. In a level, where menuMode is none and
	/// prevMenu is pause, it opens the pause panel. Otherwise it goes to prevMenu, resets prevMenu
	/// to main, reloads MenuBackground, clears the dialogue and removes any HangarTutorial. For
	/// example, once Nebula starts, the first quit press shows pause and the second resumes.
	/// </summary>
	public void Back()
	{
		if (prevMenu != "multiplayer")
			GetComponent<MultiplayerMenu>().showGUI = false;

		if (menuMode == "pause")
			menuMode = "none";
		else if (prevMenu != "pause")
		{
			menuMode = prevMenu;
			prevMenu = "main";
			if (Application.loadedLevelName != "MenuBackground")
				Application.LoadLevel("MenuBackground");
			Dialogue.SetMessage(string.Empty,0);
			if (GetComponent<HangarTutorial>())
				Destroy(GetComponent<HangarTutorial>());
		}
		else
			menuMode = "pause";
	}
	
	/// <summary>
	/// Draws an empty button with the on or off icon over it. Turning music off stops playback at
	/// once; turning it on lets Update resume loading and playing.
	/// </summary>
	private void MusicButton (Rect r)
	{
		if (musicEnabled)
		{
			if (GUI.Button (r, string.Empty))
			{
				musicEnabled = false;
				PlayerPrefs.SetInt("music",1);
				audio.Stop();
			}
			GUI.Label (new Rect(r.x+2,r.y+2,20,20), musicOn);
		}
		else
		{
			if (GUI.Button (r, string.Empty))
			{
				musicEnabled = true;
				PlayerPrefs.SetInt("music",0);
			}
			GUI.Label (new Rect(r.x+2,r.y+2,20,20), musicOff);
		}
	}
	
	/// <summary>
	/// Fills music[tracksLoaded] and then increments the count, which is why Update never starts a
	/// second copy while loading is set. Web builds download numbered .ogg files; other builds load
	/// Resources assets named by the index, such as "0" for the first track.
	/// </summary>
	IEnumerator LoadMusic()
	{
		if (Application.isWebPlayer)
		{
			loading = true;
			WWW w = new WWW(musicURL+tracksLoaded+".ogg");
			yield return w;
			music[tracksLoaded] = w.GetAudioClip(false); 
			tracksLoaded += 1;
			loading = false;
		}
		else
		{
			loading = true;
			// Resources.Load is synchronous; the yield only defers the rest of the work to the
			// next frame.
			var m = Resources.Load(tracksLoaded.ToString()) as AudioClip;
			yield return m;
			music[tracksLoaded] = m;
			tracksLoaded += 1;
			loading = false;
		}
	}
	
	/// <summary>
	/// Posts the name and encrypted password, then reads a reply shaped result.id. Text before the
	/// first dot is the result and the rest is the user id. For "Connected.42", the player is
	/// logged in without the full version and userID becomes 42. "Registered" also grants the full
	/// version. Any other result changes no flags, but configs are still requested.
	/// </summary>
	IEnumerator Login()
    {
		WWWForm form = new WWWForm();
        form.AddField("myform_hash", hash);
        form.AddField("nameforum", nameforum);
		form.AddField("passforum", Encrypt3DES(passforum));
		
		string URL = "http://www.game.example/forums/xenoraptor_login.php";
        WWW w = new WWW(URL, form);
        yield return w;
        if (w.error != null) 
		{
            print(w.error);
        }
        else 
		{
			
       		formText = w.text;
			print("Form Text = "+formText);
			
			string connectionResult = string.Empty;
			string userIDString = string.Empty;
			bool parsingResult = true;
			// A reply with no dot leaves userIDString empty, so userID keeps its previous value.
			for (int i = 0; i < formText.Length; i ++)
			{
	
				if (parsingResult)
				{
					if (formText[i] == '.')
					{
						parsingResult = false;
						continue;
					}
					connectionResult += formText[i];
				}
				else
					userIDString += formText[i];
			}
			
			if (connectionResult == "Connected")
			{
				GetComponent<Menu>().fullVersion = false;
				GetComponent<Menu>().loggedIn = true;
			}
			else if (connectionResult == "Registered")
			{
				GetComponent<Menu>().fullVersion = true;
				GetComponent<Menu>().loggedIn = true;
			}
			
			if (connectionResult == "Connected" || connectionResult == "Registered")
			{
				// Credentials are saved only after a recognised result, so Start's automatic login
				// reuses them on the next launch.
				PlayerPrefs.SetString("username",nameforum);
				PlayerPrefs.SetString("password",passforum);
			}
			
			if (firstLogin && (connectionResult == "Connected" || connectionResult == "Registered"))
				GetComponent<Hangar>().LoadConfig(0);
			
			if (userIDString != string.Empty)
				userID = int.Parse(userIDString);
			
			firstLogin = false;
			StartCoroutine(LoadWebConfigs());
		}
    }
	
	/// <summary>
	/// Splits the reply on dots and saves each non-empty piece as "config" plus its index. j counts
	/// every dot, so empty pieces keep their slot: "A..B." stores config0 as A and config2 as B.
	/// Text after the last dot is not stored.
	/// </summary>
	IEnumerator LoadWebConfigs()
    {
		WWWForm form = new WWWForm();
        form.AddField("myform_hash", hash);
		form.AddField("userid", userID);
		
		string URL = "http://www.game.example/forums/xenoraptor_load_configs.php";
        WWW w = new WWW(URL, form);
        yield return w;
		
		
       	string formText = w.text;
		string tempString = string.Empty;
		int j = 0;
		for (int i = 0; i < formText.Length; i ++)
		{
			
			if (formText[i] == '.')
			{
				if (tempString != string.Empty)
				{
					PlayerPrefs.SetString("config"+j,tempString);
					tempString = string.Empty;
				}
				j ++;
				continue;
				
			}
			tempString += formText[i];
		}
    }
	
	/// <summary>
	/// Only exact replies are recognised. "Successful" also sets fullVersion, and each recognised
	/// reply fills errorWindowText for ErrorScreen. Any other reply is only printed.
	/// </summary>
	IEnumerator UpgradeAccount()
    {
		WWWForm form = new WWWForm();
        form.AddField("myform_hash", hash);
		form.AddField("userid", userID);
		form.AddField("cdkey", cdkey);
		
		string URL = "http://www.game.example/forums/xenoraptor_upgrade_account.php";
        WWW w = new WWW(URL, form);
        yield return w;
        if (w.error != null) 
		{
            print(w.error);
        }
        else 
		{
			
       		formText = w.text;
			
			if (formText == "Successful")
			{
				fullVersion = true;
				errorWindowText = "Upgrade Successful!\n\nThanks for purchasing XenoRaptor.";
			}
			else if (formText == "KeyInUse")
			{
				errorWindowText = "This key has already been used. If this is a mistake, contact sales@game.example";
			}
			else if (formText == "InvalidKey")
			{
				errorWindowText = "This key is invalid. If this is a mistake, contact sales@game.example.";
			}
			else if (formText == "DatabaseError")
			{
				errorWindowText = "Could not connect to database. Try again later, and if it still doesn't work contanct sales@game.example.";
			}
			
			print("Form Text = "+formText);
		}
    }
	
	/// <summary>
	/// Encrypts the UTF-8 bytes with DESCryptoServiceProvider in ECB mode with PKCS7 padding and
	/// returns Base64. The key string must encode to 8 bytes, the DES key size. ECB uses no IV, so
	/// equal inputs give equal output.
	/// </summary>
	public string Encrypt3DES(string strString)
	{
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        des.Key = Encoding.UTF8.GetBytes("CHANGEME");
        des.Mode = CipherMode.ECB;
        des.Padding = PaddingMode.PKCS7;
			
        ICryptoTransform encryptor = des.CreateEncryptor();
        byte[] toEncrypt = Encoding.UTF8.GetBytes(strString);
        return Convert.ToBase64String(encryptor.TransformFinalBlock(toEncrypt, 0, toEncrypt.Length));
	}
	
	/// <summary>
	/// On the host, sends each newly connected player the level in GameSettings.level through the
	/// StartLevel RPC.
	/// </summary>
	void OnPlayerConnected(NetworkPlayer player)
	{
		networkView.RPC("StartLevel", player, GameSettings.level);
	}
	
	/// <summary>
	/// On the receiving client, a level other than the loaded one causes a disconnect and a load.
	/// The network message queue is paused, so incoming messages are held while the level loads.
	/// </summary>
	[RPC]
	void StartLevel(string level)
	{
		if (Application.loadedLevelName != level)
		{
			Network.Disconnect();
			Application.LoadLevel(level);
			Network.isMessageQueueRunning = false;
		}
	}
}
