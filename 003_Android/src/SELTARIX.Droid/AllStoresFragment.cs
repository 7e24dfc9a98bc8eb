/*
 * Lists the stores of one shop type. OnCreateView sets the title, wires taps to StoreActivity and
 * starts StoreListViewModel, which answers through refreshStores. refreshStores swaps the adapter
 * on the UI thread, and a tap reads its store from the current adapter by position.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using SELTARIX.Core.ViewModels.StoreViewModels;

namespace SELTARIX.Droid
{
	/// <summary>
	/// All VD stores, or with ShowLaPlace all La Place restaurants; a store opens its page.
	/// </summary>
	public class AllStoresFragment : Android.Support.V4.App.Fragment, IStoreListScreen
	{
		ListView _list;

		/// <summary>
		/// Read only in OnCreateView, so it must be set before the view is created. Changing it
		/// later does not reload the list.
		/// </summary>
		public bool ShowLaPlace { get; set; }

		public override View OnCreateView (LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			((ActionBarActivity)Activity).SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (Activity, GetString (ShowLaPlace ? Resource.String.allstores_laplace : Resource.String.allstores_vd));

			var rootView = layoutInflater.Inflate (Resource.Layout.List, viewGroup, false);
			_list = rootView.FindViewById<ListView> (Android.Resource.Id.List);
			// The adapter is looked up at tap time, so a tap always matches the list as last
			// refreshed.
			_list.ItemClick += (sender, e) => StoreActivity.Start (Activity, ((StoreAdapter)_list.Adapter) [e.Position]);
			new StoreListViewModel (this).Init (ShowLaPlace ? StoreItemViewModel.TypeShop.DalroTro : StoreItemViewModel.TypeShop.VD);
			return rootView;
		}

		public void refreshStores (List<StoreItemViewModel> Stores)
		{
			Activity.RunOnUiThread (() => _list.Adapter = new StoreAdapter (Activity, Stores));
		}
	}
}
