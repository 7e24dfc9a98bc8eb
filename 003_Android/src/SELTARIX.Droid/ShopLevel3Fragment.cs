/*
 * Web-view fragment whose action bar shows a shopping-cart icon with an item-count badge, read
 * from the hosting MainActivity. Tapping the icon opens ShoppingCartFragment through
 * MainActivity.ShowFragment. The Home item triggers the activity's back handling. Activity is cast
 * directly to MainActivity, so this fragment needs that host.
 */
using System;
using Android.Support.V4.App;
using Android.Views;
using Android.OS;
using Android.Content;
using Android.App;
using Android.Widget;
using Java.Lang;

namespace SELTARIX.Droid
{
	public class ShopLevel3Fragment : WebViewFragment
	{
		public const string FRAGMENT_TAG = "ShopLevel3Fragment";
		public ShopLevel3Fragment () : base()
		{
		}

		public override void OnCreate (Bundle savedInstanceState) {
			// Set before base.OnCreate so that OnCreateOptionsMenu is called for this fragment.
			HasOptionsMenu = true;
			base.OnCreate (savedInstanceState);
		}
		public override void OnActivityCreated (Bundle savedInstanceState) {
			base.OnActivityCreated (savedInstanceState);
		}

		public override View OnCreateView(Android.Views.LayoutInflater layoutInflater, Android.Views.ViewGroup viewGroup, Android.OS.Bundle bundle) {
			return base.OnCreateView (layoutInflater, viewGroup, bundle);
		}

		/// <summary>
		/// Executes the actions whenever the user presses the home button.
		/// </summary>
		/// <returns><c>true</c>, if options item selected was called, <c>false</c> otherwise.</returns>
		/// <param name="item">Item.</param>
		public override bool OnOptionsItemSelected(IMenuItem item) {
			switch (item.ItemId) {
			case global::Android.Resource.Id.Home:
				// There is no early return, so even for Home the result comes from the base
				// implementation.
				Activity.OnBackPressed();
				break;
			}

			return base.OnOptionsItemSelected (item);
		}

		/// <summary>
		/// Called by the os when the the screen's presented.
		/// </summary>
		/// <param name="menu">Menu.</param>
		/// <param name="inflater">Inflater.</param>
		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) {
			inflater.Inflate(Resource.Menu.actionbar_default, menu);

			var shopMenuItem = menu.FindItem(Resource.Id.actionbarDefault_shoppingCart);
			// Replacing the plain icon with a layout gives the menu item room for the count badge.
			shopMenuItem.SetActionView(Resource.Layout.icon_shopping_cart);

			if (shopMenuItem.ActionView != null) {
				var actionView = shopMenuItem.ActionView;
				if (actionView != null) {
					var numberHolder  = actionView.FindViewById<RelativeLayout> (Resource.Id.shoppingCart_numberHolder);
					if (numberHolder != null) {
						var numberText = numberHolder.FindViewById<TextView> (Resource.Id.shoppingCart_number);
						if (numberText != null) {
							// The count is always written, but the badge holder is only shown
							// above zero. For example, 3 shows "3", while 0 hides it and keeps its
							// space.
							numberText.Text = ((MainActivity) Activity)._numberOfItemsInShoppingCart.ToString ();
							if (((MainActivity) Activity)._numberOfItemsInShoppingCart > 0) {
								numberHolder.Visibility = ViewStates.Visible;
							} else {
								numberHolder.Visibility = ViewStates.Invisible;
							}

						}

					}


				}




				// SetActionView inflated a fresh layout, so each menu creation attaches this
				// handler to new views.
				var shoppingCartHolder = shopMenuItem.ActionView.FindViewById<RelativeLayout>(Resource.Id.actionbarDefault_shoppingCartHolder);
				shoppingCartHolder.Click += (object sender, EventArgs e) => {
					var fragment = new ShoppingCartFragment();
					((MainActivity) Activity).ShowFragment(fragment, true);
					// Clearing focus after pushing the cart screen keeps the holder from staying
					// in a focused state.
					shoppingCartHolder.ClearFocus();
				};
			}

			base.OnCreateOptionsMenu (menu, inflater);

		}
	}
}
