// Plain stand-in of the Android host (Mono.Android etc.) for running the app here, not the real library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string SearchService = "search";
		public const string InputMethodService = "input_method";
		public const string LocationService = "location";

		static readonly Resources resources = new Resources ();
		static readonly AssetManager assets = new AssetManager ();
		static readonly ContentResolver resolver = new ContentResolver ();

		public virtual Resources Resources => resources;
		public virtual AssetManager Assets => assets;
		public virtual ContentResolver ContentResolver => resolver;
		public virtual string PackageName => Host.PackageName ();
		public virtual Context ApplicationContext => Host.App;

		public string GetString (int resId) => Resources.GetString (resId);

		/// <summary>
		/// The mode argument is ignored here and every caller gets the same shared instance for a
		/// name. Android applies the mode it is given.
		/// </summary>
		public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode) => SharedPreferences.Get (name);

		/// <summary>
		/// Only the search, input-method and location names give a service here, and any other name
		/// gives null; Android also returns its other system services, such as connectivity or the
		/// window manager.
		/// </summary>
		public virtual Java.Lang.Object GetSystemService (string name)
		{
			switch (name) {
			case SearchService: return new Android.App.SearchManager ();
			case InputMethodService: return Android.Views.InputMethods.InputMethodManager.Instance;
			case LocationService: return Android.Locations.LocationManager.Instance;
			default: return null;
			}
		}

		public virtual void StartActivity (Intent intent) => Host.RequestStart (intent, null, -1);

		public void StartActivity (Type type) => StartActivity (new Intent (this, type));
	}

	public class ContextWrapper : Context
	{
		readonly Context baseContext;

		public ContextWrapper (Context @base)
		{
			baseContext = @base;
		}

		public Context BaseContext => baseContext ?? Host.App;
	}

	internal static class ContextExtensions
	{
		internal static Android.App.Activity OwnerActivity (this Context context)
		{
			for (int i = 0; i < 8 && context != null; i++) {
				if (context is Android.App.Activity a)
					return a;
				if (context is ContextWrapper w && w.BaseContext != context)
					context = w.BaseContext;
				else
					break;
			}
			return Host.Top;
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		NoHistory = 0x40000000,
		SingleTop = 0x20000000,
		NewTask = 0x10000000,
		ClearTop = 0x04000000,
		ClearTask = 0x00008000,
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionSearch = "android.intent.action.SEARCH";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionMain = "android.intent.action.MAIN";
		readonly Dictionary<string, object> extras = new Dictionary<string, object> ();

		public Intent () { }
		public Intent (string action) { Action = action; }
		public Intent (Context packageContext, Type type) { ComponentType = type; }
		public Intent (string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		public Intent (string action, Android.Net.Uri uri, Context packageContext, Type type) { Action = action; Data = uri; ComponentType = type; }

		internal Type ComponentType { get; set; }
		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public ActivityFlags Flags { get; set; }
		public ComponentName Component => ComponentType == null ? null : new ComponentName (ComponentType);

		public Intent AddFlags (ActivityFlags flags) { Flags |= flags; return this; }

		public Intent PutExtra (string name, string value) { extras [name] = value; return this; }
		public Intent PutExtra (string name, int value) { extras [name] = value; return this; }
		public Intent PutExtra (string name, bool value) { extras [name] = value; return this; }

		public string GetStringExtra (string name) => extras.TryGetValue (name, out var v) ? v as string : null;
		public int GetIntExtra (string name, int defaultValue) => extras.TryGetValue (name, out var v) && v is int i ? i : defaultValue;
		public bool GetBooleanExtra (string name, bool defaultValue) => extras.TryGetValue (name, out var v) && v is bool b ? b : defaultValue;

		public override string ToString () => "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "")
			+ (ComponentType != null ? "cmp=" + ComponentType.Name + " " : "") + "}";
	}

	public class ComponentName : Java.Lang.Object
	{
		internal readonly Type Type;
		internal ComponentName (Type type) { Type = type; }
		public ComponentName (Context pkg, Java.Lang.Class cls) : this (cls.Type) { }
		public string ClassName => Type?.FullName;
	}

	public class ContentResolver : Java.Lang.Object
	{
	}

	public enum FileCreationMode
	{
		Private = 0,
	}

	public interface ISharedPreferences : IJavaObject
	{
		bool Contains (string key);
		ISharedPreferencesEditor Edit ();
		string GetString (string key, string defValue);
	}

	public interface ISharedPreferencesEditor : IJavaObject
	{
		ISharedPreferencesEditor PutString (string key, string value);
		ISharedPreferencesEditor Remove (string key);
		bool Commit ();
		void Apply ();
	}

	// Kept as Android keeps them: DATA/shared_prefs/<name>.xml.
	internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> all = new Dictionary<string, SharedPreferences> ();
		readonly string file;
		readonly Dictionary<string, string> map = new Dictionary<string, string> ();

		SharedPreferences (string name)
		{
			file = Path.Combine (Host.DataDir, "shared_prefs", name + ".xml");
			if (System.IO.File.Exists (file))
				foreach (var e in XDocument.Load (file).Root.Elements ("string"))
					map [(string) e.Attribute ("name")] = e.Value;
		}

		internal static SharedPreferences Get (string name)
		{
			lock (all) {
				if (!all.TryGetValue (name ?? "", out var p))
					all [name ?? ""] = p = new SharedPreferences (name);
				return p;
			}
		}

		public bool Contains (string key) { lock (map) return map.ContainsKey (key); }
		public ISharedPreferencesEditor Edit () => new Editor (this);
		public string GetString (string key, string defValue) { lock (map) return map.TryGetValue (key, out var v) ? v : defValue; }

		void Save ()
		{
			Directory.CreateDirectory (Path.GetDirectoryName (file));
			new XDocument (new XElement ("map", map.OrderBy (k => k.Key, StringComparer.Ordinal)
				.Select (kv => new XElement ("string", new XAttribute ("name", kv.Key), kv.Value)))).Save (file);
		}

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences prefs;
			readonly List<(string key, string value)> changes = new List<(string, string)> ();
			internal Editor (SharedPreferences prefs) { this.prefs = prefs; }
			public ISharedPreferencesEditor PutString (string key, string value) { changes.Add ((key, value)); return this; }
			public ISharedPreferencesEditor Remove (string key) => PutString (key, null);
			/// <summary>
			/// Apply writes the file synchronously here, just like Commit; on Android, Apply
			/// updates memory at once and writes to disk in the background.
			/// </summary>
			public void Apply () => Commit ();
			public bool Commit ()
			{
				lock (prefs.map) {
					foreach (var (key, value) in changes)
						if (value == null) prefs.map.Remove (key); else prefs.map [key] = value;
					changes.Clear ();
					prefs.Save ();
				}
				// Always true: a failed write throws out of Save instead, where Android's commit
				// returns false.
				return true;
			}
		}
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive (Context context, Intent intent);
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public string Permission { get; set; }
		public string Name { get; set; }
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		Sensor = 4,
	}

	public enum LaunchMode
	{
		Multiple = 0,
		SingleTop = 1,
		SingleTask = 2,
		SingleInstance = 3,
	}
}

namespace Android.Content.Res
{
	public class Resources : Java.Lang.Object
	{
		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException () { }
			public NotFoundException (string name) : base (name) { }
		}

		static readonly Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics ();

		public Android.Util.DisplayMetrics DisplayMetrics => metrics;
		public string GetString (int id) => Host.Res.GetString (id);
		public Android.Graphics.Color GetColor (int id) => new Android.Graphics.Color (Host.Res.GetColor (id));
		public Android.Graphics.Drawables.Drawable GetDrawable (int id) => Host.Res.GetDrawable (id);
	}

	public class AssetManager : Java.Lang.Object
	{
		internal static string PathOf (string path) => System.IO.Path.Combine (Host.Res.AssetsDir, path ?? "");

		public Stream Open (string fileName)
		{
			var file = PathOf (fileName);
			if (!System.IO.File.Exists (file))
				throw new Java.IO.FileNotFoundException (fileName);
			return System.IO.File.OpenRead (file);
		}

	}
}
