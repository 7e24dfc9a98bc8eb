using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Rallara.Android.Graphics;
using SELTARIX.Core;
using SELTARIX.Core.ViewModels;

namespace SELTARIX.Droid
{
	/// <summary>
	/// The advantages of VIP, and becoming one; a user not logged in logs in first.
	/// </summary>
	[Activity (Label = "@string/becomevip_label", ScreenOrientation = ScreenOrientation.Portrait)]
	[IndexedViews("BecomeVIP")]
	public class BecomeVIPActivity : ActionBarActivity
	{
		/// <summary>
		/// Passed to MainActivity.SharedInstance.StartActivityForResult, so MainActivity rather
		/// than this activity receives the login result. This activity finishes right away.
		/// </summary>
		public const int REQ_CODE_LOGIN = 98;

		ViewGroup _rootView;
		Button _becomeVIPButton;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.activity_become_vip);
			// _rootView and _becomeVIPButton are assigned nowhere else in this class, so this call
			// must come before they are used below.
			Utility.AutoWireViews (this);
			Fonts.ApplyCustomFonts (_rootView);
			Utility.ConfigureActionBar (this, true);
			SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, GetString (Resource.String.becomevip_label));

			// A logged-in customer is sent through updateProfile with isVip true. On success
			// MainActivity.Login runs and an alert closes the screen. On failure an error alert is
			// shown and the screen stays open.
			_becomeVIPButton.Click += (sender, e) => {
				if (!MainActivity.SharedInstance.loggedIn) {
					// MainActivity opens this screen again once the login succeeded
					var intent = new Intent (this, typeof(LoginActivity));
					intent.PutExtra (LoginActivity.CALLEDFROMBECOMEVIP, true);
					MainActivity.SharedInstance.StartActivityForResult (intent, REQ_CODE_LOGIN);
					Finish ();
				} else if (new DataManager ().updateProfile (CustomerData.customerInf, true, Utility.GetUniqueDeviceIDperUser (this))) {
					MainActivity.SharedInstance.Login ();
					Utility.ShowAlertAndClose (this, "VIP", GetString (Resource.String.becomevip_done));
				} else {
					Utility.ShowAlert (this, "Fout", GetString (Resource.String.becomevip_error));
				}
			};
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// The action bar's home arrow just closes the screen.
			if (item.ItemId == global::Android.Resource.Id.Home) {
				Finish ();
				return true;
			}
			return base.OnOptionsItemSelected (item);
		}
	}
}
