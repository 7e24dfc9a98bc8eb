/*
 * Shows one category's subcategories as a list under a header with the category name. The caller
 * sets Category, and OnCreateView then starts a CategoryList load for its CategoryLinkId on a pool
 * thread behind a progress dialog. The ICategoryListScreen callbacks refreshCategoryList and
 * showArticlesUrl each switch to the UI thread. Tapping a subcategory opens another
 * ShopLevel2Fragment when it has no lister URL, or a ShopLevel3Fragment on that URL, so the levels
 * nest as deep as the data goes.
 */
using System.Threading;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using SELTARIX.Core.ViewModels;
using SELTARIX.Core.ViewModels.FredHopperViewModels;
using Android.Widget;
using Android.Views;
using Android.Support.V7.App;
using UrlImageViewHelper;
using Rallara.Android.Graphics;
using Android.App;
using Android.Runtime;

namespace SELTARIX.Droid
{
	[IndexedViews ("Shop2")]
	public class ShopLevel2Fragment : Android.Support.V4.App.Fragment, ICategoryListScreen
	{
		public const string FRAGMENT_TAG = "ShopLevel2Fragment";
		ListView _list;
		TextView _headerText;
		ImageView _headerImage;
		ProgressDialog _dialog = null;
		/// <summary>
		/// When null, the header keeps its layout text and nothing is loaded.
		/// </summary>
		public CategoryItem Category  { get; set; }

		public override void OnCreate (Bundle savedInstanceState)
		{
			HasOptionsMenu = true;

			base.OnCreate (savedInstanceState);
		}

		public override void OnActivityCreated (Bundle savedInstanceState)
		{
			base.OnActivityCreated (savedInstanceState);
		}

		public override View OnCreateView (LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			var actionBar = ((AppCompatActivity)this.Activity).SupportActionBar;
			// Enables the Up arrow, which OnOptionsItemSelected turns into a back press.
			actionBar.SetHomeButtonEnabled (true);
			actionBar.SetDisplayHomeAsUpEnabled (true);

			var view = (ViewGroup)layoutInflater.Inflate(Resource.Layout.ShopLevel2Fragment, viewGroup, false);  
			Utility.AutoWireViews (this, view);

			Fonts.ApplyCustomFonts (view);

			if (Category != null) 
			{
				//Hier binden aan category
				_headerText.Text = Category.CategoryName;
			}
			_headerImage.Visibility = ViewStates.Gone;

			if (Category != null)
			{
				// The dialog exists only when there is a category to load, which is why every
				// dismiss checks for null.
				_dialog = Utility.ShowStyledProgressDialog (this.Activity, "", "Details ophalen ...", true);
				ThreadPool.QueueUserWorkItem (o => {new CategoryList(this).AsyncLoad (Category.CategoryLinkId, 1);});
			}

			_list.ItemClick += (sender, e) => 
			{
				// Each refreshCategoryList call installs a new adapter, so the tapped position
				// indexes the list that is currently shown.
				var subcat = ((SubCategoryAdapter)_list.Adapter)[e.Position];

				if (string.IsNullOrEmpty (subcat.CategoryListerUrl)) {
					((MainActivity)this.Activity).ShowFragment(new ShopLevel2Fragment(){Category = subcat}, true);
				} else {
					((AppCompatActivity)this.Activity).SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this.Activity, subcat.CategoryName);
					// Closes the dialog before leaving for the article page, in case the load is
					// still showing it.
					if (_dialog != null) {
						_dialog.Dismiss ();
					}
					((MainActivity)this.Activity).ShowFragment(new ShopLevel3Fragment(){StartUrl = subcat.CategoryListerUrl}, true);
				} 
			};

			return view;
		}

		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater) {
			inflater.Inflate(Resource.Menu.main_menu, menu);
			var manager = (SearchManager) this.Activity.GetSystemService (Context.SearchService);
			var item =  menu.FindItem (Resource.Id.action_search);
			var searchView = global::Android.Support.V4.View.MenuItemCompat.GetActionView (item).JavaCast<Android.Support.V7.Widget.SearchView> ();;
            var searchableInfo = manager.GetSearchableInfo (new ComponentName (this.Activity.BaseContext, Java.Lang.Class.FromType (typeof (SearchActivity))));  
            
            searchView.SetSearchableInfo (searchableInfo);
            
            searchView.QueryTextSubmit += (sender, args) => {
                        var query = args.Query;
                        if (!(string.IsNullOrWhiteSpace (query)) && item != null) {
                            item.CollapseActionView ();
                        }
                        args.Handled = false;
                };
			base.OnCreateOptionsMenu (menu, inflater);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			var id = item.ItemId;
		    switch (id) {
		    case Android.Resource.Id.Home:
		        // Up acts as Back; the case then reaches the base call instead of returning true.
		        Activity.OnBackPressed ();
		        break;
		   case Resource.Id.action_search:
		        return true;
		    }
			return base.OnOptionsItemSelected (item);
		}

	    class SubCategoryAdapter : BaseAdapter<CategoryItem>
	    {
			Android.Support.V4.App.Fragment _fragment;
	        List<CategoryItem> _items;

	        public SubCategoryAdapter (Android.Support.V4.App.Fragment fragment, List<CategoryItem> items) {
	            _fragment = fragment;
	            _items = items;
	        }

	        public override long GetItemId (int position)
	        {
	            // Positions double as item ids.
	            return position;
	        }

	        public override CategoryItem this[int position] {
	            get { return _items[position]; }
	        }
	        public override int Count {
	            get { return _items.Count; }
	        }
	        public override View GetView (int position, View convertView, ViewGroup parent)
	        {
	            ViewGroup view;
	    
	            // A recycled row is reused as it is. Fonts are applied only on a fresh inflate,
	            // because a recycled row already has them.
	            if (convertView != null) {
	                view = (ViewGroup)convertView;
	            }
	            else {
					view = (ViewGroup)_fragment.Activity.LayoutInflater.Inflate(Resource.Layout.ShopLevel2Item, null);				
					Fonts.ApplyCustomFonts (view);
				}
				view.FindViewById<TextView>(Resource.Id.title).Text = _items[position].CategoryName;

	            return view;
	        }
	    }

		public void refreshCategoryList(List<CategoryItem> categories)
		{
			// The null-conditional call skips the update when the fragment is no longer attached
			// by the time the pool thread finishes.
			Activity?.RunOnUiThread (() =>
				{
					// A new adapter for each result replaces the whole list.
					_list.Adapter = new SubCategoryAdapter (this, categories);
					_list.Invalidate ();
					if (_dialog != null) {
						_dialog.Dismiss();
					}
				});
		}

		public void showArticlesUrl(string strUrl)
		{
			this.Activity?.RunOnUiThread (() => {
				if (_dialog != null) {
					_dialog.Dismiss();
				}
				// a category of articles only leads on to their page: Back goes past it
				this.Activity.SupportFragmentManager.PopBackStack ();
				((MainActivity)this.Activity).ShowFragment (new ShopLevel3Fragment() {StartUrl = strUrl}, true);
			});
		}
	}
}
