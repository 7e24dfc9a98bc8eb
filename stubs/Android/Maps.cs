// Plain stand-in of Google Maps (Android.Gms.Maps), ZXing.Net.Mobile's scanner fragment, Gcm.Client and
// UrlImageViewHelper for running the app here, not the real libraries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Maps
{
	public class SupportMapFragment : Android.Support.V4.App.Fragment
	{
		readonly GoogleMap map = new GoogleMap ();

		public GoogleMap Map => map;

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => new MapView (inflater.Context, map);
	}

	// The map on screen: its camera and its markers, numbered as the device's "marker" command counts them.
	public class MapView : FrameLayout
	{
		internal readonly GoogleMap Map;
		internal MapView (Context context, GoogleMap map) : base (context) { Map = map; }

		internal override string Describe ()
		{
			var c = Map.Camera;
			var s = "camera=" + (c == null ? "none" : F (c.Latitude) + "," + F (c.Longitude) + " zoom=" + F (Map.Zoom)) + " markers=" + Map.Markers.Count;
			if (Map.MyLocationEnabled && Android.Locations.LocationManager.Current != null)
				s += " me=" + F (Android.Locations.LocationManager.Current.Latitude) + "," + F (Android.Locations.LocationManager.Current.Longitude);
			for (int i = 0; i < Map.Markers.Count; i++)
				s += "\n[" + i + "] marker \"" + Map.Markers [i].Title + "\" " + F (Map.Markers [i].Position.Latitude) + "," + F (Map.Markers [i].Position.Longitude);
			return s;
		}

		static string F (double d) => Math.Round (d, 5).ToString (CultureInfo.InvariantCulture);
	}

	public sealed class GoogleMap : Java.Lang.Object
	{
		internal readonly List<Marker> Markers = new List<Marker> ();
		internal LatLng Camera;
		internal float Zoom;
		bool myLocation;

		internal GoogleMap ()
		{
			Android.Locations.LocationManager.Changed += l => {
				if (myLocation)
					MyLocationChange?.Invoke (this, new MyLocationChangeEventArgs (l));
			};
		}

		public bool MyLocationEnabled {
			get => myLocation;
			set {
				myLocation = value;
				var fix = Android.Locations.LocationManager.Instance.GetLastKnownLocation (Android.Locations.LocationManager.GpsProvider);
				if (value && fix != null)
					Host.Post (() => MyLocationChange?.Invoke (this, new MyLocationChangeEventArgs (fix)));
			}
		}

		public class MyLocationChangeEventArgs : EventArgs
		{
			public MyLocationChangeEventArgs (Android.Locations.Location p0) { P0 = p0; }
			public Android.Locations.Location P0 { get; }
		}

		public class InfoWindowClickEventArgs : EventArgs
		{
			public InfoWindowClickEventArgs (Marker p0) { P0 = p0; }
			public Marker P0 { get; }
		}

		public event EventHandler<MyLocationChangeEventArgs> MyLocationChange;
		public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;

		public void MoveCamera (CameraUpdate update)
		{
			Camera = update.Target ?? Camera;
			Zoom = update.Zoom ?? Zoom;
		}

		/// <summary>
		/// Moves at once with no animation, unlike the real map, which animates the camera over
		/// time.
		/// </summary>
		public void AnimateCamera (CameraUpdate update) => MoveCamera (update);

		public Marker AddMarker (MarkerOptions options)
		{
			var m = new Marker ("m" + Markers.Count, options);
			Markers.Add (m);
			return m;
		}

		internal void TapInfoWindow (int n) => InfoWindowClick?.Invoke (this, new InfoWindowClickEventArgs (Markers [n]));
	}

	public sealed class CameraUpdate : Java.Lang.Object
	{
		internal LatLng Target;
		internal float? Zoom;
	}

	public static class CameraUpdateFactory
	{
		public static CameraUpdate NewLatLng (LatLng latLng) => new CameraUpdate { Target = latLng };
		public static CameraUpdate NewLatLngZoom (LatLng latLng, float zoom) => new CameraUpdate { Target = latLng, Zoom = zoom };

		public static CameraUpdate NewLatLngBounds (LatLngBounds bounds, int padding)
		{
			// The padding and the view size are ignored, unlike the real call: the zoom is
			// log2(360 / widest span in degrees), kept within 2..21 and rounded to one decimal, so
			// a 1-degree span gives log2(360) ≈ 8.49, or 8.5.
			double span = Math.Max (Math.Abs (bounds.Northeast.Latitude - bounds.Southwest.Latitude), Math.Abs (bounds.Northeast.Longitude - bounds.Southwest.Longitude));
			return new CameraUpdate {
				Target = new LatLng ((bounds.Northeast.Latitude + bounds.Southwest.Latitude) / 2, (bounds.Northeast.Longitude + bounds.Southwest.Longitude) / 2),
				Zoom = (float) Math.Round (Math.Max (2, Math.Min (21, Math.Log (360 / Math.Max (span, 1e-6), 2))), 1),
			};
		}
	}
}

namespace Android.Gms.Maps.Model
{
	public class LatLng : Java.Lang.Object
	{
		public LatLng (double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
		public double Latitude { get; }
		public double Longitude { get; }
	}

	public class LatLngBounds : Java.Lang.Object
	{
		public LatLngBounds (LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
		public LatLng Southwest { get; }
		public LatLng Northeast { get; }
	}

	public class BitmapDescriptor : Java.Lang.Object
	{
		internal BitmapDescriptor () { }
	}

	public static class BitmapDescriptorFactory
	{
		public static BitmapDescriptor FromBitmap (Android.Graphics.Bitmap image) => new BitmapDescriptor ();
	}

	public class MarkerOptions : Java.Lang.Object
	{
		internal LatLng Position;
		internal string Title;
		public MarkerOptions SetPosition (LatLng position) { Position = position; return this; }
		public MarkerOptions SetTitle (string title) { Title = title; return this; }
		/// <summary>
		/// The icon is dropped, so markers here keep only position and title.
		/// </summary>
		public MarkerOptions InvokeIcon (BitmapDescriptor icon) => this;
	}

	public sealed class Marker : Java.Lang.Object
	{
		internal Marker (string id, MarkerOptions o) { Id = id; Position = o.Position; Title = o.Title; }
		public string Id { get; }
		public LatLng Position { get; }
		public string Title { get; }
	}
}

namespace ZXing.Mobile
{
	public class MobileBarcodeScanningOptions
	{
		public List<ZXing.BarcodeFormat> PossibleFormats { get; set; }
	}

	// The camera is the device: its "scan" command hands the typed code to the callback, from a worker thread as the camera would.
	public class ZXingScannerFragment : Android.Support.V4.App.Fragment
	{
		readonly Action<ZXing.Result> callback;

		public ZXingScannerFragment (Action<ZXing.Result> scanResultCallback, MobileBarcodeScanningOptions options)
		{
			callback = scanResultCallback;
			ScanningOptions = options;
		}

		public bool UseCustomView { get; set; }
		public View CustomOverlayView { get; set; }
		public MobileBarcodeScanningOptions ScanningOptions { get; set; }

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var frame = new FrameLayout (inflater.Context);
			frame.AddView (new ScannerSurface (inflater.Context));
			if (UseCustomView && CustomOverlayView != null) {
				(CustomOverlayView.Parent as ViewGroup)?.RemoveView (CustomOverlayView);
				frame.AddView (CustomOverlayView);
			}
			return frame;
		}

		internal bool Scan (string code)
		{
			var c = callback;
			if (c == null || !IsResumed)
				return false;
			// The format comes from the typed text alone and ScanningOptions is never read: 13
			// digits give EAN_13, 8 give EAN_8, anything else CODE_128.
			var format = code.Length == 13 && code.All (char.IsDigit) ? ZXing.BarcodeFormat.EAN_13
				: code.Length == 8 && code.All (char.IsDigit) ? ZXing.BarcodeFormat.EAN_8 : ZXing.BarcodeFormat.CODE_128;
			Host.RunBackground (() => c (new ZXing.Result (code, null, null, format)));
			return true;
		}

		sealed class ScannerSurface : View
		{
			internal ScannerSurface (Context context) : base (context) { }
			internal override string Describe () => "camera scanning";
		}
	}
}

namespace Gcm.Client
{
	public static class Constants
	{
		public const string INTENT_FROM_GCM_MESSAGE = "com.google.android.c2dm.intent.RECEIVE";
		public const string PERMISSION_GCM_INTENTS = "com.google.android.c2dm.permission.SEND";
	}

	// Stands in for the GCM service: registration ids and messages go to the app's GcmServiceBase subclass,
	// the one its GcmBroadcastReceiverBase<T> subclass names.
	public static class GcmClient
	{
		static GcmServiceBase service;

		/// <summary>
		/// Both checks do nothing here, where the real client throws when the device or the
		/// manifest cannot use GCM.
		/// </summary>
		public static void CheckDevice (Context context) { }
		public static void CheckManifest (Context context) { }

		public static void Register (Context context, params string [] senderIds)
		{
			var s = Service (context);
			// No request goes out and the sender ids are ignored: a fresh "gcm-" id from a new
			// GUID reaches OnRegistered on a worker thread.
			Host.RunBackground (() => s.Registered ("gcm-" + Guid.NewGuid ().ToString ("N")));
		}

		internal static void Deliver (string message)
		{
			var s = Service (null);
			var intent = new Intent (Constants.INTENT_FROM_GCM_MESSAGE).PutExtra ("message", message);
			Host.RunBackground (() => s.Message (intent));
		}

		static GcmServiceBase Service (Context context)
		{
			if (service != null)
				return service;
			var receiver = new [] { context?.GetType ().Assembly, Host.AppAssembly }.Concat (AppDomain.CurrentDomain.GetAssemblies ())
				.Where (a => a != null && !a.IsDynamic).Distinct ()
				.SelectMany (a => { try { return a.GetTypes (); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where (t => t != null).ToArray (); } })
				.FirstOrDefault (t => !t.IsAbstract && t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition () == typeof (GcmBroadcastReceiverBase<>))
				?? throw new Java.Lang.IllegalStateException ("No GcmBroadcastReceiverBase<T> subclass in the app");
			return service = (GcmServiceBase) Activator.CreateInstance (receiver.BaseType.GetGenericArguments () [0]);
		}
	}

	public abstract class GcmBroadcastReceiverBase<TIntentService> : BroadcastReceiver where TIntentService : GcmServiceBase
	{
		/// <summary>
		/// Does nothing here; the real receiver hands the intent on to the service.
		/// </summary>
		public override void OnReceive (Context context, Intent intent) { }
	}

	public abstract class GcmServiceBase : IntentService
	{
		protected GcmServiceBase (params string [] senderIds) { SenderIds = senderIds; }

		public string [] SenderIds { get; }

		protected abstract void OnMessage (Context context, Intent intent);
		protected abstract void OnError (Context context, string errorId);
		protected abstract void OnRegistered (Context context, string registrationId);
		protected abstract void OnUnRegistered (Context context, string registrationId);
		protected virtual bool OnRecoverableError (Context context, string errorId) => true;
		protected virtual void OnDeletedMessages (Context context, int total) { }

		protected override void OnHandleIntent (Intent intent)
		{
			// Only message intents are dispatched; registration, error and deleted-messages
			// intents that the real service sorts out never reach the other callbacks here.
			if (intent.Action == Constants.INTENT_FROM_GCM_MESSAGE)
				OnMessage (this, intent);
		}

		internal void Registered (string id) => OnRegistered (this, id);
		internal void Message (Intent intent) => OnHandleIntent (intent);
	}
}

namespace UrlImageViewHelper
{
	public interface IUrlImageViewCallback
	{
		void OnLoaded (ImageView imageView, Drawable loadedDrawable, string url, bool loadedFromCache);
	}

	// Nothing is downloaded: the view shows the URL it was given, and the callback hears of it as loaded.
	public static class ExtensionMethods
	{
		public static void SetUrlDrawable (this ImageView imageView, string url) => Set (imageView, url, null, null);
		public static void SetUrlDrawable (this ImageView imageView, string url, int defaultResource) => Set (imageView, url, Host.Res.GetDrawable (defaultResource), null);
		public static void SetUrlDrawable (this ImageView imageView, string url, Drawable defaultDrawable, long cacheDurationMs, IUrlImageViewCallback callback) => Set (imageView, url, defaultDrawable, callback);

		static void Set (ImageView view, string url, Drawable defaultDrawable, IUrlImageViewCallback callback)
		{
			view.SetImageDrawable (defaultDrawable);
			if (string.IsNullOrEmpty (url))
				return;
			var loaded = new ResourceDrawable (url);
			Host.Post (() => {
				view.SetImageDrawable (loaded);
				callback?.OnLoaded (view, loaded, url, false);
			});
		}
	}
}
