// Plain stand-in of the Android host (Mono.Android etc.) for running the app here, not the real library.
// The host's own part: the UI thread and its queue, the app's resources, the activity stack.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Runtime
{
	internal static class Host
	{
		static Thread uiThread;
		static readonly Queue<Action> queue = new Queue<Action> ();
		static int busy;
		internal static long LastPost;
		internal static Action<System.Exception> CrashHandler;
		internal static Assembly AppAssembly;
		internal static string DataDir = Path.GetTempPath ();
		internal static Application App;
		static ResourceTable res;
		internal static readonly List<Activity> Stack = new List<Activity> ();
		internal static readonly List<string> Toasts = new List<string> ();

		internal static void Init (string dataDir, Assembly app)
		{
			uiThread = Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext (new UiContext ());
			DataDir = dataDir;
			AppAssembly = app;
			App = new Application ();
		}

		internal static ResourceTable Res => res ??= new ResourceTable (AppAssembly);
		// The manifest's package (copied beside the app by the build step), else the app's namespace.
		internal static string PackageName () => package ??= (string) (File.Exists (Path.Combine (AppDir, "AndroidManifest.xml"))
			? XDocument.Load (Path.Combine (AppDir, "AndroidManifest.xml")).Root.Attribute ("package") : null)
			?? (Res.Namespace ?? AppAssembly?.GetName ().Name ?? "app").ToLowerInvariant ();
		static string package;
		internal static string AppDir => AppAssembly == null ? AppContext.BaseDirectory : Path.GetDirectoryName (AppAssembly.Location);
		internal static bool IsUiThread => uiThread == null || Thread.CurrentThread == uiThread;
		internal static int Busy => Volatile.Read (ref busy);
		internal static Activity Top => Stack.Count == 0 ? null : Stack [Stack.Count - 1];

		internal static void Post (Action action)
		{
			lock (queue) {
				queue.Enqueue (action);
				LastPost = Environment.TickCount64;
				Monitor.PulseAll (queue);
			}
		}

		internal static void RunOnUi (Action action)
		{
			if (IsUiThread)
				action ();
			else
				Post (action);
		}

		// Runs what is queued now; returns how many ran.
		internal static int RunPending ()
		{
			int n = 0;
			while (true) {
				Action a;
				lock (queue) {
					if (queue.Count == 0)
						return n;
					a = queue.Dequeue ();
				}
				Guard (a);
				n++;
			}
		}

		internal static bool WaitForPost (int ms)
		{
			lock (queue)
				return queue.Count > 0 || Monitor.Wait (queue, ms);
		}

		internal static void RunBackground (Action action)
		{
			Interlocked.Increment (ref busy);
			new Thread (() => {
				try { action (); } catch (System.Exception e) { ReportCrash (e); } finally { Interlocked.Decrement (ref busy); }
			}) { IsBackground = true }.Start ();
		}

		internal static void Guard (Action action)
		{
			try { action (); } catch (System.Exception e) { ReportCrash (e); }
		}

		internal static void ReportCrash (System.Exception e)
		{
			var h = CrashHandler;
			if (h != null) h (e); else Console.Error.WriteLine (e);
		}

		internal static void Toast (string text)
		{
			// Toasts are only recorded in this list, never shown.
			lock (Toasts) Toasts.Add (text);
		}

		// Ids of the support libraries' own resources (e.g. SearchView's search_src_text): the app's merged
		// Resource class holds them when its build added them; otherwise a stable id of the host's own.
		static readonly Dictionary<string, int> libIds = new Dictionary<string, int> ();
		internal static int LibraryId (string kind, string name)
		{
			var id = AppAssembly == null ? 0 : Res.Id (kind == "id" ? "Id" : kind, name);
			if (id != 0)
				return id;
			lock (libIds) {
				// Ids missing from the app get a number made here, counting up from 0x7e000001 in
				// order of first request, so they differ from the ids the real libraries use.
				if (!libIds.TryGetValue (kind + "/" + name, out id))
					libIds [kind + "/" + name] = id = 0x7e000001 + libIds.Count;
				return id;
			}
		}

		// ---- The activity stack. Starts and finishes are applied together from the UI queue, as the system does.
		static readonly List<(Intent intent, Activity caller, int requestCode)> starts = new List<(Intent, Activity, int)> ();
		static readonly List<Activity> finishes = new List<Activity> ();
		static bool transitionPosted;

		internal static void RequestStart (Intent intent, Activity caller, int requestCode)
		{
			starts.Add ((intent, caller, requestCode));
			PostTransition ();
		}

		internal static void RequestFinish (Activity activity)
		{
			if (!finishes.Contains (activity))
				finishes.Add (activity);
			PostTransition ();
		}

		static void PostTransition ()
		{
			if (transitionPosted)
				return;
			transitionPosted = true;
			Post (ApplyTransitions);
		}

		static void ApplyTransitions ()
		{
			transitionPosted = false;
			var oldTop = Top;
			// Starts and finishes asked for while these run (an activity that finishes in OnCreate and starts
			// another) are taken in the same go, so the activity below is not resumed in between.
			for (int round = 0; round < 10 && (finishes.Count > 0 || starts.Count > 0); round++) {
				var done = finishes.ToList ();
				finishes.Clear ();
				foreach (var a in done)
					Destroy (a, true);
				var todo = starts.ToList ();
				starts.Clear ();
				if (todo.Count > 0 && Stack.Contains (oldTop) && oldTop.State == ActivityState.Resumed)
					Guard (oldTop.PerformPause);
				foreach (var (intent, caller, requestCode) in todo)
					Launch (intent, caller, requestCode);
			}
			var top = Top;
			if (oldTop != null && oldTop != top && Stack.Contains (oldTop))
				Guard (oldTop.PerformStop);
			foreach (var a in Stack.ToList ())
				if (a != top && a.State == ActivityState.Started)
					Guard (a.PerformStop);
			if (top != null && top.State != ActivityState.Resumed)
				Guard (top.PerformResume);
		}

		static void Destroy (Activity a, bool deliverResult)
		{
			if (!Stack.Remove (a))
				return;
			Guard (a.PerformDestroy);
			if (deliverResult && a.ResultTo != null && a.RequestCode >= 0 && Stack.Contains (a.ResultTo))
				a.ResultTo.PendingResults.Add ((a.RequestCode, a.ResultCode, a.ResultData));
		}

		static void Launch (Intent intent, Activity caller, int requestCode)
		{
			var type = intent.ComponentType;
			// An intent whose target is not a concrete Activity type of this app gets a
			// placeholder ExternalActivity, where Android would resolve another app's activity or
			// throw ActivityNotFoundException.
			if (type == null || !typeof (Activity).IsAssignableFrom (type) || type.IsAbstract) {
				Stack.Add (new ExternalActivity (intent) { ResultTo = caller, RequestCode = requestCode });
				return;
			}
			var existing = Stack.LastOrDefault (a => a.GetType () == type);
			// Only the ClearTop and SingleTop flags and the SingleTop launch mode are honoured;
			// other flags and launch modes, such as SingleTask, create a new instance on top,
			// unlike Android.
			bool singleTop = (intent.Flags & ActivityFlags.SingleTop) != 0
				|| type.GetCustomAttribute<ActivityAttribute> ()?.LaunchMode == Android.Content.PM.LaunchMode.SingleTop;
			if (existing != null && (intent.Flags & ActivityFlags.ClearTop) != 0) {
				while (Top != existing)
					Destroy (Top, false);
				if (singleTop) {
					existing.DeliverNewIntent (intent);
					return;
				}
				Destroy (existing, false);
			} else if (existing != null && existing == Top && singleTop) {
				existing.DeliverNewIntent (intent);
				return;
			}
			if (AppAssembly == null)
				AppAssembly = type.Assembly;
			Activity activity;
			try {
				activity = (Activity) Activator.CreateInstance (type);
			} catch (TargetInvocationException e) {
				ReportCrash (e.InnerException ?? e);
				return;
			}
			activity.Attach (intent, requestCode >= 0 ? caller : null, requestCode);
			Stack.Add (activity);
			try {
				activity.PerformCreate ();
			} catch (System.Exception e) {
				// The app died in OnCreate: the system goes back to what was below.
				Stack.Remove (activity);
				ReportCrash (e);
			}
		}

		internal static void Back ()
		{
			var top = Top;
			if (top == null)
				return;
			var dialog = top.Dialogs.LastOrDefault ();
			if (dialog != null) {
				if (dialog.Cancelable)
					dialog.Cancel ();
				return;
			}
			// An open drawer takes the back key first.
			foreach (var drawers in top.Decor.FindAll<Android.Support.V4.Widget.DrawerLayout> ())
				if (drawers.HasOpenDrawer) {
					drawers.CloseDrawers ();
					return;
				}
			top.BackTracking = false;
			top.OnKeyDown (Android.Views.Keycode.Back, new Android.Views.KeyEvent (Android.Views.KeyEventActions.Down, Android.Views.Keycode.Back));
			if (top.BackTracking)
				top.OnBackPressed ();
		}

		// One frame: the options menu of the top activity is (re)built and adapter views are laid out.
		internal static int Frame ()
		{
			var top = Top;
			if (top == null)
				return 0;
			int n = 0;
			if (top.MenuDirty) {
				top.MenuDirty = false;
				Guard (top.BuildMenu);
				n++;
			}
			foreach (var root in top.Windows ())
				n += LayoutTree (root);
			return n;
		}

		static int LayoutTree (Android.Views.View view)
		{
			int n = 0;
			if (view is Android.Widget.AdapterView av && av.LayoutDirty) {
				Guard (av.Layout);
				n++;
			}
			if (view is Android.Views.ViewGroup g)
				foreach (var c in g.Children.ToList ())
					n += LayoutTree (c);
			return n;
		}

		sealed class UiContext : SynchronizationContext
		{
			public override void Post (SendOrPostCallback d, object state) => Host.Post (() => d (state));

			public override void Send (SendOrPostCallback d, object state)
			{
				if (IsUiThread) {
					d (state);
					return;
				}
				using (var done = new ManualResetEventSlim ()) {
					Host.Post (() => { try { d (state); } finally { done.Set (); } });
					done.Wait ();
				}
			}

			public override SynchronizationContext CreateCopy () => this;
		}
	}

	// The app's resources: ids from its generated Resource class, values and files from Resources/ beside it.
	internal sealed class ResourceTable
	{
		internal const int FrameworkIdBase = 0x01020000;
		static readonly string [] frameworkIds = ("background checkbox content edit empty hint icon icon1 icon2 input list message primary progress "
			+ "selectedIcon secondaryProgress summary tabcontent tabhost tabs text1 text2 title toggle widget_frame button1 button2 button3 "
			+ "extractArea candidatesArea inputArea selectAll cut copy paste copyUrl switchInputMethod inputExtractEditText keyboardView "
			+ "closeButton startSelectingText stopSelectingText addToDictionary custom home").Split (' ');
		static readonly Dictionary<int, string> frameworkColors = new Dictionary<int, string> {
			[0x01060000] = "#ffaaaaaa", [0x0106000b] = "#ffffffff", [0x0106000c] = "#ff000000", [0x0106000d] = "#00000000",
			[0x0106000e] = "#ff000000", [0x0106000f] = "#ffffffff",
		};
		static readonly Dictionary<string, int> frameworkColorNames = new Dictionary<string, int> {
			["darker_gray"] = 0x01060000, ["white"] = 0x0106000b, ["black"] = 0x0106000c, ["transparent"] = 0x0106000d,
			["background_dark"] = 0x0106000e, ["background_light"] = 0x0106000f,
		};

		readonly Dictionary<int, (string kind, string name)> byId = new Dictionary<int, (string, string)> ();
		readonly Dictionary<string, int> byName = new Dictionary<string, int> ();
		readonly Dictionary<string, int> byLowerName = new Dictionary<string, int> (StringComparer.OrdinalIgnoreCase);
		Dictionary<string, string> values;
		Dictionary<string, string> files;
		internal readonly string Dir;
		internal readonly string AssetsDir;
		internal readonly string Namespace;

		internal ResourceTable (Assembly app)
		{
			Dir = Path.Combine (Host.AppDir, "Resources");
			AssetsDir = Path.Combine (Host.AppDir, "Assets");
			var resource = app?.GetTypes ().FirstOrDefault (t => t.Name == "Resource" && t.GetNestedType ("Id") != null);
			Namespace = resource?.Namespace;
			if (resource != null)
				foreach (var nested in resource.GetNestedTypes ())
					foreach (var f in nested.GetFields (BindingFlags.Public | BindingFlags.Static))
						if (f.IsLiteral && f.FieldType == typeof (int))
							Add (nested.Name, f.Name, (int) f.GetRawConstantValue ());
			for (int i = 0; i < frameworkIds.Length; i++)
				Add ("Id", "android:" + frameworkIds [i], FrameworkIdBase + i);
			foreach (var c in frameworkColorNames)
				Add ("Color", "android:" + c.Key, c.Value);
		}

		void Add (string kind, string name, int id)
		{
			if (!byId.ContainsKey (id))
				byId [id] = (kind, name);
			byName [kind + "/" + name] = id;
			byLowerName.TryAdd (kind + "/" + name, id);
		}

		internal int Id (string kind, string name) => byName.TryGetValue (kind + "/" + name, out var id) || byLowerName.TryGetValue (kind + "/" + name, out id) ? id : 0;

		internal string Name (int id) => byId.TryGetValue (id, out var e) ? e.name : null;

		internal string IdName (int id) => byId.TryGetValue (id, out var e) && e.kind == "Id" ? e.name : null;

		internal static Exception NotFound (int id) => new Android.Content.Res.Resources.NotFoundException ("Resource ID #0x" + id.ToString ("x"));

		internal static Exception NotFound (string what) => new Android.Content.Res.Resources.NotFoundException (what);

		string Require (int id, string kind)
		{
			if (byId.TryGetValue (id, out var e) && e.kind == kind)
				return e.name;
			throw NotFound (id);
		}

		// A reference written in XML ("@string/x", "@+id/y", "@android:id/list") to the id it names.
		internal int Resolve (string reference)
		{
			if (string.IsNullOrEmpty (reference) || reference [0] != '@')
				return 0;
			var s = reference.Substring (1).Replace ("+", "");
			var slash = s.IndexOf ('/');
			if (slash < 0)
				return 0;
			var kind = s.Substring (0, slash);
			var name = s.Substring (slash + 1);
			bool android = kind.StartsWith ("android:");
			if (android)
				kind = kind.Substring (8);
			kind = kind switch { "id" => "Id", "string" => "String", "color" => "Color", "drawable" => "Drawable", "layout" => "Layout", "menu" => "Menu", "style" => "Style", "xml" => "Xml", "mipmap" => "Mipmap", _ => kind };
			var id = Id (kind, (android ? "android:" : "") + name);
			if (id == 0)
				throw NotFound ("No resource found that matches the given name: " + reference);
			return id;
		}

		Dictionary<string, string> Values {
			get {
				if (values != null)
					return values;
				var v = new Dictionary<string, string> ();
				var dir = Path.Combine (Dir, "values");
				// Only the unqualified values folder is read, so values-xx folders for other
				// locales or screens are ignored, whereas Android picks the best match for the
				// device.
				if (Directory.Exists (dir))
					foreach (var file in Directory.GetFiles (dir, "*.xml").OrderBy (f => f, StringComparer.Ordinal))
						foreach (var e in XDocument.Load (file).Root.Elements ()) {
							var name = (string) e.Attribute ("name");
							var kind = e.Name.LocalName == "item" ? (string) e.Attribute ("type") : e.Name.LocalName;
							if (name != null && kind != null)
								v [kind + "/" + name] = kind == "string" ? Unescape (e.Value) : e.Value.Trim ();
						}
				return values = v;
			}
		}

		internal static string Unescape (string s)
		{
			var sb = new StringBuilder ();
			bool quoted = false, space = false;
			s = s.Trim ();
			for (int i = 0; i < s.Length; i++) {
				char c = s [i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s [++i];
					if (n == 'u' && i + 4 < s.Length) {
						sb.Append ((char) int.Parse (s.Substring (i + 1, 4), NumberStyles.HexNumber));
						i += 4;
					} else
						sb.Append (n == 'n' ? '\n' : n == 't' ? '\t' : n);
					space = false;
				} else if (c == '"') {
					quoted = !quoted;
				} else if (!quoted && char.IsWhiteSpace (c)) {
					if (!space)
						sb.Append (' ');
					space = true;
				} else {
					sb.Append (c);
					space = false;
				}
			}
			return sb.ToString ();
		}

		internal string GetString (int id)
		{
			var name = Require (id, "String");
			if (!Values.TryGetValue ("string/" + name, out var v))
				throw NotFound (id);
			return v.StartsWith ("@string/") ? GetString (Resolve (v)) : v;
		}

		// Literal text or a "@string/x" reference, as written in a layout or menu.
		internal string Text (string value)
		{
			if (value == null)
				return null;
			if (value.StartsWith ("@"))
				return GetString (Resolve (value));
			// Theme attribute references (starting with ?) give an empty string rather than being
			// resolved from the theme as Android's inflater does.
			return value.StartsWith ("?") ? "" : Unescape (value);
		}

		internal int GetColor (int id)
		{
			if (frameworkColors.TryGetValue (id, out var fw))
				return ParseColor (fw);
			var name = Require (id, "Color");
			if (Values.TryGetValue ("color/" + name, out var v))
				return ColorValue (v);
			throw NotFound (id);
		}

		internal int ColorValue (string v)
		{
			if (v != null && v.StartsWith ("@"))
				return GetColor (Resolve (v));
			return ParseColor (v);
		}

		internal static int ParseColor (string v)
		{
			var hex = (v ?? "").Trim ().TrimStart ('#');
			if (hex.Length == 3 || hex.Length == 4)
				hex = string.Concat (hex.Select (c => new string (c, 2)));
			if (hex.Length == 6)
				hex = "ff" + hex;
			if (hex.Length != 8 || !uint.TryParse (hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb))
				throw new Java.Lang.IllegalArgumentException ("Unknown color: " + v);
			return unchecked ((int) argb);
		}

		internal bool IsColor (int id) => frameworkColors.ContainsKey (id) || (byId.TryGetValue (id, out var e) && e.kind == "Color");

		// The file of a file-based resource (layout/X.xml, drawable-hdpi/X.png, ...), whatever its case.
		internal string File (string dirKind, string name)
		{
			if (files == null) {
				var f = new Dictionary<string, string> ();
				if (Directory.Exists (Dir))
					foreach (var dir in Directory.GetDirectories (Dir).OrderBy (d => d, StringComparer.Ordinal))
						foreach (var file in Directory.GetFiles (dir).OrderBy (d => d, StringComparer.Ordinal)) {
							// The folder qualifier is dropped and the first file in ordinal folder
							// order wins, so density or locale variants are not chosen by the
							// device configuration as Android does; mipmap is merged into
							// drawable.
							var kind = Path.GetFileName (dir).Split ('-') [0];
							if (kind == "mipmap")
								kind = "drawable";
							var bare = Path.GetFileName (file);
							var key = kind + "/" + bare.Substring (0, bare.IndexOf ('.') < 0 ? bare.Length : bare.IndexOf ('.')).ToLowerInvariant ();
							if (!f.ContainsKey (key))
								f [key] = file;
						}
				files = f;
			}
			return files.TryGetValue (dirKind + "/" + name.ToLowerInvariant (), out var path) ? path : null;
		}

		internal string LayoutFile (int id) => File ("layout", Require (id, "Layout")) ?? throw NotFound (id);

		internal string MenuFile (int id) => File ("menu", Require (id, "Menu")) ?? throw NotFound (id);

		// A drawable resource (a file, a color, or a <drawable> value) by id.
		internal Android.Graphics.Drawables.Drawable GetDrawable (int id)
		{
			if (IsColor (id))
				return new Android.Graphics.Drawables.ColorDrawable (new Android.Graphics.Color (GetColor (id))) { Name = Name (id) };
			if (!byId.TryGetValue (id, out var e) || (e.kind != "Drawable" && e.kind != "Mipmap"))
				throw NotFound (id);
			if (File ("drawable", e.name) != null)
				return new Android.Graphics.Drawables.ResourceDrawable (e.name);
			if (Values.TryGetValue ("drawable/" + e.name, out var v))
				return new Android.Graphics.Drawables.ColorDrawable (new Android.Graphics.Color (ColorValue (v))) { Name = e.name };
			throw NotFound (id);
		}

		internal static string Attr (XElement e, string localName)
		{
			foreach (var a in e.Attributes ())
				if (a.Name.LocalName == localName && a.Name.Namespace != XNamespace.Xmlns)
					return a.Value;
			return null;
		}
	}
}
