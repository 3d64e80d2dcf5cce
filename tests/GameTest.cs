// Boots the game with the example host's levels and drives it with the host's commands, as a player does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	protected readonly List<string> log = new List<string>();
	readonly string prefs = Path.GetTempFileName();
	readonly string siteData = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
	protected SiteServer site;

	// A fresh game at the main menu; with a site, the web stand-in runs and GAME_SITE points at it.
	protected void Boot(bool withSite = false) {
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
		Environment.SetEnvironmentVariable("GAME_SITE", null);
		if (withSite) {
			Directory.CreateDirectory(siteData);
			File.WriteAllText(Path.Combine(siteData, "accounts.txt"), "pilot secret\n");
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			site = new SiteServer();
			site.Start(port, siteData);
			Environment.SetEnvironmentVariable("GAME_SITE", "http://127.0.0.1:" + port);
		}
		Host.Reset();
		Kongregate.isKongregate = false;
		Host.Output = log.Add;
		Levels.Register();
		Host.Start();
		Host.Frames(2);
	}

	// The ship designed in the hangar, flown in the test flight level.
	protected void TestFlight(params string[] hangarClicks) {
		Boot();
		Run("click Hangar");
		Run(hangarClicks);
		Run("click Test");
		Host.Frames(3);
	}

	protected static void Run(params string[] lines) {
		foreach (string l in lines) Commands.Run(l);
	}

	// Runs frames until the condition holds (a web answer, a wave), at most n.
	protected static bool WaitFor(Func<bool> done, int n = 500) {
		for (int i = 0; i < n && !done(); i++) {
			Host.Frame();
			if (!done()) System.Threading.Thread.Sleep(2);
		}
		return done();
	}

	// Logs in from the main menu and waits for the site's answer.
	protected void Login(string name, string password) {
		int answers = log.Count(l => l.StartsWith("Form Text"));
		Run("type 0 " + name, "type 1 " + password, "click Login");
		WaitFor(() => log.Count(l => l.StartsWith("Form Text")) > answers);
		Host.Frames(3);
	}

	protected static string Screen { get { return string.Join("\n", Host.Screen()); } }
	protected static WorldScript World { get { return GameObject.FindWithTag("WorldScript").GetComponent<WorldScript>(); } }
	protected static Menu Menu { get { return GameObject.FindWithTag("Menu").GetComponent<Menu>(); } }
	protected static Hangar Hangar { get { return Menu.GetComponent<Hangar>(); } }
	protected static PlayerController Player { get { return GameObject.FindWithTag("Player").GetComponent<PlayerController>(); } }
	protected string SiteFile(string name) { return Path.Combine(siteData, name); }
	protected static object Field(object o, string name) {
		for (Type t = o.GetType(); t != null; t = t.BaseType) {
			var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			if (f != null) return f.GetValue(o);
		}
		throw new MissingFieldException(name);
	}

	public void Dispose() {
		if (site != null) site.Stop();
		Host.Output = null;
		File.Delete(prefs);
		if (Directory.Exists(siteData)) Directory.Delete(siteData, true);
		Assert.True(!log.Any(l => l.StartsWith("Exception in")), string.Join("\n", log.Where(l => l.StartsWith("Exception in"))));
	}
}
