/*
 * Shows the store nearest to the device in the given views. It combines the store list from
 * StoreListViewModel with the GPS location. Create starts from the last known GPS fix and
 * subscribes to updates. Update recomputes whenever stores or a new location arrive, and does
 * nothing until both are known.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Widget;
using SELTARIX.Core;
using SELTARIX.Core.ViewModels.StoreViewModels;

namespace SELTARIX.Droid
{
	/// <summary>
	/// Finds the store nearest to the device's location and shows its name and distance.
	/// </summary>
	public class NearestStoreDeterminator : Java.Lang.Object, IStoreListScreen, ILocationListener
	{
		Activity _activity;
		TextView _nameText;
		ProgressBar _progressBar;
		TextView _distanceText;
		List<StoreItemViewModel> _stores;
		Location _location;

		public StoreItemViewModel NearestStore { get; private set; }

		public static NearestStoreDeterminator Create (Activity activity, TextView nameText, ProgressBar progressBar, TextView distanceText)
		{
			var determinator = new NearestStoreDeterminator {
				_activity = activity,
				_nameText = nameText,
				_progressBar = progressBar,
				_distanceText = distanceText
			};
			var manager = (LocationManager)activity.GetSystemService (Context.LocationService);
			determinator._location = manager.GetLastKnownLocation (LocationManager.GpsProvider);
			// Updates come at most every 60000 ms and only after at least 100 m of movement.
			manager.RequestLocationUpdates (LocationManager.GpsProvider, 60000, 100, determinator);
			new StoreListViewModel (determinator).Init ();
			return determinator;
		}

		public void refreshStores (List<StoreItemViewModel> Stores)
		{
			_activity.RunOnUiThread (() => {
				_stores = Stores;
				// Runs on the UI thread because Update writes to the views.
				Update ();
			});
		}

		public void OnLocationChanged (Location location)
		{
			_location = location;
			Update ();
		}

		void Update ()
		{
			// Both are needed, so whichever arrives second produces the first result.
			if (_stores == null || _location == null) {
				return;
			}
			// DistanceBetween writes the distance in metres into distance[0].
			var distance = new float[1];
			var nearest = float.MaxValue;
			foreach (var store in _stores) {
				Location.DistanceBetween (_location.Latitude, _location.Longitude, store.Coordinate.Latitude, store.Coordinate.Longitude, distance);
				// The strict < keeps the first of several stores at the same distance.
				if (distance [0] < nearest) {
					nearest = distance [0];
					NearestStore = store;
				}
			}
			// NearestStore is still null only when no store has been found yet, for example with
			// an empty list.
			if (NearestStore == null) {
				return;
			}
			_nameText.Text = NearestStore.ShopName;
			_distanceText.Text = nearest.GetFormattedDistance ();
			// The progress bar is optional and may be passed as null.
			if (_progressBar != null) {
				_progressBar.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Provider changes are ignored, and the last location stays in use.
		/// </summary>
		public void OnProviderDisabled (string provider)
		{
		}

		public void OnProviderEnabled (string provider)
		{
		}

		public void OnStatusChanged (string provider, Availability status, Bundle extras)
		{
		}
	}
}
