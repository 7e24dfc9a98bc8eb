/*
 * Hosts a ZXing scanner fragment limited to one-dimensional barcodes and acts on each decoded
 * code. The scan callback passes non-empty results to RetrieveItemDetails. When the activity was
 * opened normally, RetrieveItemDetails looks the code up through DataManager and opens either the
 * gift-card screen or a product web page. When a caller started it for a result, it hands the raw
 * code back under the BARCODE extra. A custom overlay on the scanner adds an info dialog and
 * buttons for manual input and recent scans.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using ZXing;
using ZXing.Mobile;

using Rallara.Android.Graphics;
using Android.Graphics;

using Android.Support.V4.App;
using Android.Support.V7.App;

using System.Runtime.CompilerServices;
using Rallara.StoreLocator.DataExport.v20;
using SELTARIX.Core;
using System.Globalization;

namespace SELTARIX.Droid
{
    [Activity(Label = "@string/scanner_activity_label", ScreenOrientation = ScreenOrientation.Portrait)]
    [IndexedViews("Scanner")]

    public class ScannerActivity : ActionBarActivity
    {
        /// <summary>
        /// Extra key under which the scanned text is returned to a caller that started this
        /// activity for a result.
        /// </summary>
        public const string BARCODE = "Barcode";

        private ViewGroup _rootView;

        ZXingScannerFragment scanFragment;

        /// <summary>
        /// Shown in one RunOnUiThread lambda and dismissed in a later one. The dismiss runs after
        /// the show, so it finds the field set.
        /// </summary>
        ProgressDialog _dialog;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            RequestedOrientation = ScreenOrientation.Portrait;

            // Create your application here
            SetContentView(Resource.Layout.activity_scanner);
            Utility.AutoWireViews(this);
            _rootView.ApplyCustomFonts();

            Utility.ConfigureActionBar(this);

            string strCustomTitle = GetString(Resource.String.scanner_activity_label);
            SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, strCustomTitle);

            // A null result or empty text is treated as a cancelled scan and only raises a toast.
            // Only a real code reaches RetrieveItemDetails.
            scanFragment = new ZXingScannerFragment(
                result =>
                {
                    if (result == null || string.IsNullOrEmpty(result.Text))
                    {
                        Toast.MakeText(this, "Scanning Cancelled", ToastLength.Long).Show();
                        return;
                    }

                    RetrieveItemDetails(result);
                }, new MobileBarcodeScanningOptions
                {
                    PossibleFormats = new List<ZXing.BarcodeFormat>()
                    {
                        ZXing.BarcodeFormat.All_1D
                    }
                }
            );

            // Together with CustomOverlayView set below, this places the inflated
            // header_scanner_with_buttons layout over the scanner.
            scanFragment.UseCustomView = true;

            var overlayView = LayoutInflater.FromContext(this).Inflate(Resource.Layout.header_scanner_with_buttons, null);
            overlayView.FindViewById<ImageButton>(Resource.Id.info_button).Click += (sender, e) => {
                // Every tap on the info button builds a new dialog from dialog_scanner_info. The
                // three text views get the font_baselinesmed typeface explicitly after
                // ApplyCustomFonts.
                var builder = new Android.App.AlertDialog.Builder(this);
                var customView = (ViewGroup)LayoutInflater.Inflate(Resource.Layout.dialog_scanner_info, null);
                customView.ApplyCustomFonts();
                builder.SetView(customView);
                var alertDialog = builder.Create();

                var typeface = Fonts.GetTypeface(this, Resource.Id.font_baselinesmed);
                customView.FindViewById<TextView>(Resource.Id.textView1).Typeface = (typeface);
                customView.FindViewById<TextView>(Resource.Id.textView2).Typeface = (typeface);
                customView.FindViewById<TextView>(Resource.Id.textView3).Typeface = (typeface);

                customView.FindViewById<ImageButton>(Resource.Id.close_button).Click += (sender2, e2) =>
                {
                    // Cancels only the dialog captured by this closure, the one built in the same
                    // tap.
                    alertDialog.Cancel();
                };

                alertDialog.Show();
            };
            overlayView.FindViewById<LinearLayout>(Resource.Id.manual_input_button).Click += (sender, e) => {
                StartActivity(new Intent(this, typeof(ManualCodeInputActivity)));
            };
            overlayView.FindViewById<LinearLayout>(Resource.Id.my_scans_button).Click += (sender, e) => {
                StartActivity(new Intent(this, typeof(RecentScansActivity)));
            };
            scanFragment.CustomOverlayView = overlayView;

            // The scanner is added without a back-stack entry, so back leaves the activity through
            // OnBackPressed.
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.container, scanFragment)
                .Commit();
        }

        public override void OnBackPressed()
        {
            // Marks the result as cancelled, so a caller waiting for a barcode receives no code
            // when the user backs out.
            SetResult(Android.App.Result.Canceled);
            base.OnBackPressed();
        }

        /// <summary>
        /// Branches on CallingActivity. Null means the activity was opened with a plain
        /// StartActivity, so the code is looked up and acted on here. Non-null means a caller asked
        /// for a result and only gets the text back.
        /// </summary>
        private void RetrieveItemDetails(ZXing.Result result)
        {
            //Which activity are we coming from?
            //Coming from a main screen, open a new activity.
            if (CallingActivity == null)
            {
                RunOnUiThread(() => { _dialog = Utility.ShowStyledProgressDialog(this, "", GetString(Resource.String.scanner_progress_retrievingbarcode), false); });
                // The lookup runs on whatever thread called this method, between the two UI-thread
                // posts. A null return shows the no-result toast containing the scanned code.
                var scan = new DataManager().getScannedItem(result.Text);
                RunOnUiThread(() =>
                {
                    _dialog.Dismiss();
                    if (scan == null)
                    {
                        Toast.MakeText(this, string.Format(GetString(Resource.String.scanner_data_info_noresult), result.Text), ToastLength.Long).Show();
                        return;
                    }
                    // Only a successful GIFTCARD response opens ScannedGiftCardActivity. Each
                    // extra is added only when its value is present, and that screen shows
                    // generic_unknown for any extra that is missing.
                    if (scan.BarcodeType == BarcodeType.GIFTCARD && scan.ResponseCode == BarcodeScanResponse.EnumResponseCodes.Succes)
                    {
                        Intent intent = new Intent(this, typeof(ScannedGiftCardActivity));
                        if ((scan.GiftCardResult != null))
                        {
                            if (!(scan.GiftCardResult.Saldo.Equals(null)))
                            {
                                // Formatted with nl-NL, so a balance of 12.5 becomes "12,5", which
                                // the gift-card screen shows after a euro sign.
                                intent.PutExtra(ScannedGiftCardActivity.AMOUNT, scan.GiftCardResult.Saldo.ToString(CultureInfo.CreateSpecificCulture("nl-NL")));
                            }
                            if (!(scan.GiftCardResult.ValidTill.Equals(null)))
                            {
                                // Written as nl-NL text so ScannedGiftCardActivity can parse it
                                // back with the same culture.
                                intent.PutExtra(ScannedGiftCardActivity.VALIDTILL, scan.GiftCardResult.ValidTill.ToString(CultureInfo.CreateSpecificCulture("nl-NL")));
                            }
                            if (!(scan.GiftCardResult.ValidTill.Equals(null)))
                            {
                                // The scan time is the device's local time now, not a value from
                                // the response.
                                intent.PutExtra(ScannedGiftCardActivity.SCANNEDDATETIME, DateTime.Now.ToString(CultureInfo.CreateSpecificCulture("nl-NL")));
                            }
                            if (!String.IsNullOrEmpty(result.Text))
                            {
                                intent.PutExtra(ScannedGiftCardActivity.SCANNEDNUMBER, result.Text);
                            }
                        }
                        StartActivity(intent);
                    }
                    else if (scan.BarcodeType == BarcodeType.ARTICLE && scan.ResponseCode == BarcodeScanResponse.EnumResponseCodes.Succes)
                    {
                        if (scan.FredHopperResult.Articles.Count != 0) {
                            // The SearchPage text is followed directly by the raw scanned code,
                            // with no separator or encoding.
                            string strQuery = string.Format("{0}{1}", scan.FredHopperResult.SearchPage, result.Text);
                            StartActivity(WebViewActivity.CreateIntent(this, GetString(Resource.String.scanner_datainfo_label), strQuery));
                        }
                        else
                        {
                            Toast.MakeText(this, string.Format(GetString(Resource.String.scanner_data_info_noresult), result.Text), ToastLength.Long).Show();
                        }
                    }
                    else
                    {
                        // Any other barcode type, or a response code other than Succes, ends in
                        // the same no-result toast.
                        Toast.MakeText(this, string.Format(GetString(Resource.String.scanner_data_info_noresult), result.Text), ToastLength.Long).Show();
                    }
                });
            }
            //Started for a result, hand the code back.
            else
            {
                RunOnUiThread(() =>
                {
                    // Returns OK with the code under BARCODE and closes the scanner.
                    SetResult(Android.App.Result.Ok, new Intent().PutExtra(BARCODE, result.Text));
                    Finish();
                });
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            if (id == Android.Resource.Id.Home)
            {
                // Home goes through OnBackPressed, so the caller also receives Canceled.
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
