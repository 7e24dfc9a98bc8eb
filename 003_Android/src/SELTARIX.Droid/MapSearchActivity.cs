/*
 * Lists the stores whose names contain a search query and opens the tapped store. It is launched
 * by the search intent with the query in the "query" extra. OnCreate either filters the cached
 * store list or starts an asynchronous load that calls refreshStores back through
 * IStoreListScreen. Submitting a new query in the action bar's search view replaces _query and
 * filters the cached list again in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using SELTARIX.Core;
using SELTARIX.Core.ViewModels.StoreViewModels;

namespace SELTARIX.Droid
{
	[Activity(Label = "@string/mapsearch_label", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
	[MetaData("android.app.searchable", Resource = "@xml/map_searchable")]
	[IntentFilter(new[] { "android.intent.action.SEARCH" })]
	[MetaData ("android.app.default_searchable", Value = "vd.droid.MapSearchActivity")]
	/// <summary>
	/// Karten suchen activity.
	/// </summary>
	public class MapSearchActivity : ActionBarActivity, IStoreListScreen
	{
		private ListView list;

		private ProgressDialog _dialog;
		// The current filter text, first taken from the intent extra and then replaced on each
		// submit.
		private string _query;
		
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			_query = Intent.GetStringExtra("query");
			SetContentView(Resource.Layout.List);

			list = FindViewById<ListView>(Android.Resource.Id.List);
			// The empty view shows when the filter matches no store.
			list.EmptyView = FindViewById<ViewStub>(Android.Resource.Id.Empty);

			Utility.ConfigureActionBar(this, true);
			
			var title = GetString(Resource.String.mapsearch_title);
			SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, title);
			list.FastScrollEnabled = true;
			// The store is read from the current adapter at the tapped position, so the click
			// always follows the latest filter.
			list.ItemClick += (sender, e) => StoreActivity.Start(this, ((StoreAdapter)this.list.Adapter)[e.Position]);

			if (DataSingleton.StoresList.storeList == null)
			{
				_dialog = Utility.ShowStyledProgressDialog (this, "", GetString(Resource.String.txt_mapsearch_progresstext), false);
				new SELTARIX.Core.ViewModels.StoreViewModels.StoreListViewModel(this).AsyncLoad();
			}
			else
				this.refreshStores(DataSingleton.StoresList.storeList);
		}

		public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.mapsearch_options, menu);

			var searchItem = menu.FindItem(Resource.Id.search);
			var searchView = MenuItemCompat.GetActionView(searchItem).JavaCast<Android.Support.V7.Widget.SearchView>();

			// Instead, trigger submit ourselves, if our app wants to continue searching instead of redirecting to a new search result activity.
			searchView.QueryHint = GetString(Resource.String.search_pagehint);
			searchView.SetQuery(Intent.GetStringExtra("query"), false);
			searchView.QueryTextSubmit += (sender, e) =>
			{
				var inputManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
				inputManager.HideSoftInputFromWindow(searchView.WindowToken, HideSoftInputFlags.None);
				// The new query is stored before refreshing, because refreshStores filters on
				// _query.
				_query = e.Query;
				
				// Just need to refresh the stores list now.
				this.refreshStores(DataSingleton.StoresList.storeList);

				if (searchItem != null)
					searchItem.CollapseActionView();

				// Leaving Handled false lets the search view continue with its default submit
				// handling.
				e.Handled = false;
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
				case Resource.Id.search:// Not using this for now since I am using the custom submit searchView event instead
					return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		public void refreshStores(List<StoreItemViewModel> Stores)
		{
			// The match is a case-insensitive substring test made by upper-casing both sides; for
			// example, query "hof" matches "Stadhof", since "STADHOF" contains "HOF". Filtering
			// runs on the caller's thread, and only the adapter swap is posted to the UI thread.
			var stores = Stores.Where(s => s.ShopName.ToUpper().Contains(_query.ToUpper())).ToList();

			RunOnUiThread(() =>
				{
					list.Adapter = new StoreAdapter(this, stores);
					// The dialog exists only when OnCreate had to start a load.
					if (_dialog != null)
						_dialog.Dismiss();
				});
		}
	}
}
