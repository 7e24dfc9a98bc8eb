/*
 * Lists the kept scans from ScannerResult as type, id and scan date. A tap on a gift card opens
 * ScannedGiftCardActivity with its balance, validity and number. Taps on articles do nothing.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Rallara.StoreLocator.DataExport.v20;
using SELTARIX.Core.ViewModels;

namespace SELTARIX.Droid
{
	/// <summary>
	/// My scans, the oldest first; a gift card opens its balance.
	/// </summary>
	[Activity (Label = "@string/recentscans_label", ScreenOrientation = ScreenOrientation.Portrait)]
	public class RecentScansActivity : ActionBarActivity
	{
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.List);
			Utility.ConfigureActionBar (this, true);
			SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, GetString (Resource.String.recentscans_label));

			var scans = new ScannerResult ().GetImportedFileList ();
			var list = FindViewById<ListView> (Android.Resource.Id.List);
			// A scan counts as a gift card when its BarcodeType equals the GIFTCARD enum name. Any
			// other type is labelled as an article.
			list.Adapter = new ArrayAdapter<string> (this, Resource.Layout.ListItemText, scans.Select (scan => string.Format ("{0} {1}, {2}",
				GetString (scan.BarcodeType == BarcodeType.GIFTCARD.ToString () ? Resource.String.recentscans_giftcard : Resource.String.recentscans_article), scan.Id, scan.ScanDate)).ToList ());
			list.ItemClick += (sender, e) => {
				// The adapter was built from the same scans in the same order, so the position
				// indexes them directly.
				var scan = scans [e.Position];
				if (scan.BarcodeType == BarcodeType.GIFTCARD.ToString ()) {
					// the scan was kept in the current culture; the balance screen reads nl-NL
					var intent = new Intent (this, typeof(ScannedGiftCardActivity));
					// Saldo and ValidTill are parsed in the current culture, so a value in another
					// format throws here.
					intent.PutExtra (ScannedGiftCardActivity.AMOUNT, decimal.Parse (scan.Saldo).ToString (CultureInfo.CreateSpecificCulture ("nl-NL")));
					intent.PutExtra (ScannedGiftCardActivity.VALIDTILL, DateTime.Parse (scan.ValidTill).ToString (CultureInfo.CreateSpecificCulture ("nl-NL")));
					intent.PutExtra (ScannedGiftCardActivity.SCANNEDNUMBER, scan.Id);
					StartActivity (intent);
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
