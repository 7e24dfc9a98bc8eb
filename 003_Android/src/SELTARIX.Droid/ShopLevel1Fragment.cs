/*
 * Shows the top shop level as a grid of category images. OnCreateView shows a progress dialog and
 * starts a CategoryList load on a thread-pool thread, passing this fragment as the screen.
 * refreshCategoryList then switches to the UI thread, lays out the first category full width and
 * the rest in pairs, and dismisses the dialog. Each image button keeps its category's index in its
 * Tag, and ButtonClickedHandler uses that index to open ShopLevel2Fragment for the category. The
 * options menu adds a search view bound to SearchActivity.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Content;
using System.Collections.Generic;
using Android.Widget;
using System;
using SELTARIX.Core.ViewModels.FredHopperViewModels;
using SELTARIX.Core.ViewModels;
using System.Threading;
using UrlImageViewHelper;
using Android.App;
using Android.Runtime;

namespace SELTARIX.Droid
{
	[IndexedViews ("Shop1")]
	public class ShopLevel1Fragment : Android.Support.V4.App.Fragment, ICategoryListScreen
	{
		public const string FRAGMENT_TAG = "ShopLevel1Fragment";
		LinearLayout _container;
		/// <summary>
		/// Set in OnCreateView before the load starts, so OnDestroyView can dismiss it without a
		/// null check.
		/// </summary>
		ProgressDialog _dialog = null;

		/// <summary>
		/// Replaced by each refreshCategoryList call; the button Tags are indices into this list.
		/// </summary>
		List<CategoryItem> _categories;

		public override void OnCreate (Bundle savedInstanceState)
		{
			// Makes the host call OnCreateOptionsMenu for this fragment, which adds the search
			// item.
			HasOptionsMenu = true;

			base.OnCreate (savedInstanceState);
		}


		public override View OnCreateView (LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			var view = (ViewGroup)layoutInflater.Inflate(Resource.Layout.ShopLevel1Fragment, viewGroup, false);  
			Utility.AutoWireViews (this, view);

			_dialog = Utility.ShowStyledProgressDialog (this.Activity, "", "Catalogus ophalen ...", false);
			// The load runs on a pool thread so the UI is not blocked, which is why
			// refreshCategoryList has to move its work back onto the UI thread.
			ThreadPool.QueueUserWorkItem (o => {new CategoryList(this).AsyncLoad (-1, 1);});
			
			return view;
		}

		public override void OnDestroyView()
		{
			_dialog.Dismiss ();
			base.OnDestroyView ();
		}

		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater) {
			inflater.Inflate(Resource.Menu.main_menu, menu);
			var manager = (SearchManager) this.Activity.GetSystemService (Context.SearchService);
			var item =  menu.FindItem (Resource.Id.action_search);
			var searchView = global::Android.Support.V4.View.MenuItemCompat.GetActionView (item).JavaCast<Android.Support.V7.Widget.SearchView> ();;
            // The searchable configuration is looked up for SearchActivity, so a submitted query
            // goes to that activity.
            var searchableInfo = manager.GetSearchableInfo (new ComponentName (this.Activity.BaseContext, Java.Lang.Class.FromType (typeof (SearchActivity))));  

            searchView.SetSearchableInfo (searchableInfo);

            // Fix search text color, for some reason the v7 supports wont do it (set text color) but wont complain that the attribute does not exist
	        Java.Lang.Class res_id = Java.Lang.Class.ForName("android.support.v7.appcompat.R$id");
	        // Reads the search text field's view id by reflection from the static field of the
	        // support library's R$id class. That id is then used to find the field and recolor it.
	        int _search_src_text            = (int) res_id.GetField("search_src_text").Get(res_id);
	        var _text = searchView.FindViewById(_search_src_text) as AutoCompleteTextView;
	        _text.SetTextColor (Resources.GetColor (Android.Resource.Color.White));
	        _text.SetHintTextColor (Resources.GetColor (Android.Resource.Color.White));
	        _text.SetHighlightColor (Resources.GetColor (Android.Resource.Color.White));
	        _text.SetLinkTextColor (Resources.GetColor (Android.Resource.Color.White));

            searchView.QueryTextSubmit += (sender, args) => {
                    var query = args.Query;
                    if (!(string.IsNullOrWhiteSpace (query)) && item != null) {
                        item.CollapseActionView ();
                    }
                    // Leaving Handled false lets the SearchView carry out its default submit
                    // through the searchable info set above. A non-blank query first collapses the
                    // action view.
                    args.Handled = false;
            };
            
			base.OnCreateOptionsMenu (menu, inflater);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			var id = item.ItemId;

		    switch (id) {
		    case Resource.Id.action_search:
		        return true;
            default:
                return base.OnOptionsItemSelected (item);
            }
		}

		/// <summary>
		/// Tag holds the Java Integer set by SetCategory, converted back to an index into
		/// _categories.
		/// </summary>
		private void ButtonClickedHandler(object sender, EventArgs e) 
		{
			((MainActivity)this.Activity).ShowFragment(new ShopLevel2Fragment(){Category = _categories[(int)((ImageButton)sender).Tag]}, true);
		}

		/// <summary>
		/// Given to the image loader. When the image arrives, the callback hides the category
		/// title, since the image carries it.
		/// </summary>
		class UrlImageViewCallback : IUrlImageViewCallback
		{
			TextView _title;

			public UrlImageViewCallback(TextView title)
			{
				_title = title;
			}

			public void OnLoaded (ImageView imageView, Android.Graphics.Drawables.Drawable loadedDrawable, string url, bool loadedFromCache)
			{
				_title.Visibility = ViewStates.Gone;
			}
		}

		private void SetCategory(ImageButton button, TextView title, int position)
		{
			var category = _categories[position];

			title.Text = category.CategoryName;
		    title.Visibility = ViewStates.Gone; // By default the title will be hidden since the main image and title are now one big image

            // first level has a big cover image.
			button.Tag = new Java.Lang.Integer (position);
			button.SetImageDrawable (Activity.Resources.GetDrawable (Resource.Drawable.shop_link_shadow));

			// Position 0, the full-width entry, uses the long image; every other position uses the
			// square one.
			string strUrl = position == 0 ? category.CategoryLongImage : category.CategorySquareImage;

			if (!string.IsNullOrEmpty (strUrl)) 
			{
			    UrlImageViewHelper.ExtensionMethods.SetUrlDrawable (button, strUrl, new Android.Graphics.Drawables.ColorDrawable (Activity.Resources.GetColor (Resource.Color.transparent)), 604800000L, new UrlImageViewCallback (title));
			} else {
				// With no image URL the button stays transparent and the title shows instead,
				// moved to the centre of its RelativeLayout in white on a clear background.
				if ((button != null) && (title != null)) {
					button.SetImageDrawable (new Android.Graphics.Drawables.ColorDrawable (Activity.Resources.GetColor (Resource.Color.transparent)));
					title.Visibility = ViewStates.Visible;

					global::Android.Widget.RelativeLayout.LayoutParams layoutParams = (global::Android.Widget.RelativeLayout.LayoutParams)title.LayoutParameters;

					if  (layoutParams != null) {
						layoutParams.AddRule (LayoutRules.CenterInParent);
						layoutParams.RemoveRule (LayoutRules.AlignBottom);
						layoutParams.RemoveRule (LayoutRules.AlignParentLeft);
						layoutParams.BottomMargin = 0;
						title.LayoutParameters = layoutParams;
						title.SetBackgroundColor (Android.Graphics.Color.Transparent);
						title.SetTextColor (Resources.GetColor (Android.Resource.Color.White));
					}
				}
			}
		}

		public void refreshCategoryList(List<CategoryItem> categories)
		{
			Activity.RunOnUiThread (() =>
				{
					_categories = categories;
					_container.RemoveAllViews();

					try {

						// Row 0 holds category 0 alone, and row i holds categories 2i-1 and 2i.
						// Example with 5 categories: rows 0 to 2 give 0, then 1 and 2, then 3 and
						// 4. With 4 categories, row 2 gets only category 3 and its second button
						// is disabled.
						for (int i=0; i <= categories.Count / 2; i++)
						{
							if (i == 0)
							{
								var view = (ViewGroup)Activity.LayoutInflater.Inflate(Resource.Layout.ShopLevel1ItemFullWidth, null);  
								var button = view.FindViewById<ImageButton> (Resource.Id.button); 
								var title = view.FindViewById<TextView>(Resource.Id.title); 

								button.Click += ButtonClickedHandler;
								SetCategory (button, title, i);
								_container.AddView (view);
							} 
							else 
							{
							// ShopLevel1ItemHalfWidth is used for half size items and for the before 
							// last and last one
							var view = (ViewGroup)Activity.LayoutInflater.Inflate(Resource.Layout.ShopLevel1ItemHalfWidth, null); 

							var button1 = view.FindViewById<ImageButton> (Resource.Id.button1); 
							var title1 = view.FindViewById<TextView>(Resource.Id.title1); 

							button1.Click += ButtonClickedHandler;
							SetCategory (button1, title1, i * 2 - 1);

							var button2 = view.FindViewById<ImageButton> (Resource.Id.button2); 
							var title2 = view.FindViewById<TextView>(Resource.Id.title2); 
							// There are cases where 2 buttons are presente and cases where just 1 button exists
							if (i * 2 < _categories.Count) 
							{
								title2.Visibility = ViewStates.Visible;
								SetCategory (button2, title2, i * 2);
								button2.Enabled = true;
								button2.Click += ButtonClickedHandler;
							} else 
							{
								title2.Visibility = ViewStates.Gone;
								// Clearing the Tag and disabling the button keeps a click from
								// indexing past the list.
								button2.Tag = null;
								button2.Enabled = false;
								button2.SetImageDrawable (null);
							}

							_container.AddView(view);
							}

						}
					}
					catch {
					}

					// Reached even if building failed, for example with an empty list, where
					// SetCategory for position 0 throws and the empty catch absorbs it. The
					// progress dialog is still closed.
					if (_dialog != null) {
						_dialog.Dismiss();
					}
				});
		}

		public void showArticlesUrl(string url)
		{

		}
	}
}
