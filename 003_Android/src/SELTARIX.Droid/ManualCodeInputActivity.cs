/*
 * Lets the user type a code by hand, looks it up in the background and routes the result to the
 * right screen. OnCreate wires an edit box and a button. A click shows a blocking progress dialog
 * and starts a worker thread that calls RetrieveItemDetails, then dismisses the dialog on the UI
 * thread. RetrieveItemDetails fetches the result through DataManager and, back on the UI thread,
 * opens a gift-card screen, opens a web page for an article, or shows a not-found toast. The
 * dialog is kept in a field so the worker thread can reach it when it finishes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Android.Support.V7.App;
using SELTARIX.Core;
using Android.Graphics.Drawables;
using Android.Support.V4.Widget;
using Android.Text;
using System.Threading;
using Rallara.Android.Graphics;
using Java.Lang;

namespace SELTARIX.Droid
{
	[Activity(Label = "@string/manualinput_label", ScreenOrientation = ScreenOrientation.Portrait)]
	[IndexedViews("ManualCodeInput")]
	public class ManualCodeInputActivity : ActionBarActivity
	{
		/// <summary>
		/// None of these view fields is assigned in this class; OnCreate relies on
		/// Utility.AutoWireViews to fill them before they are used.
		/// </summary>
		private ViewGroup _rootView;
		private EditText _editText;
		private Button _button;
		private ProgressBar _progressBar;
		private ProgressDialog _dialog;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.ManualCodeInput);
			Utility.AutoWireViews(this);

			Fonts.ApplyCustomFonts(_rootView);
			Utility.ConfigureActionBar(this, true);
			
			var title = GetString(Resource.String.manualinput_title);
			SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, title);

			// The button is enabled only while there is text, so an empty code cannot be submitted
			// by a tap; the check inside Click repeats the same guard.
			_editText.TextChanged += (sender, e) => _button.Enabled = _editText.Text.Length > 0;
			_button.Click += (sender, e) =>
			{
				if (!string.IsNullOrEmpty(_editText.Text))
				{
					_dialog = Utility.ShowStyledProgressDialog(this, "", GetString(Resource.String.txt_barcode_progresstext), false);
					// The lookup runs on a new thread so the network call does not block the UI.
					// The dialog is dismissed only after RetrieveItemDetails returns, by which
					// time that method has already queued its own UI work.
					new System.Threading.Thread(new System.Threading.ThreadStart(() =>
					{
						this.RetrieveItemDetails(_editText.Text);
						RunOnUiThread(() => _dialog.Dismiss());

					})).Start();
				}
			};
		}

		/// <summary>
		/// Runs on the worker thread. The blocking fetch happens here, and every toast, intent and
		/// StartActivity call is posted to the UI thread.
		/// </summary>
		private void RetrieveItemDetails(string strBarcodeNumber)
		{
            // scan barcode on the web and display result
            var barcodeResult = new DataManager().getScannedItem(strBarcodeNumber);

            // Notify result of web scan
            RunOnUiThread(() =>
            {
                Intent oIntent;

                // If no result
                if (barcodeResult == null)
                {
                    // A null result and every unmatched case end in the same toast, with the
                    // entered code put into the message.
                    Toast.MakeText(this, string.Format(GetString(Resource.String.txt_barcode_notfound), strBarcodeNumber), ToastLength.Long).Show();
                }
                else if (barcodeResult.BarcodeType == Rallara.StoreLocator.DataExport.v20.BarcodeType.GIFTCARD && barcodeResult.ResponseCode == Rallara.StoreLocator.DataExport.v20.BarcodeScanResponse.EnumResponseCodes.Succes)
                {
                    //GiftCard
                    oIntent = new Intent(this, typeof(ScannedGiftCardActivity));

                    // If the gift card details are missing, the gift-card screen still opens, just
                    // without any extras.
                    if (barcodeResult.GiftCardResult != null)
                    {
                        // Amounts and dates are formatted with the nl-NL culture, so the receiving
                        // screen gets, for example, a comma as the decimal separator.
                        if (!barcodeResult.GiftCardResult.Saldo.Equals(null))
                            oIntent.PutExtra("AMOUNT", barcodeResult.GiftCardResult.Saldo.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("nl-NL")));

                        
                        if (!barcodeResult.GiftCardResult.ValidTill.Equals(null))
                            oIntent.PutExtra("VALIDTILL", barcodeResult.GiftCardResult.ValidTill.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("nl-NL")));

                        if (!barcodeResult.GiftCardResult.ValidTill.Equals(null))
                            oIntent.PutExtra("SCANNEDDATETIME", DateTime.Now.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("nl-NL")));

                        if (!string.IsNullOrEmpty(strBarcodeNumber))
                            oIntent.PutExtra("SCANNEDNUMBER", strBarcodeNumber);
                    }
                    
                    // The gift-card screen opens for every successful gift-card result, whether or
                    // not any extras were added.
                    StartActivity(oIntent);
                }
                else if (barcodeResult.BarcodeType == Rallara.StoreLocator.DataExport.v20.BarcodeType.ARTICLE && barcodeResult.ResponseCode == Rallara.StoreLocator.DataExport.v20.BarcodeScanResponse.EnumResponseCodes.Succes && barcodeResult.FredHopperResult.Articles.Count > 0)
                {
                    //Fredhopper result
                    var strURL = string.Format("{0}{1}", barcodeResult.FredHopperResult.SearchPage, strBarcodeNumber);

                    // The page address is the search page with the typed code appended; for
                    // example, SearchPage "S" and code "123" give "S123".
                    StartActivity(WebViewActivity.CreateIntent(this, GetString(Resource.String.txt_barcode_articlepage), strURL));
                }
                else // Error or no barcode
                {
                    Toast.MakeText(this, string.Format(GetString(Resource.String.txt_barcode_notfound), strBarcodeNumber), ToastLength.Long).Show();
                }
            }); // RunOnUiThread
		}//RetrieveItemDetails

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				// The action bar's home arrow behaves like the back button.
				case Android.Resource.Id.Home:
					this.OnBackPressed();
					return true;
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}
