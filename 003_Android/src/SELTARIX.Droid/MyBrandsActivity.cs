/*
 * Shows a grid of brand tiles that the user can tick on and off. A fixed list of Brand objects,
 * each holding a title, a drawable resource id and a checked flag, backs a BrandAdapter that
 * inflates one tile layout per item. Tapping a tile flips the item's flag and updates that tile's
 * checkbox directly. The choices live only in these objects while the activity exists.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Android.Views;
using Rallara.Android.Graphics;
using System.Linq;
using System.Collections.Generic;

namespace SELTARIX.Droid
{
	[Activity(Label = "@string/mybrands_label", ScreenOrientation = ScreenOrientation.Portrait)]
	[IndexedViews("MyTileSelection")]
	public class MyBrandsActivity : ActionBarActivity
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
			SupportActionBar.Subtitle = GetString(Resource.String.txt_brand_pick);

			_grid.Adapter = new BrandAdapter(this, new Brand[] 
			{
							new Brand(GetString(Resource.String.txt_brand_cc), Resource.Drawable.cc, false),
							new Brand(GetString(Resource.String.txt_brand_ccc), Resource.Drawable.ccc, false),
							new Brand(GetString(Resource.String.txt_brand_and), Resource.Drawable.and, false),
							new Brand(GetString(Resource.String.txt_brand_dille), Resource.Drawable.dille, false),
							new Brand(GetString(Resource.String.txt_brand_dcop), Resource.Drawable.dcop, false),
							new Brand(GetString(Resource.String.txt_brand_fun), Resource.Drawable.fun, false),
							new Brand(GetString(Resource.String.txt_brand_fish), Resource.Drawable.fish, false),
							new Brand(GetString(Resource.String.txt_brand_hu), Resource.Drawable.hu, false),
							new Brand(GetString(Resource.String.txt_brand_si), Resource.Drawable.si, false),
							new Brand(GetString(Resource.String.txt_brand_wrt), Resource.Drawable.wrt, false)
			}.ToList());

			// Both the model and the visible checkbox are updated, so the tile is correct now and
			// stays correct when GetView rebinds a recycled view.
			_grid.ItemClick += (sender, e) =>
			{
				var item = (Brand) _grid.GetItemAtPosition(e.Position);
				item.IsChecked = !item.IsChecked;

				var container = (ViewGroup)e.View;
				var checkbox = container.FindViewById<CheckBox>(Resource.Id.checkbox);
				checkbox.Checked = item.IsChecked;
			};
		}

		/// <summary>
		/// One tile's data; only IsChecked changes after construction.
		/// </summary>
		private class Brand : Java.Lang.Object
		{
			public Brand(string title, int drawableID, bool isChecked)
			{
				this.Title = title;
				this.DrawableID = drawableID;
				this.IsChecked = isChecked;
			}

			public string Title { get; private set; }
			public int DrawableID { get; private set; }
			public bool IsChecked { get; set; }
		}

		private class BrandAdapter : BaseAdapter<Brand>
		{
			private Android.App.Activity _activity;
			private List<Brand> _items;

			public BrandAdapter (Android.App.Activity activity, List<Brand> items)
			{
				_activity = activity;
				_items = items;
			}

			public override long GetItemId(int position)
			{
				// Every item reports id 0; the grid works by position only.
				return 0;
			}
			public override Brand this[int position]
			{
				get { return _items[position]; } 
			}
			public override int Count
			{
				get { return _items.Count; }
			}
			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				// Reuses convertView when the grid recycles one and otherwise inflates a new tile.
				// Either way every field is bound again below, so a recycled tile shows no
				// leftover state.
				var container = (RelativeLayout)(convertView ?? _activity.LayoutInflater.Inflate(Resource.Layout.MyTileSelectionItem, null));

				var brand = _items[position];

				Fonts.ApplyCustomFonts(container);

				var image = container.FindViewById<ImageView>(Resource.Id.image);
				image.SetImageResource(brand.DrawableID);

				var label = container.FindViewById<TextView> (Resource.Id.label);
				// An empty title hides the label, so the tile shows only its image.
				if (string.IsNullOrEmpty (brand.Title)) 
				{
					label.Visibility = ViewStates.Gone;
				} 
				else 
				{
					label.Visibility = ViewStates.Visible;
					label.Text = brand.Title;
				}

				var checkbox = container.FindViewById<CheckBox> (Resource.Id.checkbox);
				checkbox.Checked = brand.IsChecked;

				return container;
			}
		}
	}
}
