/*
 * Shows a fixed VIP-card screen. OnCreate sets the layout, applies custom fonts under _rootView
 * and sets up the action bar title without reading any intent data, and the home button closes the
 * activity.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Rallara.Android.Graphics;

using Android.Support.V4.App;
using Android.Support.V7.App;

using Android.Content.PM;

namespace SELTARIX.Droid
{
    [Activity(Label = "@string/scanned_vip_card_label", ScreenOrientation = ScreenOrientation.Portrait)]
    [IndexedViews("ScannedVIPCard")]
    public class ScannedVIPCardActivity : ActionBarActivity
    {
        /// <summary>
        /// Never assigned in this class. Utility.AutoWireViews runs in OnCreate before
        /// ApplyCustomFonts uses it.
        /// </summary>
        private ViewGroup _rootView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Create your application here
            SetContentView(Resource.Layout.activity_scanned_vip_card);
            Utility.AutoWireViews(this);
            _rootView.ApplyCustomFonts();

            Utility.ConfigureActionBar(this);

            string strCustomTitle = GetString(Resource.String.scanned_vip_card_label);
            SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, strCustomTitle);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            if (id == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
