// The player's commands, one a line: each runs the frames it needs to take effect.
using System;
using System.Globalization;
using UnityEngine;

public static class Commands
{
	// Real time a frame of "wait" takes (ms), so that web requests can answer meanwhile; the console sets it.
	public static int frameSleep;

	public const string Help = "commands:\n"
		+ "  click <text>           click the button (or toggle) drawn with that text\n"
		+ "  click#<n> <text>       click the nth one drawn with that text, from 1 in the screen's order\n"
		+ "  type <n> <text>        type text into text field number n (draw order, from 0)\n"
		+ "  hover <text>           move the mouse over the control with that text (its tooltip shows)\n"
		+ "  press <button>         press and let go an input button (Fire1, Fire2, Fire3, Jump, Boost, Weapon1..3,\n"
		+ "                         SwitchSecondary, quit, scoreboard)\n"
		+ "  hold <button>          hold an input button down;  release <button>  let it go\n"
		+ "  axis <name> <value>    set an axis (Horizontal, Vertical, Mouse ScrollWheel)\n"
		+ "  mouse <x> <y>          move the mouse (screen pixels, 0,0 bottom left; the screen is 1024x768)\n"
		+ "  wait <n>               run n frames (50 frames a second)\n"
		+ "  screen                 print what the last frame drew (a texture or label placed at a rectangle with its\n"
		+ "                         left,top and width x height, GUI pixels from the top left), then the messages printed\n"
		+ "                         since the last screen\n"
		+ "  page <object> <method> [arg]  call into the game as the web page would\n"
		+ "  join / leave <n>       a network player joins / player n leaves\n"
		+ "  mode <menu mode>       set the main menu's mode (e.g. campaign, laboratory: no button leads there)\n"
		+ "  help, quit";

	// Runs one command line; false when the game should end (quit, or the game asked to quit).
	public static bool Run(string line)
	{
		// cmd is the first word; rest keeps everything after it with its inner spacing intact, so
		// "click  Start  Game" hands "Start  Game" to the host unchanged.
		line = line.Trim();
		int space = line.IndexOf(' ');
		string cmd = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		// args drops empty pieces, so runs of spaces never give empty arguments; commands that
		// need the exact text read rest instead.
		string[] args = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// nth stays 1 for a plain click. For "click#3 Save", "3" parses, cmd becomes click and nth
		// is 3. For "click#x", TryParse fails, cmd stays "click#x" and the line falls to the
		// unknown-command case.
		int nth = 1;
		if (cmd.StartsWith("click#") && int.TryParse(cmd.Substring(6), out nth))
			cmd = "click";
		switch (cmd)
		{
		// A blank line, or one whose first word is "#", does nothing, so scripts can hold comment
		// lines; "#note" with no space after the sign is reported as an unknown command.
		case "":
		case "#":
			break;
		// Each case that changes input or game state runs at least one host frame so the effect
		// takes hold before the next line; hover, press, hold, release, screen and help run none.
		case "click":
			if (!Host.Click(rest, nth))
				Host.Print("(no button \"" + rest + "\")");
			Host.Frame();
			break;
		case "type":
			space = rest.IndexOf(' ');
			// The first word of rest is the field number and the remainder is the text. "type 2
			// hello world" types "hello world" into field 2, "type 2" types an empty string, and a
			// non-numeric field number makes int.Parse throw.
			if (!Host.Type(int.Parse(space < 0 ? rest : rest.Substring(0, space)), space < 0 ? "" : rest.Substring(space + 1)))
				Host.Print("(no text field " + rest + ")");
			Host.Frame();
			break;
		case "hover":
			Host.Hover(rest);
			break;
		case "press":
			Host.Press(rest);
			break;
		case "hold":
			Host.Hold(rest);
			break;
		case "release":
			Host.Release(rest);
			break;
		case "axis":
			// The value is the last word and the name is everything before the last space, so axis
			// names with spaces survive: "axis Mouse ScrollWheel -1" sets "Mouse ScrollWheel" to
			// -1.
			Host.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')), Number(args[args.Length - 1]));
			Host.Frame();
			break;
		case "mouse":
			Host.MousePosition = new Vector3(Number(args[0]), Number(args[1]), 0);
			Host.Frame();
			break;
		case "wait":
			// Without a count one frame runs, and "wait 0" runs none; each frame is followed by
			// the sleep.
			for (int i = args.Length > 0 ? int.Parse(args[0]) : 1; i > 0; i--)
			{
				Host.Frame();
				System.Threading.Thread.Sleep(frameSleep);
			}
			break;
		case "screen":
			foreach (string s in Host.Screen())
				Console.WriteLine(s);
			foreach (string m in Host.TakeMessages())
				Console.WriteLine("  message: " + m);
			break;
		case "page":
			// Words after the method are rejoined with single spaces into one argument, or null
			// when there are none: "page Menu Show a  b" sends "a b".
			Host.SendMessage(args[0], args[1], args.Length > 2 ? string.Join(" ", args, 2, args.Length - 2) : null);
			Host.Frame();
			break;
		case "join":
			Host.PlayerJoin();
			Host.Frame();
			break;
		case "leave":
			Host.PlayerLeave(int.Parse(args[0]));
			Host.Frame();
			break;
		case "mode":
			GameObject.FindWithTag("Menu").GetComponent<Menu>().menuMode = rest;
			Host.Frames(2);
			break;
		case "help":
			Console.WriteLine(Help);
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("unknown command \"" + cmd + "\" (help lists them)");
			break;
		}
		// Every command except quit ends by asking the host whether the game itself has requested
		// to quit.
		return !Host.QuitRequested;
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same whatever the machine's locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
