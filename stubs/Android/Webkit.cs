// Plain stand-in of the Android host (Mono.Android etc.) for running the app here, not the real library.
// The WebView records the pages it loads (nothing is fetched); the CookieManager keeps cookies per domain.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
	public enum ClientError
	{
		Unknown = -1,
		HostLookup = -2,
		Connect = -6,
		Timeout = -8,
	}

	public abstract class WebSettings : Java.Lang.Object
	{
		public abstract string UserAgentString { get; set; }
		public abstract bool JavaScriptEnabled { get; set; }

		internal sealed class Impl : WebSettings
		{
			public override string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 4.4.2; SELTARIX device) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/30.0.0.0 Mobile Safari/537.36";
			public override bool JavaScriptEnabled { get; set; }
		}
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageStarted (WebView view, string url, Android.Graphics.Bitmap favicon) { }
		public virtual void OnPageFinished (WebView view, string url) { }
		public virtual void OnReceivedError (WebView view, ClientError errorCode, string description, string failingUrl) { }
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public virtual void OnProgressChanged (WebView view, int newProgress) { }
	}

	public class WebView : ViewGroup
	{
		readonly List<string> history = new List<string> ();
		int index = -1;
		WebViewClient client;
		WebChromeClient chrome;

		public WebView (Context context) : base (context) { }
		public WebView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public WebSettings Settings { get; } = new WebSettings.Impl ();
		public string Url => index < 0 ? null : history [index];
		public int Progress { get; private set; } = 100;

		public void SetWebViewClient (WebViewClient client) => this.client = client;
		public void SetWebChromeClient (WebChromeClient client) => chrome = client;

		public void LoadUrl (string url)
		{
			if (index < history.Count - 1)
				history.RemoveRange (index + 1, history.Count - index - 1);
			history.Add (url ?? "about:blank");
			index = history.Count - 1;
			Load ();
		}

		public bool CanGoBack () => index > 0;

		public void GoBack ()
		{
			if (!CanGoBack ())
				return;
			index--;
			Load ();
		}

		public void Reload () { if (index >= 0) Load (); }

		// A page load, as the real view reports it: started, progress, finished.
		void Load ()
		{
			var url = Url;
			Progress = 0;
			Host.Post (() => {
				client?.OnPageStarted (this, url, null);
				chrome?.OnProgressChanged (this, 10);
				Progress = 100;
				chrome?.OnProgressChanged (this, 100);
				client?.OnPageFinished (this, url);
			});
		}

		internal override string Describe () => "url=" + (Url ?? "(none)");
	}

	public class CookieManager : Java.Lang.Object
	{
		static CookieManager instance;
		readonly Dictionary<string, Dictionary<string, string>> cookies = new Dictionary<string, Dictionary<string, string>> ();
		string File => Path.Combine (Host.DataDir, "cookies.txt");

		CookieManager ()
		{
			if (!System.IO.File.Exists (File))
				return;
			foreach (var line in System.IO.File.ReadAllLines (File)) {
				var tab = line.Split ('\t');
				if (tab.Length == 3)
					Domain (tab [0]) [tab [1]] = tab [2];
			}
		}

		public static CookieManager Instance {
			get { lock (typeof (CookieManager)) return instance ??= new CookieManager (); }
		}

		static string HostOf (string url)
		{
			if (url == null)
				return "";
			if (Uri.TryCreate (url, UriKind.Absolute, out var u) && !string.IsNullOrEmpty (u.Host))
				return u.Host.ToLowerInvariant ();
			return url.Split ('/', ':') [0].TrimStart ('.').ToLowerInvariant ();
		}

		Dictionary<string, string> Domain (string domain)
		{
			if (!cookies.TryGetValue (domain, out var d))
				cookies [domain] = d = new Dictionary<string, string> ();
			return d;
		}

		// "name=value; domain=.example; path=/": kept under the domain attribute or the page's host.
		public void SetCookie (string url, string value)
		{
			// Only name=value and domain are read. Path, expiry and secure attributes are dropped,
			// so cookies never expire here as they do in Android's CookieManager.
			var parts = (value ?? "").Split (';').Select (p => p.Trim ()).ToList ();
			var eq = parts [0].IndexOf ('=');
			if (eq <= 0)
				return;
			var domain = parts.Skip (1).FirstOrDefault (p => p.StartsWith ("domain=", StringComparison.OrdinalIgnoreCase))?.Substring (7).TrimStart ('.').ToLowerInvariant () ?? HostOf (url);
			lock (cookies) {
				Domain (domain) [parts [0].Substring (0, eq)] = parts [0].Substring (eq + 1);
				Save ();
			}
		}

		public string GetCookie (string url)
		{
			var host = HostOf (url);
			lock (cookies) {
				// A host also gets cookies kept under its subdomains here: a cookie for
				// a.example.com is returned for example.com. A browser would not send that cookie.
				var found = cookies.Where (d => host == d.Key || host.EndsWith ("." + d.Key) || d.Key.EndsWith ("." + host))
					.OrderBy (d => d.Key.Length).SelectMany (d => d.Value).Select (kv => kv.Key + "=" + kv.Value).ToList ();
				return found.Count == 0 ? null : string.Join ("; ", found);
			}
		}

		public bool HasCookies () { lock (cookies) return cookies.Any (d => d.Value.Count > 0); }

		public void RemoveAllCookie () { lock (cookies) { cookies.Clear (); Save (); } }
		public void Flush () { lock (cookies) Save (); }

		void Save ()
		{
			Directory.CreateDirectory (Host.DataDir);
			System.IO.File.WriteAllLines (File, cookies.SelectMany (d => d.Value.Select (kv => d.Key + "\t" + kv.Key + "\t" + kv.Value)));
		}
	}

	public class CookieSyncManager : Java.Lang.Object
	{
		static CookieSyncManager instance;
		CookieSyncManager () { }
		public static CookieSyncManager Instance => instance ?? throw new Java.Lang.IllegalStateException ("CookieSyncManager::createInstance() needs to be called before CookieSyncManager::getInstance()");
		public static CookieSyncManager CreateInstance (Context context) => instance ??= new CookieSyncManager ();
		public void Sync () => CookieManager.Instance.Flush ();
	}
}
