// Plain stand-in of the Android host (Mono.Android etc.) for running the app here, not the real library.
// Graphics, text, util, OS, net, provider, database, preferences and location types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int argb;

		public Color (int argb) { this.argb = argb; }
		public Color (int r, int g, int b) : this (r, g, b, 255) { }
		public Color (int r, int g, int b, int a) { argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff); }

		public byte A => (byte) (argb >> 24);
		public byte R => (byte) (argb >> 16);
		public byte G => (byte) (argb >> 8);
		public byte B => (byte) argb;
		public int ToArgb () => argb;

		public static Color Transparent => new Color (0);
		public static Color White => new Color (unchecked ((int) 0xffffffff));
		public static Color Black => new Color (unchecked ((int) 0xff000000));
		public static implicit operator int (Color color) => color.argb;
		public override string ToString () => "#" + ((uint) argb).ToString ("x8");
	}

	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldItalic = 3,
	}

	// Typefaces are compared by reference (the app's Fonts does), so Create hands back the same object each time.
	public class Typeface : Java.Lang.Object
	{
		static readonly Dictionary<(Typeface, TypefaceStyle), Typeface> styled = new Dictionary<(Typeface, TypefaceStyle), Typeface> ();
		internal readonly string Family;

		Typeface (string family, TypefaceStyle style) { Family = family; Style = style; }

		public static readonly Typeface Default = new Typeface ("default", TypefaceStyle.Normal);
		public static readonly Typeface SansSerif = new Typeface ("sans-serif", TypefaceStyle.Normal);
		public static readonly Typeface Serif = new Typeface ("serif", TypefaceStyle.Normal);
		public static readonly Typeface Monospace = new Typeface ("monospace", TypefaceStyle.Normal);

		public TypefaceStyle Style { get; }

		public static Typeface Create (Typeface family, TypefaceStyle style)
		{
			family ??= Default;
			if (family.Style == style)
				return family;
			lock (styled) {
				if (!styled.TryGetValue ((family, style), out var t))
					styled [(family, style)] = t = new Typeface (family.Family, style);
				return t;
			}
		}

		public static Typeface CreateFromAsset (Android.Content.Res.AssetManager mgr, string path)
		{
			if (!File.Exists (Android.Content.Res.AssetManager.PathOf (path)))
				throw new Java.Lang.RuntimeException ("Font asset not found " + path);
			return new Typeface (path, TypefaceStyle.Normal);
		}
	}

	public class Bitmap : Java.Lang.Object
	{
		public sealed class Config : Java.Lang.Object
		{
			Config () { }
			public static Config Argb8888 { get; } = new Config ();
		}

		public int Width { get; private set; }
		public int Height { get; private set; }

		/// <summary>
		/// Records only the size and allocates no pixels, unlike Android, where CreateBitmap
		/// allocates a pixel buffer; the config argument is ignored.
		/// </summary>
		public static Bitmap CreateBitmap (int width, int height, Config config) => new Bitmap { Width = width, Height = height };
	}

	public class Canvas : Java.Lang.Object
	{
		public Canvas () { }
		/// <summary>
		/// Draws nothing into the bitmap, unlike Android, whose canvas renders into it.
		/// </summary>
		public Canvas (Bitmap bitmap) { }
	}

	[Flags]
	public enum PaintFlags
	{
		AntiAlias = 1,
		FilterBitmap = 2,
	}

	public class Paint : Java.Lang.Object
	{
		public Paint () { }
		public Paint (PaintFlags flags) { Flags = flags; }
		public PaintFlags Flags { get; set; }
		public Color Color { get; set; }
		public Typeface Typeface { get; set; }
		public Typeface SetTypeface (Typeface typeface) => Typeface = typeface;
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		// What the device shows of an image: the resource name, a color or a URL.
		internal virtual string Name { get; set; }
		/// <summary>
		/// Both do nothing here, so bounds are not kept and drawing leaves no pixels, whereas
		/// Android stores the bounds and renders the image.
		/// </summary>
		public void SetBounds (int left, int top, int right, int bottom) { }
		public virtual void Draw (Canvas canvas) { }
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable () { }
		public ColorDrawable (Color color) { Color = color; }
		public Color Color { get; set; }
		internal override string Name { get => base.Name ?? Color.ToString (); set => base.Name = value; }
	}

	internal sealed class ResourceDrawable : Drawable
	{
		internal ResourceDrawable (string name) { Name = name; }
	}
}

namespace Android.Text
{
	public enum SpanTypes
	{
		InclusiveExclusive = 17,
		InclusiveInclusive = 18,
		ExclusiveExclusive = 33,
		ExclusiveInclusive = 34,
	}

	public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
	{
		readonly string text;
		internal readonly List<Java.Lang.Object> Spans = new List<Java.Lang.Object> ();

		public SpannableString (string source) { text = source ?? ""; }
		public SpannableString (Java.Lang.ICharSequence source) : this (source?.ToString ()) { }

		public int Length () => text.Length;

		public void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags)
		{
			if (start < 0 || end > text.Length || start > end)
				throw new IndexOutOfRangeException ("setSpan (" + start + " ... " + end + ") ends beyond length " + text.Length);
			// Only the span object is kept; its start, end and flags are dropped after the range
			// check, whereas Android stores them, and a bad range throws .NET's
			// IndexOutOfRangeException where Android throws IndexOutOfBoundsException.
			Spans.Add (what);
		}

		public override string ToString () => text;
	}

	public class TextPaint : Android.Graphics.Paint
	{
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs (IEnumerable<char> text, int start, int before, int after)
		{
			Text = text;
			Start = start;
			BeforeCount = before;
			AfterCount = after;
		}

		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}
}

namespace Android.Text.Style
{
	public abstract class MetricAffectingSpan : Java.Lang.Object
	{
		public abstract void UpdateDrawState (TextPaint tp);
		public abstract void UpdateMeasureState (TextPaint p);
	}
}

namespace Android.Util
{
	public interface IAttributeSet : IJavaObject
	{
		string GetAttributeValue (string ns, string name);
	}

	// Writes to standard error, which the device keeps apart from its screen.
	public static class Log
	{
		static int Write (string level, string tag, string msg)
		{
			Console.Error.WriteLine (level + "/" + tag + ": " + msg);
			// Returns 0, where Android returns the number of bytes written.
			return 0;
		}

		public static int Verbose (string tag, string msg) => Write ("V", tag, msg);
		public static int Debug (string tag, string msg) => Write ("D", tag, msg);
		public static int Info (string tag, string msg) => Write ("I", tag, msg);
		public static int Warn (string tag, string msg) => Write ("W", tag, msg);
		public static int Error (string tag, string msg) => Write ("E", tag, msg);
	}

	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2,
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		/// <summary>
		/// Fixed values (density 2, 720 by 1280 pixels) take the place of the device's real
		/// metrics.
		/// </summary>
		public float Density { get; set; } = 2f;
		public float ScaledDensity { get; set; } = 2f;
		public int WidthPixels { get; set; } = 720;
		public int HeightPixels { get; set; } = 1280;
	}

	public static class TypedValue
	{
		public static float ApplyDimension (ComplexUnitType unit, float value, DisplayMetrics metrics) =>
			unit == ComplexUnitType.Dip ? value * metrics.Density : unit == ComplexUnitType.Sp ? value * metrics.ScaledDensity : value;
	}
}

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, string> strings = new Dictionary<string, string> ();

		public void PutString (string key, string value) => strings [key] = value;
		public string GetString (string key) => strings.TryGetValue (key, out var value) ? value : null;
	}

	public enum BuildVersionCodes
	{
		Honeycomb = 11,
		IceCreamSandwich = 14,
		JellyBean = 16,
		Kitkat = 19,
		Lollipop = 21,
	}

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>
			/// Always reports KitKat, where Android reports the running device's level.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.Kitkat;
		}
	}

	public interface IBinder : IJavaObject
	{
	}

	public class Binder : Java.Lang.Object, IBinder
	{
	}

	public sealed class Looper : Java.Lang.Object
	{
		Looper () { }
		public static Looper MainLooper { get; } = new Looper ();
	}

	// Handlers post to the one UI thread.
	public class Handler : Java.Lang.Object
	{
		public Handler () { }
		/// <summary>
		/// The looper is ignored: every Handler posts to the host's single queue.
		/// </summary>
		public Handler (Looper looper) { }

		public bool Post (Action action)
		{
			Android.Runtime.Host.Post (action);
			return true;
		}

		public bool Post (Java.Lang.IRunnable r) => Post (r.Run);

		public bool PostDelayed (Action action, long delayMillis)
		{
			if (delayMillis <= 0)
				return Post (action);
			System.Threading.Timer timer = null;
			timer = new System.Threading.Timer (_ => { Post (action); timer.Dispose (); }, null, delayMillis, System.Threading.Timeout.Infinite);
			return true;
		}
	}
}

namespace Android.Net
{
	public abstract class Uri : Java.Lang.Object
	{
		public static Uri Parse (string uriString) => new StringUri (uriString);

		sealed class StringUri : Uri
		{
			readonly string value;
			internal StringUri (string value) { this.value = value ?? ""; }
			public override string ToString () => value;
		}
	}
}

namespace Android.Provider
{
	public static class Settings
	{
		public static class Secure
		{
			public const string AndroidId = "android_id";

			// A stable id per data folder, as a phone keeps its ANDROID_ID.
			public static string GetString (ContentResolver resolver, string name)
			{
				if (name != AndroidId)
					return null;
				var file = Path.Combine (Android.Runtime.Host.DataDir, "android_id");
				lock (typeof (Secure)) {
					if (!File.Exists (file)) {
						Directory.CreateDirectory (Android.Runtime.Host.DataDir);
						File.WriteAllText (file, Guid.NewGuid ().ToString ("N").Substring (0, 16));
					}
					return File.ReadAllText (file).Trim ();
				}
			}
		}
	}
}

namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged () { }
		public virtual void OnInvalidated () { }
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		public static ISharedPreferences GetDefaultSharedPreferences (Context context) =>
			context.GetSharedPreferences (context.PackageName + "_preferences", FileCreationMode.Private);
	}
}

namespace Android.Locations
{
	public enum Availability
	{
		OutOfService = 0,
		TemporarilyUnavailable = 1,
		Available = 2,
	}

	public interface ILocationListener : IJavaObject
	{
		void OnLocationChanged (Location location);
		void OnProviderDisabled (string provider);
		void OnProviderEnabled (string provider);
		void OnStatusChanged (string provider, Availability status, Android.OS.Bundle extras);
	}

	public class Location : Java.Lang.Object
	{
		public Location (string provider) { Provider = provider; }
		public string Provider { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }

		// Great-circle distance in metres (and the initial bearing in degrees when asked).
		public static void DistanceBetween (double startLatitude, double startLongitude, double endLatitude, double endLongitude, float [] results)
		{
			if (results == null || results.Length < 1)
				throw new Java.Lang.IllegalArgumentException ("results is null or has length < 1");
			double rad = Math.PI / 180, p1 = startLatitude * rad, p2 = endLatitude * rad, dl = (endLongitude - startLongitude) * rad;
			double h = Math.Pow (Math.Sin ((p2 - p1) / 2), 2) + Math.Cos (p1) * Math.Cos (p2) * Math.Pow (Math.Sin (dl / 2), 2);
			// Uses the haversine formula on a sphere of mean radius, where Android solves
			// Vincenty's formula on the WGS84 ellipsoid, so results differ slightly; Android also
			// fills a third slot with the final bearing, which is never written here.
			results [0] = (float) (2 * 6371008.8 * Math.Asin (Math.Min (1, Math.Sqrt (h))));
			if (results.Length > 1)
				results [1] = (float) (Math.Atan2 (Math.Sin (dl) * Math.Cos (p2), Math.Cos (p1) * Math.Sin (p2) - Math.Sin (p1) * Math.Cos (p2) * Math.Cos (dl)) / rad);
		}
	}

	public enum Accuracy
	{
		NoRequirement = 0,
		Fine = 1,
		Coarse = 2,
	}

	public class Criteria : Java.Lang.Object
	{
		public Accuracy Accuracy { get; set; }
	}

	// The location comes from the device (its "location" command); listeners hear of it on the UI thread.
	public class LocationManager : Java.Lang.Object
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";
		internal static readonly LocationManager Instance = new LocationManager ();
		static Location current;
		static readonly List<ILocationListener> listeners = new List<ILocationListener> ();
		static readonly List<ILocationListener> single = new List<ILocationListener> ();
		internal static event Action<Location> Changed;

		LocationManager () { }

		static Location At (string provider) => current == null ? null
			: new Location (provider) { Latitude = current.Latitude, Longitude = current.Longitude };

		/// <summary>
		/// minTime and minDistance are ignored here, unlike Android, which throttles updates by
		/// them.
		/// </summary>
		public void RequestLocationUpdates (string provider, long minTime, float minDistance, ILocationListener listener)
		{
			lock (listeners)
				if (!listeners.Contains (listener))
					listeners.Add (listener);
			var fix = At (provider);
			if (fix != null)
				Android.Runtime.Host.Post (() => listener.OnLocationChanged (fix));
		}

		public void RequestSingleUpdate (string provider, ILocationListener listener, Android.OS.Looper looper)
		{
			var fix = At (provider);
			if (fix != null)
				Android.Runtime.Host.Post (() => listener.OnLocationChanged (fix));
			else
				lock (listeners) single.Add (listener);
		}

		public void RemoveUpdates (ILocationListener listener)
		{
			lock (listeners) {
				listeners.Remove (listener);
				single.Remove (listener);
			}
		}

		public Location GetLastKnownLocation (string provider) => At (provider);
		/// <summary>
		/// Always gps and always enabled, whatever the criteria or the device settings, unlike
		/// Android.
		/// </summary>
		public string GetBestProvider (Criteria criteria, bool enabledOnly) => GpsProvider;
		public bool IsProviderEnabled (string provider) => true;

		internal static Location Current => current;

		internal static void SetDeviceLocation (double latitude, double longitude)
		{
			current = new Location (GpsProvider) { Latitude = latitude, Longitude = longitude };
			List<ILocationListener> all;
			lock (listeners) {
				all = listeners.Concat (single).ToList ();
				single.Clear ();
			}
			foreach (var l in all) {
				var fix = At (GpsProvider);
				Android.Runtime.Host.Post (() => l.OnLocationChanged (fix));
			}
			var c = Changed;
			if (c != null)
				Android.Runtime.Host.Post (() => c (At (GpsProvider)));
		}
	}
}
