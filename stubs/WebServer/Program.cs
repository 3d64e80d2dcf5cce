// Stand-in for the game's web site (forum login, saved configs, scores, CD-key upgrade): not that site, a small
// local HTTP server answering the same form posts from plain text files in a data folder.
// Usage: WebServer <port> <dataDir>. accounts.txt: "name password" a line, the user id is the line number (from 1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class SiteServer {
	public const int Slots = 10;	// the hangar's config slots
	HttpListener listener;
	string dir;

	public void Start(int port, string dataDir) {
		dir = dataDir;
		Directory.CreateDirectory(dir);
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(Serve);
	}

	public void Stop() {
		listener.Close();
	}

	async Task Serve() {
		while (true) {
			HttpListenerContext c;
			try { c = await listener.GetContextAsync(); } catch (Exception) { return; }	// stopped
			try {
				string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
				var form = HttpUtility.ParseQueryString(body);
				form.Add(HttpUtility.ParseQueryString(c.Request.Url.Query));
				string answer = Answer(Path.GetFileNameWithoutExtension(c.Request.Url.AbsolutePath), form);
				if (answer == null)
					c.Response.StatusCode = 404;
				byte[] b = Encoding.UTF8.GetBytes(answer ?? "Not Found");
				c.Response.ContentType = "text/plain; charset=utf-8";
				c.Response.OutputStream.Write(b, 0, b.Length);
			} catch (Exception e) {
				Console.WriteLine("WebServer: " + e.Message);
				c.Response.StatusCode = 500;
			}
			c.Response.Close();
		}
	}

	string Answer(string name, System.Collections.Specialized.NameValueCollection f) {
		if (name.EndsWith("login"))
			return Login(f["nameforum"] ?? "", f["passforum"] ?? "");
		if (name.EndsWith("load_configs"))
			return string.Concat(Configs(f["userid"]).Select(s => s + "."));
		if (name.EndsWith("save_config"))
			return SaveConfig(f["userid"], f["configno"] ?? "", f["config"] ?? "");
		if (name.EndsWith("submit_score")) {
			if (!Known(f["userid"]))
				return "Invalid";
			File.AppendAllText(Path.Combine(dir, "scores.txt"), f["userid"] + " " + f["mapname"] + " " + f["score"] + " " + f["wave"] + "\n");
			return "Submitted";
		}
		if (name.EndsWith("upgrade_account"))
			return "InvalidKey";	// a licence server that always refuses
		return null;
	}

	string[] Accounts() {
		string p = Path.Combine(dir, "accounts.txt");
		return File.Exists(p) ? File.ReadAllLines(p) : new string[0];
	}

	bool Known(string userid) {
		return int.TryParse(userid, out int id) && id >= 1 && id <= Accounts().Length;
	}

	string Login(string name, string pass) {
		string[] lines = Accounts();
		for (int i = 0; i < lines.Length; i ++) {
			int sp = lines[i].IndexOf(' ');
			if (sp > 0 && lines[i].Substring(0, sp) == name)
				return Encrypt(lines[i].Substring(sp + 1)) == pass ? "Connected." + (i + 1) : "Invalid";
		}
		return "Invalid";	// never "Registered": every account is a demo account
	}

	// The game's password encoding (Menu.Encrypt3DES): DES, key "CHANGEME", ECB, PKCS7, base64.
	public static string Encrypt(string s) {
		using DES des = DES.Create();
		des.Key = Encoding.UTF8.GetBytes("CHANGEME");
		byte[] b = Encoding.UTF8.GetBytes(s);
		return Convert.ToBase64String(des.EncryptEcb(b, PaddingMode.PKCS7));
	}

	string ConfigFile(string userid) {
		return Path.Combine(dir, "configs-" + userid + ".txt");
	}

	// One slot a line; an empty line is an empty slot.
	List<string> Configs(string userid) {
		var slots = Known(userid) && File.Exists(ConfigFile(userid)) ? File.ReadAllLines(ConfigFile(userid)).ToList() : new List<string>();
		while (slots.Count < Slots)
			slots.Add("");
		return slots;
	}

	string SaveConfig(string userid, string configno, string config) {
		if (!Known(userid) || !int.TryParse(configno.Replace("config", ""), out int slot) || slot < 0 || slot >= Slots)
			return "Invalid";
		var slots = Configs(userid);
		slots[slot] = config.Replace("\r", " ").Replace("\n", " ");
		File.WriteAllLines(ConfigFile(userid), slots);
		return "Saved";
	}
}

static class Program {
	static void Main(string[] args) {
		if (args.Length < 2) {
			Console.WriteLine("usage: WebServer <port> <dataDir>");
			return;
		}
		new SiteServer().Start(int.Parse(args[0]), args[1]);
		Console.WriteLine("Site stand-in on http://127.0.0.1:" + args[0] + "/, data in " + Path.GetFullPath(args[1]));
		Thread.Sleep(Timeout.Infinite);
	}
}
