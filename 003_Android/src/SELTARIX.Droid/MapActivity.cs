/*
 * Shows stores as markers on a map and lets the user open a store or start a search. OnCreate adds
 * the map fragment. OnResume sets the map up once and then either shows all stores or only the
 * store whose id came in the intent. When the cached list is empty, StoreListViewModel loads it
 * and calls refreshStores back through IStoreListScreen. refreshStores records each marker id
 * against its store in _stores, which the info-window click uses to open StoreActivity. The first
 * user location and the store markers together trigger ZoomCamera, whichever arrives second.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using SELTARIX.Core.ViewModels.StoreViewModels;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using SELTARIX.Core;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Content;
using Android.Graphics;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Locations;
using Android.Runtime;
using Android.Views.InputMethods;
namespace SELTARIX.Droid
{
	[Activity(Label = "@string/map_label", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	[IndexedViews("Map")]
	[MetaData ("android.app.default_searchable", Value = "vd.droid.MapSearchActivity")]
	/// <summary>
	/// Karten activity.
	/// </summary>
	public class MapActivity : ActionBarActivity, IStoreListScreen
	{
		/// <summary>
		/// Intent extra key for the id of a single store to show; 0 or absent means show all
		/// stores.
		/// </summary>
		public const string STORE_ID = "StoreId";

		private SupportMapFragment _mapFragment;

		private ProgressDialog _dialog;
		private LatLng _userLocation;
		private bool _centeredOnUser;
		private bool _initialised;
		/// <summary>
		/// Maps each marker id to its store, filled in refreshStores and read on info-window
		/// clicks; 256 is only the initial capacity.
		/// </summary>
		private Dictionary<string, StoreItemViewModel> _stores = new Dictionary<string, StoreItemViewModel>(256);

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.Map);
			Utility.AutoWireViews(this);

			Utility.ConfigureActionBar(this, true);

			var title = GetString(Resource.String.map_title);
			SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, title);

			_mapFragment = new SupportMapFragment();
			var transaction = SupportFragmentManager.BeginTransaction();
			transaction.Add(Resource.Id.map, _mapFragment);
			transaction.Commit();
		}

		protected override void OnResume()
		{
			base.OnResume();
			// the map keeps its markers and handlers when the screen comes back
			if (_initialised) return;
			// The map is read here, after the add transaction committed in OnCreate, rather than
			// in OnCreate itself.
			_initialised = true;

			var map = _mapFragment.Map;
			map.MyLocationEnabled = true;
			// The camera starts at a fixed point at zoom level 7 until the user's location or the
			// stores move it.
			map.MoveCamera (CameraUpdateFactory.NewLatLngZoom (new LatLng (52.3, 5.3)  , 7));
			map.MyLocationChange += (sender, e) =>
			{
				_userLocation = new LatLng(e.P0.Latitude, e.P0.Longitude);

				// Only center on the user's first location report
				if (!_centeredOnUser)
				{
					_centeredOnUser = true;

					if (_stores.Count > 0)
						this.ZoomCamera();
					else 
                        map.MoveCamera(CameraUpdateFactory.NewLatLng(_userLocation));
				}
			};

			// Looks up the store by the clicked marker's id; markers are only added in
			// refreshStores, which records each id it creates.
			map.InfoWindowClick += (sender, e) => StoreActivity.Start(this, _stores[e.P0.Id]); 

			var storeId = Intent.GetIntExtra(STORE_ID, 0);

			// Normale flow
			if (storeId == 0)
			{
				var list = DataSingleton.StoresList.storeList;

				// Opslag lijst is NULL
				if (list == null || list.Count == 0)
				{
					// The dialog stays up until refreshStores dismisses it, once the asynchronous
					// load hands back its list.
					_dialog = Utility.ShowStyledProgressDialog(this, "", GetString(Resource.String.txt_map_progresstext), false);
					new SELTARIX.Core.ViewModels.StoreViewModels.StoreListViewModel(this).AsyncLoad();
				}
				else
				{
					refreshStores(list);
				}
			}
			else
			{
				// In the single-store case the store is taken from the already loaded list, and it
				// becomes both the title and the only marker.
				var store = DataSingleton.StoresList.storeList.SingleOrDefault (s => s.Id == storeId);

				SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, store.ShopName);

				refreshStores(new List<StoreItemViewModel>{store});
			}
		}

		public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.map_options, menu);

			var searchManager = (SearchManager)GetSystemService(Context.SearchService);
			var searchItem = menu.FindItem(Resource.Id.search);
			var searchView = MenuItemCompat.GetActionView(searchItem).JavaCast<Android.Support.V7.Widget.SearchView>();
			// The search view submits to MapSearchActivity through the searchable info registered
			// for that activity.
			var searchableInfo = searchManager.GetSearchableInfo(new ComponentName(BaseContext, Java.Lang.Class.FromType(typeof(MapSearchActivity))));

			searchView.SetSearchableInfo(searchableInfo);
			searchView.QueryTextSubmit += (sender, args) =>
			{
				var inputManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
				inputManager.HideSoftInputFromWindow(searchView.WindowToken, HideSoftInputFlags.None);

				if (searchItem != null)
					searchItem.CollapseActionView();

				// Leaving Handled false lets the search view carry on with its default submit,
				// which launches the searchable activity.
				args.Handled = false;
			};

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Android.Resource.Id.Home:
					Finish();
					return true;
				case Resource.Id.search:
					return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Frames the camera around the user and the nearest store. Location.DistanceBetween writes
		/// metres into distance[0]. The bounds are the user's position plus or minus twice the
		/// latitude and longitude gaps. For example, a user at (52.0, 5.0) with the nearest store
		/// at (52.1, 5.2) gives gaps of 0.1 and 0.2 and bounds from (51.8, 4.6) to (52.2, 5.4).
		/// With no stores the camera does not move.
		/// </summary>
		private void ZoomCamera()
		{
			// Find the nearest store to the user
			StoreItemViewModel nearest = null;
			float minDistance = float.MaxValue;

			foreach (var store in _stores.Values)
			{
				float[] distance = new float[1];
				Location.DistanceBetween(store.Coordinate.Latitude, store.Coordinate.Longitude, _userLocation.Latitude, _userLocation.Longitude, distance);

				if (minDistance > distance[0])
				{
					minDistance = distance[0];
					nearest = store;
				}
			}

			if (nearest == null)
				return;

			double deltaLatitude = Math.Abs (nearest.Coordinate.Latitude - _userLocation.Latitude);
			double deltaLongitude = Math.Abs (nearest.Coordinate.Longitude - _userLocation.Longitude);

			LatLng southWest = new LatLng (_userLocation.Latitude - 2 * deltaLatitude, _userLocation.Longitude - 2 * deltaLongitude);
			LatLng northEast = new LatLng (_userLocation.Latitude + 2 * deltaLatitude, _userLocation.Longitude + 2 * deltaLongitude);
			LatLngBounds bounds = new LatLngBounds (southWest, northEast);

			_mapFragment.Map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, 0));
		}

		private Bitmap getMarker(StoreItemViewModel.TypeShop oType)
		{
			// The pin is 26 by 38 dp, converted to pixels for the device's screen density.
			var width = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 26, Resources.DisplayMetrics);
			var height = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 38, Resources.DisplayMetrics);
			var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);

			using (var canvas = new Canvas(bitmap))
			{
				using (var paint = new Paint(PaintFlags.AntiAlias))
				{
					paint.Color = oType == StoreItemViewModel.TypeShop.VD ? Resources.GetColor(Resource.Color.vg1) : Resources.GetColor(Resource.Color.red);

					// Type VD gets the blue pin; every other type gets the red pin.
					using (var drawable = oType == StoreItemViewModel.TypeShop.VD ? Resources.GetDrawable(Resource.Drawable.icn_pin_blue) : Resources.GetDrawable(Resource.Drawable.icn_pin_red))
					{
						drawable.SetBounds(0, 0, width, height);
						drawable.Draw(canvas);
					}
				}
			}

			return bitmap;
		}

		/// <summary>
		/// Called by this activity and as the IStoreListScreen callback, possibly from a background
		/// thread, so all map work is posted to the UI thread. Both marker icons are built once per
		/// call and shared by all markers.
		/// </summary>
		public void refreshStores(List<StoreItemViewModel> stores)
		{
			RunOnUiThread(() =>
				{
					var vdIcon = BitmapDescriptorFactory.FromBitmap(getMarker(StoreItemViewModel.TypeShop.VD));
					var dalroTroIcon = BitmapDescriptorFactory.FromBitmap(getMarker(StoreItemViewModel.TypeShop.DalroTro));
					var map = _mapFragment.Map;

					foreach (var store in stores)
					{
						var options = new MarkerOptions();
						options.SetPosition(new LatLng(store.Coordinate.Latitude, store.Coordinate.Longitude));
						options.SetTitle(store.ShopName);
						options.InvokeIcon(store.Type == StoreItemViewModel.TypeShop.VD ? vdIcon : dalroTroIcon);

						var marker = map.AddMarker(options);
						// Earlier entries are kept, so each call adds markers on top of the ones
						// already on the map.
						_stores[marker.Id] = store;
					}

					// Zooms only if a location has already arrived; otherwise the first location
					// report does the zoom.
					if (_userLocation != null)
						ZoomCamera();

					if (_dialog != null)
						_dialog.Dismiss();
				});
		}
	}
}
