/*
 * Shows a grid of style categories followed by an add tile and a trailing empty tile. Tapping any
 * grid item opens MyBrandsActivity, and the select button opens MyCategoriesActivity. The category
 * list passed in holds one fixed entry. CategoryAdapter maps positions past the categories to the
 * two extra tiles and gives each tile kind its own view type, so the grid's recycled views match
 * their layouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Rallara.Android.Graphics;
using Android.Support.V4.App;

namespace SELTARIX.Droid
{
	[IndexedViews("MyStyles")]
	public class MyStylesFragment : Android.Support.V4.App.Fragment
	{
        #region Private Varaiables
        TextView _header1Text;

        private Button _selectButton;
        private GridView _grid;
        private ScrollView _emptyScrollView;
        #endregion

		public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			var rootView = (ViewGroup)layoutInflater.Inflate(Resource.Layout.MyStyles, viewGroup, false);
			Utility.AutoWireViews(this, rootView);
			Fonts.ApplyCustomFonts(rootView);
			_header1Text.Typeface = Fonts.GetTypeface(Activity, Resource.Id.LatoBlack);

			_emptyScrollView.Visibility = ViewStates.Gone;
			_grid.Visibility = ViewStates.Visible;
			// With one category, the adapter reports three positions: the category, the add tile
			// and the empty tile.
			_grid.Adapter = new CategoryAdapter(this, new Category[] { new Category("Dames", Resource.Drawable.Dress) }.ToList());

			_grid.ItemClick += (sender, e) => 
			{
				StartActivity(new Intent(Activity, typeof(MyBrandsActivity)));
			};

			_selectButton.Click += (sender, e) => 
			{
				StartActivity (new Intent (Activity, typeof(MyCategoriesActivity)));
			};

			return rootView;
		}

		#region CategoryAdapter
		private class Category
		{
			public Category(string title, int drawableID)
			{
				Title = title;
				DrawableID = drawableID;
			}

			public string Title { get; private set; }
			public int DrawableID { get; private set; }
		}

		/// <summary>
		/// Shows the categories first, then one add tile, then one empty tile.
		/// </summary>
		private class CategoryAdapter : BaseAdapter<Category>
		{
			#region Private Variables
			private Android.Support.V4.App.Fragment _fragment;
			private List<Category> _items;
			#endregion

			public CategoryAdapter(Android.Support.V4.App.Fragment fragment, List<Category> items)
			{
				_fragment = fragment;
				_items = items;
			}

			public override long GetItemId(int position)
			{
				return 0;
			}

			public override Category this[int position]
			{
				get
				{
					// Positions for the two extra tiles have no Category, so the indexer returns
					// null for them.
					if (position >= _items.Count)
					{
						return null;
					}
					return _items[position];
				}
			}

			public override int Count
			{
				// Two more than the category count, for the add tile and the empty tile.
				get { return _items.Count + 2; }
			}

			public override int ViewTypeCount
			{
				get
				{
					return 3;
				}
			}

			/// <summary>
			/// Gives 0 for every category, 1 for the add tile and 2 for the last tile. For example,
			/// with one category: position 0 gives max(0, 0) = 0, position 1 gives 1, and position
			/// 2 gives 2, which matches ViewTypeCount of 3.
			/// </summary>
			public override int GetItemViewType(int position)
			{
				return Math.Max(0, 1 + position - _items.Count);
			}

			/// <summary>
			/// Picks the layout by position. Reusing convertView is only correct because
			/// GetItemViewType makes the grid pass back a view of the same kind.
			/// </summary>
			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				if (position < _items.Count)
				{
					var view = convertView ?? _fragment.Activity.LayoutInflater.Inflate(Resource.Layout.ListItemStyle, null);
					var item = _items[position];
					view.FindViewById<ImageView>(Resource.Id.ListItemStyle_Image).SetImageResource(item.DrawableID);

					return view;
				}
				else if (position == _items.Count)
				{
					var view = convertView ?? _fragment.Activity.LayoutInflater.Inflate(Resource.Layout.ListItemAddNewStyle, null);

					return view;
				}

				return convertView ?? _fragment.Activity.LayoutInflater.Inflate(Resource.Layout.ListItemEmptyStyle, null);
			}
		}
		#endregion
	}
}
