/*
 * Shows the details of a scanned gift card using four string extras from the starting intent, each
 * keyed by one of the public constants below. Every value goes into its own text view. A missing,
 * empty or unparsable value is shown as the generic_unknown string instead. Dates are parsed with
 * nl-NL rules and shown again as day, full month name and year.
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
using System.Globalization;

namespace SELTARIX.Droid
{
	[Activity (Label = "@string/scanned_gift_card_label", ScreenOrientation = ScreenOrientation.Portrait)]	
    [IndexedViews("ScannedGiftCard")]

    public class ScannedGiftCardActivity : ActionBarActivity
	{
        /// <summary>
        /// Intent extra keys. ScannerActivity fills them, formatting each value with the nl-NL
        /// culture, when it opens this screen.
        /// </summary>
        public const string AMOUNT = "AMOUNT";
        public const string VALIDTILL = "VALIDTILL";
        public const string SCANNEDDATETIME = "SCANNEDDATETIME";
        public const string SCANNEDNUMBER = "SCANNEDNUMBER";

        /// <summary>
        /// This field and the four text views are never assigned in this class. OnCreate calls
        /// Utility.AutoWireViews before it uses them.
        /// </summary>
        private ViewGroup _rootView;

        private TextView _numberText;
        private TextView _balanceText;
        private TextView _scannedDateText;
        private TextView _validTillText;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			// Create your application here
            SetContentView(Resource.Layout.activity_scanned_gift_card);
            Utility.AutoWireViews(this);
            _rootView.ApplyCustomFonts();

            Utility.ConfigureActionBar(this);

            string strCustomTitle = GetString(Resource.String.scanned_gift_card_label);
            SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, strCustomTitle);

            Intent intent = Intent;
            if (intent != null)
            {
                var strAmount = intent.GetStringExtra(AMOUNT);
                var strValidTill = intent.GetStringExtra(VALIDTILL);
                var strScanned = intent.GetStringExtra(SCANNEDDATETIME);
                var strNumber = intent.GetStringExtra(SCANNEDNUMBER);

                if (!String.IsNullOrEmpty(strAmount))
                {
                    // The amount is not parsed. It is shown exactly as received with a euro
                    // prefix, so an nl-NL "12,5" from the scanner appears as "€ 12,5".
                    _balanceText.Text = "€ " + strAmount;
                }
                else
                {
                    _balanceText.Text = GetString(Resource.String.generic_unknown);
                }
                if (!String.IsNullOrEmpty(strValidTill))
                {
                    try
                    {
                        // Parsed with nl-NL rules, so the day comes before the month. The result
                        // is formatted with the thread's current culture, and a parse exception
                        // falls back to generic_unknown.
                        _validTillText.Text = DateTime.Parse(strValidTill, CultureInfo.CreateSpecificCulture("nl-NL")).ToString("d MMMM yyyy");
                    }
                    catch (Exception)
                    {
                        _validTillText.Text = GetString(Resource.String.generic_unknown);
                    }

                }
                else
                {
                    _validTillText.Text = GetString(Resource.String.generic_unknown);
                }
                // Only null is checked here. An empty string reaches DateTime.Parse, throws, and
                // ends up as generic_unknown through the catch.
                if (strScanned != null)
                {
                    try
                    {
                        // The same text is parsed twice, once for the date part and once for the
                        // HH:mm time, and both are put into one sentence.
                        _scannedDateText.Text = string.Format("Gescand op {0} om {1}.", DateTime.Parse(strScanned, CultureInfo.CreateSpecificCulture("nl-NL")).ToString("d MMMM yyyy"), DateTime.Parse(strScanned, CultureInfo.CreateSpecificCulture("nl-NL")).ToString("HH:mm"));
                    }
                    catch (Exception)
                    {
                        _scannedDateText.Text = GetString(Resource.String.generic_unknown);
                    }
                } else
                {
                    _scannedDateText.Text = GetString(Resource.String.generic_unknown);
                }
                if (strNumber != null)
                {
                    try
                    {
                        _numberText.Text = strNumber;
                    }
                    catch (Exception)
                    {
                        _numberText.Text = GetString(Resource.String.generic_unknown);
                    }
                } else
                {
                    _numberText.Text = GetString(Resource.String.generic_unknown);
                }
            }
		}

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            if (id == Android.Resource.Id.Home)
            {
                // Home closes this screen with Finish, returning to the activity that opened it.
                this.Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
	}
}
