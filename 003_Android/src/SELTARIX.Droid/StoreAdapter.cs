/*
 * Adapts a list of store view models for an Android list: each row is a TextView showing the
 * store's ShopName, and each row id is that store's Id.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using SELTARIX.Core.ViewModels.StoreViewModels;

namespace SELTARIX.Droid
{
	/// <summary>
	/// A list of stores by name.
	/// </summary>
	public class StoreAdapter : BaseAdapter<StoreItemViewModel>
	{
		Activity _context;
		List<StoreItemViewModel> _stores;

		public StoreAdapter (Activity context, List<StoreItemViewModel> stores)
		{
			_context = context;
			// The list is held by reference, not copied.
			_stores = stores;
		}

		public override long GetItemId (int position)
		{
			return _stores [position].Id;
		}

		public override StoreItemViewModel this [int position] {
			get { return _stores [position]; }
		}

		public override int Count {
			get { return _stores.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			// A recycled row is reused as it is; otherwise the ListItemText layout is inflated,
			// and its root must be a TextView or the cast throws.
			var view = (TextView)(convertView ?? _context.LayoutInflater.Inflate (Resource.Layout.ListItemText, null));
			view.Text = _stores [position].ShopName;
			return view;
		}
	}
}
