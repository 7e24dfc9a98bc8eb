/*
 * Voucher screen that applies fonts, titles the action bar from the label resource and loads a
 * picture from the PICTURE_URL extra. With a null or empty URL the image view keeps whatever the
 * layout gives it.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V4.View;
using Android.Widget;
using Android.Views;
using Android.Content.PM;
using Android.App;
using Java.Lang;
using UrlImageViewHelper;
using Rallara.Android.Graphics;


namespace SELTARIX.Droid
{
	[Android.App.Activity (Label = "@string/voucher_activity_label",
		ScreenOrientation = ScreenOrientation.Portrait)]	
	[IndexedViews("Voucher")]
	public class VoucherActivity : ActionBarActivity
	{
		/// <summary>
		/// Extra key that callers set to the picture's URL when starting this activity.
		/// </summary>
		public const string PICTURE_URL = "PICTURE_URL";
		ViewGroup _rootView;
		ImageView _image;
		TextView _actionText;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView(Resource.Layout.activity_voucher);
			Utility.AutoWireViews(this);
			Fonts.ApplyCustomFonts (_rootView);

			_actionText.Typeface = Fonts.GetTypeface (this, Resource.String.font_Bold);

			Utility.ConfigureActionBar(this, true);

			var title = GetString (Resource.String.voucher_activity_label);
			SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, title);


			if (Intent != null && !string.IsNullOrEmpty (Intent.GetStringExtra (PICTURE_URL))) {
				_image.SetUrlDrawable (Intent.GetStringExtra (PICTURE_URL));
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
			case global::Android.Resource.Id.Home:
				// Up behaves like the back button here.
				OnBackPressed();
				return true;
			// The cart item is consumed with no action.
			case Resource.Id.actionbarDefault_shoppingCart:
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
