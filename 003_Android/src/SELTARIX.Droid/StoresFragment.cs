/*
 * Stores menu fragment. It wires map, all-stores and all-stores-with-ShowLaPlace entries, plus a
 * nearest-store button. It also creates a NearestStoreDeterminator, which receives the name and
 * distance text views. The button does nothing until the determinator exists and reports a
 * NearestStore.
 */
using System;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V4.App;
using Android.Content;
using Android.Graphics;
using SELTARIX.Core.ViewModels;
using SELTARIX.Core.ViewModels.StoreViewModels;
using Rallara.StoreLocator.DataExport.v15;
using Rallara.Android.Graphics;

namespace SELTARIX.Droid
{
	[IndexedViews("Stores")]
	public class StoresFragment : Android.Support.V4.App.Fragment
	{

		TextView _nearestStoreNameText;
		TextView _nearestStoreDistanceText;
		LinearLayout _menu1Item;
		LinearLayout _menu2Item;
		LinearLayout _menu3Item;
		LinearLayout _nearestStoreButton;

		NearestStoreDeterminator _determinator;
		public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			// attachToRoot is false because the fragment's container attaches the returned view
			// itself.
			ViewGroup rootView = (ViewGroup)layoutInflater.Inflate(Resource.Layout.fragment_stores, viewGroup, false);
			Utility.AutoWireViews (this, rootView);

			_nearestStoreButton.Click += (object sender, EventArgs e) => {
				if(_determinator != null && _determinator.NearestStore != null) {
					StoreActivity.Start (Activity, _determinator.NearestStore);
				}
			};

			_menu1Item.Click += (object sender, EventArgs e) => {
				StartActivity (new Intent(Activity, typeof (MapActivity)));
			};

			// These entries cast Activity to MainActivity to push fragments onto its stack.
			_menu2Item.Click += (object sender, EventArgs e) => {
				((MainActivity) Activity).ShowFragment (new AllStoresFragment (), true);
			};

			_menu3Item.Click += (object sender, EventArgs e) => {
				((MainActivity) Activity).ShowFragment (new AllStoresFragment () { ShowLaPlace = true }, true);
			};

			// Any exception here is swallowed, leaving _determinator null and the nearest-store
			// button inert.
			try {
				_determinator = NearestStoreDeterminator.Create (Activity, _nearestStoreNameText, null, _nearestStoreDistanceText);
			} catch (Exception) {}


			return rootView;
		}

	}
}
