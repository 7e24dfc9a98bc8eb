// The device that runs the app here (a stand-in of a phone, not a real one): it starts the StoreService replacement,
// points the app at it, runs the app's launcher activity on the Android stand-in, shows the screen and takes commands.
using System;
using System.Collections.Generic;
using StackTrace = System.Diagnostics.StackTrace;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Device
{
	public sealed class Phone : IDisposable
	{
		const int QuietMs = 150, SettleMs = 5000;
		readonly StoreService.StoreServiceServer server;
		readonly List<string> crashes = new List<string> ();
		readonly Assembly app;

		sealed class DeviceError : Exception
		{
			public DeviceError (string message) : base (message) { }
		}

		public string DataDir { get; }

		// Call on the thread that will be the app's UI thread; every later call must come from it too.
		public static Phone Start (string dataDir = null) => new Phone (dataDir);

		Phone (string dataDir)
		{
			DataDir = Path.GetFullPath (dataDir ?? Directory.CreateTempSubdirectory ("seltarix-device-").FullName);
			Directory.CreateDirectory (DataDir);
			// SpecialFolder.Personal (the app's SQLite cache) is XDG_DOCUMENTS_DIR, else $HOME/Documents if it exists, on .NET here.
			Environment.SetEnvironmentVariable ("HOME", DataDir);
			Environment.SetEnvironmentVariable ("XDG_DOCUMENTS_DIR", DataDir);
			server = StoreService.StoreServiceServer.Start ();
			var proxy = new WebProxy (server.Url);
			HttpClient.DefaultProxy = proxy;
			WebRequest.DefaultWebProxy = proxy;
			app = FindApp ();
			Host.CrashHandler = e => { lock (crashes) crashes.Add (Crash (e)); };
			Host.Init (DataDir, app);
			var launcher = app?.GetTypes ().Where (t => typeof (Activity).IsAssignableFrom (t) && t.GetCustomAttribute<ActivityAttribute> ()?.MainLauncher == true)
				.OrderBy (t => t.FullName, StringComparer.Ordinal).FirstOrDefault ();
			if (launcher == null)
				lock (crashes) crashes.Add ("error: no activity of the app has [Activity (MainLauncher = true)]; use: start <ActivityName>");
			else
				Host.RequestStart (new Intent (Host.App, launcher) { Action = Intent.ActionMain }, null, -1);
			Settle ();
		}

		// The app: the assembly beside the device that is built against the Android stand-in and holds activities.
		static Assembly FindApp ()
		{
			foreach (var file in Directory.GetFiles (AppContext.BaseDirectory, "*.dll").OrderBy (f => f, StringComparer.Ordinal)) {
				var name = AssemblyName.GetAssemblyName (file);
				if (name.Name == "Mono.Android" || name.Name == "Device")
					continue;
				try {
					var asm = Assembly.Load (name);
					if (asm.GetReferencedAssemblies ().Any (r => r.Name == "Mono.Android") && asm.GetTypes ().Any (t => typeof (Activity).IsAssignableFrom (t)))
						return asm;
				} catch (Exception) {
				}
			}
			return null;
		}

		public void Dispose () => server.Dispose ();

		// Runs the UI queue until the app is quiet: nothing queued, no request in the service, no new post for a while.
		public void Settle ()
		{
			long start = Environment.TickCount64, last = start;
			while (true) {
				int n = Host.RunPending () + Host.Frame ();
				long now = Environment.TickCount64;
				bool busy = server.InFlight > 0 || Host.Busy > 0 || ThreadPool.PendingWorkItemCount > 0;
				if (n > 0 || busy)
					last = now;
				if (now - last >= QuietMs && now - Host.LastPost >= QuietMs || now - start > SettleMs)
					return;
				Host.WaitForPost (busy ? 5 : 20);
			}
		}

		// One command line; returns the screen after it, with any error or crash first.
		public string Execute (string line)
		{
			var output = new StringBuilder ();
			Host.RunPending ();
			try {
				Run (line.Trim ());
			} catch (DeviceError e) {
				output.AppendLine ("error: " + e.Message);
			} catch (Exception e) {
				Host.ReportCrash (e);
			}
			Settle ();
			return output + Screen ();
		}

		void Run (string line)
		{
			var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			string Arg (int i) => i < words.Length ? words [i] : throw new DeviceError ("missing argument for " + words [0]);
			string Rest (int i) => string.Join (" ", line.Split (' ', i + 1, StringSplitOptions.RemoveEmptyEntries).Skip (i));
			var top = Host.Top;
			switch (words [0]) {
			case "tap":
				Tap (Arg (1), words.Length > 2 ? Int (words [2]) : (int?) null);
				break;
			case "type":
				Type (Arg (1), words.Length > 2 ? Rest (2) : "");
				break;
			case "menu":
				Menu (Arg (1));
				break;
			case "back":
				Host.Back ();
				break;
			case "scan":
				var scanner = top?.Engines.SelectMany (e => e.Added).OfType<ZXing.Mobile.ZXingScannerFragment> ().LastOrDefault (f => f.IsResumed);
				if (scanner == null || !scanner.Scan (Arg (1)))
					throw new DeviceError ("no scanner on screen");
				break;
			case "location":
				Android.Locations.LocationManager.SetDeviceLocation (Double (Arg (1)), Double (Arg (2)));
				break;
			case "cookie":
				Android.Webkit.CookieManager.Instance.SetCookie (Arg (1), Arg (2));
				break;
			case "push":
				try {
					server.Push (Rest (1));
					Gcm.Client.GcmClient.Deliver (Rest (1));
				} catch (Java.Lang.IllegalStateException e) {
					throw new DeviceError (e.Message);
				}
				break;
			case "marker":
				var map = top == null ? null : Visible (top.Decor).OfType<Android.Gms.Maps.MapView> ().FirstOrDefault ()
					?? throw new DeviceError ("no map on screen");
				int n = Int (Arg (1));
				if (n < 0 || n >= map.Map.Markers.Count)
					throw new DeviceError ("no marker " + n);
				map.Map.TapInfoWindow (n);
				break;
			case "link":
				// the page on screen follows a link, as a user tapping it in the page
				(top == null ? null : OnScreen (top).OfType<Android.Webkit.WebView> ().LastOrDefault ()
					?? throw new DeviceError ("no web page on screen")).LoadUrl (Arg (1));
				break;
			case "start":
				var type = app?.GetTypes ().FirstOrDefault (t => typeof (Activity).IsAssignableFrom (t) && !t.IsAbstract && (t.Name == words [1] || t.FullName == words [1]))
					?? throw new DeviceError ("no activity " + Arg (1));
				Host.RequestStart (new Intent (Host.App, type), null, -1);
				break;
			case "screen":
				break;
			default:
				throw new DeviceError ("unknown command '" + words [0] + "' (tap, type, menu, back, scan, location, cookie, push, marker, link, start, screen, quit)");
			}
		}

		static int Int (string s) => int.TryParse (s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : throw new DeviceError ("not a number: " + s);

		static double Double (string s) => double.TryParse (s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : throw new DeviceError ("not a number: " + s);

		static int IdOf (string name)
		{
			var id = Host.Res.Id ("Id", name.TrimStart ('#'));
			if (id == 0 && int.TryParse (name.TrimStart ('#'), NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
				id = number;
			return id != 0 ? id : throw new DeviceError ("the app has no id " + name);
		}

		// The views on screen, top dialog first, then the menu's action views, then the activity.
		static IEnumerable<View> OnScreen (Activity top)
		{
			if (top == null)
				return Enumerable.Empty<View> ();
			var windows = top.Windows ().ToList ();
			var ordered = windows.Skip (1).Reverse ().Append (windows [0]);
			return ordered.SelectMany (Visible);
		}

		static IEnumerable<View> Visible (View v)
		{
			if (v.Visibility != ViewStates.Visible)
				yield break;
			yield return v;
			if (v is ViewGroup g)
				foreach (var c in g.Children.ToList ())
					if (g.Shows (c))
						foreach (var d in Visible (c))
							yield return d;
		}

		List<View> Find (string name)
		{
			int id = IdOf (name);
			var views = OnScreen (Host.Top).Where (v => v.Id == id).ToList ();
			if (views.Count == 0)
				throw new DeviceError (Host.Top?.OptionsMenu?.FindItem (id) != null ? name + " is a menu item (use: menu " + name + ")" : "no view " + name + " on screen");
			return views;
		}

		void Tap (string name, int? position)
		{
			var views = Find (name);
			if (position != null && views [0] is AdapterView list) {
				try {
					list.ClickItem (position.Value);
				} catch (ArgumentOutOfRangeException) {
					throw new DeviceError (name + " has no item " + position);
				}
				return;
			}
			var view = position == null ? views [0] : views.ElementAtOrDefault (position.Value) ?? throw new DeviceError ("only " + views.Count + " views " + name + " on screen");
			if (view is EditText)
				view.RequestFocus ();
			// The touch goes to the first view up the tree that takes clicks; a list row is its list's item.
			for (var v = view; v != null; v = v.Parent as View) {
				if (v.Clickable) {
					if (!v.Enabled)
						return;
					v.Pressed = true;
					// Only PerformClick runs here. A tap on Android is first dispatched as touch
					// events, so touch listeners and OnTouchEvent of these views never see this
					// tap.
					try { v.PerformClick (); } finally { v.Pressed = false; }
					return;
				}
				if (v.Parent is AdapterView av) {
					av.ClickItem (av.IndexOfChild (v));
					return;
				}
			}
		}

		void Type (string name, string text)
		{
			var top = Host.Top;
			var item = top?.OptionsMenu?.FindItem (IdOf (name));
			var view = item?.ActionView ?? Find (name) [0];
			for (var v = view; v != null; v = v.Parent as View)
				if (v is Android.Support.V7.Widget.SearchView search) {
					search.SetQuery (text, true);
					return;
				}
			if (!(view is EditText edit))
				throw new DeviceError (name + " is not a text field");
			if (!edit.Enabled)
				throw new DeviceError (name + " is disabled");
			edit.RequestFocus ();
			// The whole text is set in one step, so text watchers see a single change, where
			// typing on a phone changes the field one key at a time.
			edit.Text = text;
		}

		void Menu (string name)
		{
			var top = Host.Top ?? throw new DeviceError ("the app is closed");
			if (name == "home") {
				top.SelectMenuItem (new MenuItemImpl (top, Android.Resource.Id.Home, "home"));
				return;
			}
			var item = top.OptionsMenu?.Items.FirstOrDefault (i => i.ItemId == IdOf (name) && i.Visible) ?? throw new DeviceError ("no menu item " + name);
			if (!item.Enabled)
				return;
			top.SelectMenuItem (item);
			if (item.ActionView != null && item.ShowAsAction.Contains ("collapseActionView"))
				item.ExpandActionView ();
		}

		// ---- The screen.

		public string Screen ()
		{
			List<string> before, after;
			lock (crashes) {
				before = crashes.ToList ();
				crashes.Clear ();
			}
			lock (Host.Toasts) {
				after = Host.Toasts.Select (t => "toast " + TextView.Quote (t ?? "")).ToList ();
				Host.Toasts.Clear ();
			}
			// The app's own threads may change views meanwhile; a torn read is read again.
			for (int attempt = 0; ; attempt++)
				try {
					var sb = new StringBuilder ();
					before.ForEach (l => sb.AppendLine (l));
					Views (sb);
					after.ForEach (l => sb.AppendLine (l));
					return sb.ToString ();
				} catch (Exception e) when (attempt < 3 && (e is InvalidOperationException || e is ArgumentException)) {
					Thread.Sleep (20);
				}
		}

		static void Views (StringBuilder sb)
		{
			var top = Host.Top;
			if (top == null)
				sb.AppendLine ("home screen (the app is closed)");
			else if (top is ExternalActivity external)
				sb.AppendLine ("external " + external.Describe ());
			else {
				var bar = (top as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar;
				sb.Append ("activity " + top.GetType ().Name + " " + TextView.Quote (bar?.Title ?? top.Title));
				if (!string.IsNullOrEmpty (bar?.Subtitle))
					sb.Append (" subtitle=" + TextView.Quote (bar.Subtitle));
				if (top.DrawerToggle is Android.Support.V7.App.ActionBarDrawerToggle t && t.DrawerIndicatorEnabled)
					sb.Append (" home=drawer");
				else if (bar != null && bar.HomeAsUp)
					sb.Append (" home=up");
				sb.AppendLine ();
				foreach (var item in top.OptionsMenu?.Items.Where (i => i.Visible) ?? Enumerable.Empty<MenuItemImpl> ()) {
					sb.AppendLine ("menu" + (item.ItemId != 0 ? " #" + (Host.Res.IdName (item.ItemId) ?? item.ItemId.ToString (CultureInfo.InvariantCulture)) : "") + " " + TextView.Quote (item.Title) + (item.Enabled ? "" : " disabled"));
					if (item.ActionView != null)
						Print (sb, item.ActionView, 1, null);
				}
				foreach (var v in top.Decor.Children.ToList ())
					Print (sb, v, 0, null);
				foreach (var d in top.Dialogs.ToList ()) {
					sb.AppendLine ("dialog " + d.Describe ());
					foreach (var v in d.Window.Children.ToList ())
						Print (sb, v, 1, null);
				}
			}
		}

		static void Print (StringBuilder sb, View v, int depth, string prefix, bool shown = true)
		{
			if (v.Visibility != ViewStates.Visible)
				return;
			var indent = new string (' ', 2 * depth);
			var id = v.Id == 0 ? null : Host.Res.IdName (v.Id) ?? v.Id.ToString (CultureInfo.InvariantCulture);
			var line = indent + prefix + v.GetType ().Name + (id != null ? " #" + id : "");
			var state = v.Describe ();
			if (state != null)
				line += " " + state.Replace ("\n", "\n" + indent + "  ");
			if (v is TextView text && text.CurrentTextColor.ToArgb () != Android.Graphics.Color.Black.ToArgb ())
				line += " color=" + text.CurrentTextColor;
			if (!v.Enabled)
				line += " disabled";
			if (v.Selected)
				line += " selected";
			if (!shown) {
				sb.AppendLine (line + " (closed drawer)");
				return;
			}
			sb.AppendLine (line);
			if (v is ViewGroup g && !(v is Android.Support.V7.Widget.SearchView)) {
				var children = g.Children.ToList ();
				for (int i = 0; i < children.Count; i++)
					Print (sb, children [i], depth + 1, v is AdapterView ? "[" + i + "] " : null, g.Shows (children [i]));
			}
		}

		static string Crash (Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			var sb = new StringBuilder ("crash " + e.GetType ().FullName + ": " + e.Message.Replace ("\n", " "));
			foreach (var frame in new StackTrace (e, false).GetFrames ()) {
				var m = frame.GetMethod ();
				var asm = m?.DeclaringType?.Assembly.GetName ().Name ?? "";
				if (asm.Length == 0 || asm == "Mono.Android" || asm == "Device" || asm == "netstandard" || asm == "StoreService" || asm == "ZXing"
					|| asm.StartsWith ("System") || asm.StartsWith ("Microsoft") || asm.StartsWith ("Newtonsoft") || asm.StartsWith ("SQLite"))
					continue;
				sb.Append ("\n  at " + m.DeclaringType.FullName + "." + m.Name);
			}
			if (e.InnerException != null)
				sb.Append ("\n  caused by " + e.InnerException.GetType ().FullName + ": " + e.InnerException.Message.Replace ("\n", " "));
			return sb.ToString ();
		}
	}
}
