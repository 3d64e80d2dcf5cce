// Stand-in for Unity 3.x's UnityEngine.WWW and WWWForm: a real HTTP request (HttpClient, 10 s timeout), the form
// posted as application/x-www-form-urlencoded. The setting GAME_SITE (e.g. http://127.0.0.1:8090) replaces scheme,
// host and port of every URL so that the game's site addresses reach the local site stand-in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public sealed class WWW : IYieldWait {
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
		string answer = string.Empty, failure;
		volatile bool done;

		readonly string url;
		public bool isDone { get { return done; } }
		public string text { get { return answer; } }
		public string error { get { return failure; } }	// null on success
		bool IYieldWait.KeepWaiting { get { return !done; } }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form) {
			this.url = url;
			Task.Run(() => Fetch(form));
		}

		async Task Fetch(WWWForm form) {
			try {
				string site = Environment.GetEnvironmentVariable("GAME_SITE"), u = url;
				if (!string.IsNullOrEmpty(site)) {
					Uri s = new Uri(site);
					u = new UriBuilder(url) { Scheme = s.Scheme, Host = s.Host, Port = s.Port }.Uri.ToString();
				}
				using HttpResponseMessage r = form == null ? await client.GetAsync(u) : await client.PostAsync(u, new FormUrlEncodedContent(form.fields));
				string body = await r.Content.ReadAsStringAsync();
				if (r.IsSuccessStatusCode)
					answer = body;
				else
					failure = (int)r.StatusCode + " " + r.ReasonPhrase;
			} catch (Exception e) {
				failure = e.Message;
			}
			done = true;
		}

		// No sound decoder here: the clip is empty (as Unity's is for a failed or unreadable download).
		public AudioClip GetAudioClip(bool threeD) {
			return AudioClip.Create(System.IO.Path.GetFileNameWithoutExtension(url), 0, 1, 44100, threeD, false);
		}
	}
}
