/*
 * Shows a timed message box in the lower right corner and types the text out one character per
 * frame. An icon box appears once blinkTimer runs out. The static SetMessage and SetFont methods
 * write into a single shared instance. Update advances the typing and clears the message when time
 * runs out, and OnGUI draws it. The box is raised when the Menu on the same object has mode
 * "none".
 */
using UnityEngine;

public class Dialogue : MonoBehaviour
{
	/// <summary>
	/// The first Dialogue to start sets this, and every static setter goes through it, so one must
	/// have started before they are called.
	/// </summary>
	private static Dialogue instance;
	private string message = string.Empty;
	private string currentMessage = string.Empty;
	private int messageCursor;
	public Texture2D icon;
	private float timeLeft;
	public GUISkin skin;
	private Menu menu;
	private string font = "label";
	private float blinkTimer;
	private bool blink;

	void Start ()
	{
		if (instance == null) instance = this;
		menu = GetComponent<Menu>();
	}

	void Update ()
	{
		timeLeft -= Time.deltaTime;
		blinkTimer -= Time.deltaTime;

		// Appends one character per frame until the texts match, so a 20-character message takes
		// 20 frames to appear in full.
		if (message != currentMessage)
		{
			currentMessage = currentMessage + message[messageCursor];
			messageCursor ++;
		}
		if (timeLeft < 0)
		{
			message = string.Empty;
			currentMessage = string.Empty;
		}
		if (blinkTimer > 0)
		{
			blink = false;
		}
		else
		{
			blink = true;
		}
	}

	public static void SetMessage(string m, float t, Texture2D i)
	{
		// Passing the same message again is ignored, so calling this every frame doesn't restart
		// the typing or the timer.
		if (instance.message != m)
		{
			instance.font = "label";
			instance.timeLeft = t;
			instance.messageCursor = 0;
			instance.currentMessage = string.Empty;
			instance.message = m;
			instance.icon = i;
			// The icon shows only after these 0.25 seconds have counted down.
			instance.blinkTimer = 0.25f;
		}
	}
	
	public static void SetMessage(string m, float t)
	{
		if (instance.message != m)
		{
			instance.font = "label";
			instance.timeLeft = t;
			instance.messageCursor = 0;
			instance.currentMessage = string.Empty;
			instance.message = m;
			instance.blinkTimer = 0.25f;
		}
	}

	public static void SetFont(string f)
	{
		instance.font = f;
	}

	void OnGUI ()
	{
		GUI.skin = skin;
		if (message != string.Empty)
		{
			float extra = 0;
			// When menuMode is "none", the box and icon are drawn 80 pixels higher.
			if (menu.menuMode == "none") extra = 80;
			GUI.color = new Color(0.6f, 0.8f, 1, 1);
			GUI.Box(new Rect(Screen.width - 250, Screen.height - 113 - extra, 248, 110), string.Empty);
			GUI.Label(new Rect(Screen.width - 249, Screen.height - 109 - extra, 242, 100), currentMessage, GUI.skin.GetStyle(font));
			if (blink)
			{
				GUI.Box(new Rect(Screen.width - 75, Screen.height - 185 - extra, 70, 70), string.Empty);
				GUI.color = Color.white;
				GUI.Label(new Rect(Screen.width - 72, Screen.height - 182 - extra, 64, 64), icon);
				GUI.color = new Color(0.6f, 0.8f, 1, 1);
			}
		}
	}
}
