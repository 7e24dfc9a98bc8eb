/*
 * Shows a grid of four category tiles that the user can tick on and off. Category objects, each
 * holding a title, a drawable resource id and a checked flag, back a CategoryAdapter that inflates
 * one tile layout per item. A tap flips the item's flag and updates the tapped tile's checkbox.
 * The choices are held only in these objects.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using System.Collections.Generic;
using Android.Views;
using System.Linq;
using Rallara.Android.Graphics;

namespace SELTARIX.Droid
{
	[Activity(Label = "@string/mycategories_label", ScreenOrientation = ScreenOrientation.Portrait)]
	[IndexedViews("MyTileSelection")]
	public class MyCategoriesActivity : ActionBarActivity
	{
		/// <summary>
		/// Filled by Utility.AutoWireViews in OnCreate.
		/// </summary>
		private GridView _grid;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.MyTileSelection);
			Utility.AutoWireViews(this);

			Utility.ConfigureActionBar(this, true);

			_grid.Adapter = new CategoryAdapter(this, new Category[] 
			{
				new Category(GetString(Resource.String.txt_category_van), Resource.Drawable.van, false),
				new Category(GetString(Resource.String.txt_category_flex), Resource.Drawable.flex, false),
				new Category(GetString(Resource.String.txt_category_prof), Resource.Drawable.prof, false),
				new Category(GetString(Resource.String.txt_category_wk), Resource.Drawable.wk, false)
			}.ToList());

			// Changes the model and the on-screen checkbox together, so a later rebind in GetView
			// shows the same state.
			_grid.ItemClick += (sender, e) =>
			{
				var item = (Category) _grid.GetItemAtPosition(e.Position);
				item.IsChecked = !item.IsChecked;

				var container = (ViewGroup)e.View;
				var checkbox = container.FindViewById<CheckBox>(Resource.Id.checkbox);
				checkbox.Checked = item.IsChecked;
			};
		}

		/// <summary>
		/// One tile's data; only IsChecked changes after construction.
		/// </summary>
		private class Category : Java.Lang.Object
		{
			public Category(string title, int drawableID, bool isChecked)
			{
				this.Title = title;
				this.DrawableID = drawableID;
				this.IsChecked = isChecked;
			}

			public string Title { get; private set; }

			public int DrawableID { get; private set; }

			public bool IsChecked { get; set; }
		}

		private class CategoryAdapter : BaseAdapter<Category>
		{
			private Android.App.Activity _activity;
			private List<Category> _items;

			public CategoryAdapter (Android.App.Activity activity, List<Category> items)
			{
				_activity = activity;
				_items = items;
			}

			public override long GetItemId(int position)
			{
				// Every item reports id 0; items are told apart by position only.
				return 0;
			}
			public override Category this[int position]
			{
				get { return _items[position]; } 
			}
			public override int Count
			{
				get { return _items.Count; }
			}
			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				// A recycled convertView is reused and fully rebound, so it carries over nothing
				// from its earlier item.
				var container = (RelativeLayout)(convertView ?? _activity.LayoutInflater.Inflate(Resource.Layout.MyTileSelectionItem, null));

				var category = _items[position];

				Fonts.ApplyCustomFonts(container);

				var image = container.FindViewById<ImageView>(Resource.Id.image);
				image.SetImageResource(category.DrawableID);

				var label = container.FindViewById<TextView> (Resource.Id.label);
				// Without a title the label is hidden, leaving only the image.
				if (string.IsNullOrEmpty (category.Title)) 
				{
					label.Visibility = ViewStates.Gone;
				} 
				else 
				{
					label.Visibility = ViewStates.Visible;
					label.Text = category.Title;
				}

				var checkbox = container.FindViewById<CheckBox> (Resource.Id.checkbox);
				checkbox.Checked = category.IsChecked;

				return container;
			}
		}
	}
}
