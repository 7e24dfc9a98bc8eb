/*
 * Shows one store's details. It starts with the name from the intent and a progress dialog, loads
 * full details through StoreDetailViewModel, and fills in the address, a weekly hours grid and the
 * brands once refreshStoreDetail receives them. For directions it requests one location fix from
 * both GPS and network; the first fix opens a maps URL from there to the store. The bottom menu
 * stays invisible until UpdateUI, which keeps the map and directions actions, both of which read
 * _storeDetail, out of reach before it is set.
 */
using System;
using SELTARIX.Core.ViewModels;
using SELTARIX.Core.ViewModels.StoreViewModels;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Support.V7.Widget;
using Android.Widget;
using Rallara.Android.Graphics;
using Android.Content;
using Android.Support.V7.App;
using Android.Locations;
using Android.App;
using Android.Content.PM;
using Rallara.StoreLocator.DataExport.v15;
using SELTARIX.Core.Helpers;
using Android.Net;
using System.Globalization;
using Java.Lang;
using GridLayout = Android.Support.V7.Widget.GridLayout;

namespace SELTARIX.Droid
{
	[Activity (Label = "", ScreenOrientation = ScreenOrientation.Portrait)]	
	[IndexedViews("Store")]
	public class StoreActivity : ActionBarActivity, ILocationListener, IStoreDetailScreen
	{
		/// <summary>
		/// Intent extra keys, shared by Start, OnCreate and the MapActivity intent.
		/// </summary>
		const string STORE_ID = "StoreId";
		const string STORE_NAME = "StoreName";

		/// <summary>
		/// Monday-first display order. UpdateUI maps index i to DayOfWeek (i + 1) % 7.
		/// </summary>
		static string[] WEEKDAY_NAMES = { "Maandag", "Dinsdag", "Woensdag", "Donderdag", "Vrijdag", "Zaterdag", "Zondag" };

		ViewGroup _rootView;
		ViewGroup _bottomMenu;
		GridLayout _shoppingHoursGrid;
		GridLayout _brandsGrid;
		TextView _nameText;
		TextView _addressText;
		TextView _cityText;
		TextView _showOnMapText;
		TextView _showDirectionsText;
		TextView _BrandsText;

		StoreDetail _storeDetail;

		ProgressDialog _dialog;
		Android.Locations.Location _location;
        string strTitle;

        /// <summary>
        /// Packs the store id and name into the intent that OnCreate reads back.
        /// </summary>
        public static void Start (Activity activity, StoreItemViewModel store) {
			var intent = new Intent (activity, typeof(StoreActivity));
			intent.PutExtra (STORE_ID, store.Id);
			intent.PutExtra (STORE_NAME, store.ShopName);
			activity.StartActivity (intent);
		}

		protected override void OnCreate (Android.OS.Bundle bundle)
		{

			base.OnCreate (bundle);
			SetContentView(Resource.Layout.activity_store);
			Utility.AutoWireViews (this);
			Fonts.ApplyCustomFonts (_rootView);

			Utility.ConfigureActionBar(this, true);

            strTitle = Intent.GetStringExtra(STORE_NAME);

            SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, strTitle);

			_dialog = Utility.ShowStyledProgressDialog (this, "", GetString (Resource.String.progress_dialog_title_store), false);
			// A missing id extra yields 0. The screen is passed to the view model as its
			// IStoreDetailScreen, and the dialog shown above is dismissed in refreshStoreDetail.
			new StoreDetailViewModel (this).AsyncLoad (Intent.GetIntExtra (STORE_ID, 0));

			// Only the intent's name is known at this point, so address and city stay hidden until
			// the details arrive.
			_nameText.Text = Intent.GetStringExtra (STORE_NAME);
			_addressText.Visibility = ViewStates.Gone;
			_cityText.Visibility = ViewStates.Gone;
			_bottomMenu.Visibility = ViewStates.Invisible;

			_showOnMapText.Click += (object sender, EventArgs e) => {
				var intent = new Intent (this, typeof(MapActivity));
				intent.PutExtra (STORE_ID, _storeDetail.Id);
				StartActivity (intent);
			};

			_showDirectionsText.Click += (object sender, EventArgs e) => {
				// Clearing the last fix lets the first fix of this request through
				// OnLocationChanged. That fix also dismisses this new dialog.
				_location = null;
				_dialog = Utility.ShowStyledProgressDialog (this, "", GetString (Resource.String.progress_dialog_title_location), false);

				var manager = (LocationManager)GetSystemService (LocationService);

				// Both providers are asked, and whichever answers first wins.
				manager.RequestSingleUpdate (LocationManager.GpsProvider, this, null);
				manager.RequestSingleUpdate (LocationManager.NetworkProvider, this, null);			
			};
		}

        protected override void OnDestroy()
        {
            // Removing this listener stops a pending single-update request from calling back after
            // the activity is gone.
            SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, strTitle);
            ((LocationManager)GetSystemService(LocationService)).RemoveUpdates(this);
            base.OnDestroy();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                case global::Android.Resource.Id.Home:
                    // Up closes this activity instead of navigating to a parent.
                    Finish();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }    

		/// <summary>
		/// Only adds views and never removes them, so each call appends to both grids. It must run
		/// on the UI thread.
		/// </summary>
		void UpdateUI () {
			_nameText.Text = _storeDetail.Name;

			_addressText.Text = _storeDetail.Street;
			_addressText.Visibility = ViewStates.Visible;

			_cityText.Text = _storeDetail.Postalcode + " " + _storeDetail.City;
			_cityText.Visibility = ViewStates.Visible;

			_bottomMenu.Visibility = ViewStates.Visible;

			var nowDow = DateTime.Now.DayOfWeek;
			
			//Add all start times
			for (var i = 0; i < 7; i++) {
				// For example, i = 0 gives (1) % 7 = Monday and i = 6 gives 0 = Sunday, matching
				// WEEKDAY_NAMES.
				var weekday = (DayOfWeek)((i + 1) % 7);
				string openTime, closeTime;
				StoreHelper.GetOpeningHours (_storeDetail, weekday, out openTime, out closeTime);
				string closeCountDown = null;
				// Only today is checked against the clock. For other days isOpenNow is false and
				// closeCountDown stays null.
				bool isOpenNow = weekday == nowDow && StoreHelper.IsOpenNow(openTime, closeTime, out closeCountDown);
				TextView tv;
				// Other days use the plain style, and today uses the open or closed style
				// depending on the current time.
				if (weekday != nowDow) {
					tv = (TextView)LayoutInflater.Inflate (Resource.Layout.view_store_timetable_label, null);
				} else if (isOpenNow) {
					tv = (TextView)LayoutInflater.Inflate (Resource.Layout.view_store_timetable_label_openNow, null);
				} else {
					tv = (TextView)LayoutInflater.Inflate (Resource.Layout.view_store_timetable_label_closed, null);
				}

				tv.Text = WEEKDAY_NAMES [i];
				// Row i holds the day name in column 0, the hours in column 1 and, for today only,
				// the countdown in column 2.
				_shoppingHoursGrid.AddView (tv, new GridLayout.LayoutParams (GridLayout.InvokeSpec (i, GridLayout.LeftAlignment), GridLayout.InvokeSpec (0, GridLayout.LeftAlignment)));

				if (weekday != nowDow) {
					tv = (TextView)LayoutInflater.Inflate (Resource.Layout.view_store_timetable_label, null);
				} else if (isOpenNow) {
					tv = (TextView)LayoutInflater.Inflate (Resource.Layout.view_store_timetable_label_openNow, null);
				} else {
					tv = (TextView)LayoutInflater.Inflate (Resource.Layout.view_store_timetable_label_closed, null);
				}
				tv.Text = openTime + " - " + closeTime;
				_shoppingHoursGrid.AddView (tv, new GridLayout.LayoutParams (GridLayout.InvokeSpec (i, GridLayout.LeftAlignment), GridLayout.InvokeSpec (1, GridLayout.LeftAlignment)));

				//Optionally add close countdown and enhanced style
				if (weekday == nowDow) {

					if (isOpenNow) {
						tv = (TextView)LayoutInflater.Inflate (Resource.Layout.view_store_timetable_countdown_openNow, null);
					} else {
						tv = (TextView)LayoutInflater.Inflate (Resource.Layout.view_store_timetable_countdown_closed, null);
					}

					tv.Text = closeCountDown;
					tv.Typeface = Fonts.GetTypeface (this, Resource.String.font_Bold);
					_shoppingHoursGrid.AddView (tv, new GridLayout.LayoutParams (GridLayout.InvokeSpec (i, GridLayout.LeftAlignment), GridLayout.InvokeSpec (2, GridLayout.LeftAlignment)));
				} else {
					// Other days get an empty Space in place of the countdown cell.
					_shoppingHoursGrid.AddView(new Android.Support.V7.Widget.Space (this));
				}
			}

			// With a null or empty brand list, the brands heading is hidden.
			if (_storeDetail.Brands != null && _storeDetail.Brands.Any()) {
				foreach (var brand in _storeDetail.Brands) {
					TextView tv = (TextView)LayoutInflater.Inflate (Resource.Layout.view_store_timetable_label, null);
					tv.Text = brand.BrandName;
					_brandsGrid.AddView (tv);
				}
			} else {
				_BrandsText.Visibility = ViewStates.Gone;
			}

			// Applied after inflation so that the labels just added get the custom fonts.
			Fonts.ApplyCustomFonts (_shoppingHoursGrid);
			Fonts.ApplyCustomFonts (_brandsGrid);
		}

		//IStoreDetailScreen Implementation
		public void refreshStoreDetail (StoreDetail storeDetail) {
			_storeDetail = storeDetail;
			// The callback may arrive off the UI thread, so the view update and dialog dismissal
			// are posted to it.
			RunOnUiThread (() => { 
				UpdateUI ();
				_dialog.Dismiss ();
			});
		}

		public void OnLocationChanged(Android.Locations.Location location)
		{
			// Only the first fix after a tap is used. A later fix from the other provider is
			// ignored until the next tap resets _location.
			if (_location == null) {
				_location = location;
				_dialog.Dismiss ();
				double storeLat = _storeDetail.Latitude;
				double storeLng = _storeDetail.Longitude;
			
				// For example, under a Dutch culture 52.37 would format as "52,37" and merge with
				// the comma that separates latitude from longitude.
				StartActivity (new Intent (Intent.ActionView, Android.Net.Uri.Parse (string.Format (new CultureInfo ("en-US"), // This is needed to use points in stead of commas in directions
				                     "http://maps.google.nl/maps?" +
				                     "saddr={0},{1}" +
				                     "&daddr={2},{3}",
				                     _location.Latitude, _location.Longitude,
				                     storeLat, storeLng))));
			}
		}

		/// <summary>
		/// Empty provider callbacks that ILocationListener requires.
		/// </summary>
		public void OnProviderDisabled(string provider)
		{
		}

		public void OnProviderEnabled(string provider)
		{
		}

		public void OnStatusChanged(string provider, Availability status, Bundle extras)
		{
		}

	}
}
