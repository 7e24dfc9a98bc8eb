/*
 * Hosts a WebView that loads the START_URL extra and shows the TITLE extra in the action bar;
 * CreateIntent sets both. The activity is passed to Utility.Configure along with the web view, and
 * as an IProgressScreen it drives its progress bar. Up and the back key both step through the web
 * view's history first; at its start, Up finishes and back falls to default handling. The nested
 * client syncs cookies after each page and logs load errors.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Webkit;
using Android.Widget;
using Android.Content.PM;
using Android.Views;
using Android.Content;
using Android.Graphics;
using Android.App;
using Android.Util;

namespace SELTARIX.Droid
{
	[Android.App.Activity(ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden)]	
	public class WebViewActivity : ActionBarActivity, IProgressScreen
	{
		/// <summary>
		/// Extra keys written by CreateIntent and read in OnCreate.
		/// </summary>
		const string TITLE = "Title";
		const string START_URL = "Start URL";
		WebView _webView;
		ProgressBar _webProgressBar;
        string strTitle;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView(Resource.Layout.activity_webView);
			Utility.AutoWireViews (this);

            strTitle = Intent.GetStringExtra(TITLE);

            SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, strTitle);

			Utility.ConfigureActionBar (this, true);
			SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			SupportActionBar.SetHomeButtonEnabled (false);

            MyWebViewClient myClient = new MyWebViewClient();
            _webView.SetWebViewClient(myClient);

            Utility.Configure (_webView, this, this);
            
			// Load web-site
			_webView.LoadUrl(Intent.GetStringExtra (START_URL));
		}



		public static Intent CreateIntent(Activity activity, string title, string url) {
            Intent returnIntent = new Intent(activity, typeof (WebViewActivity));
			returnIntent.PutExtra (TITLE, title);
			returnIntent.PutExtra (START_URL, url);
			return returnIntent;
		}

		public void SetProgress (int progress) {
			_webProgressBar.Progress = progress;
		}

		public void SetProgressBarVisibility (bool visible) {
			// Gone rather than Invisible, so a hidden bar takes no layout space.
			_webProgressBar.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
		}

		// eigen knoppen boven
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId) {
			case global::Android.Resource.Id.Home:
				// For example, after following two links, Up goes back twice and the third press
				// closes the screen.
				if (_webView.CanGoBack()) {
					_webView.GoBack ();
				} else {
					Finish ();	
				}
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		// eventlistener om terug te gaan
		public override bool OnKeyDown(Keycode keyCode, KeyEvent e) {
			// Returning true consumes the key. At the start of history, back falls through to the
			// default handling.
			if ((keyCode == Keycode.Back)) {
				if (_webView.CanGoBack()) {
					_webView.GoBack ();
					return true;	
				}
			}
			return base.OnKeyDown(keyCode, e);
		}

        private class MyWebViewClient : WebViewClient
        {
            private string TAG = "MyWebViewClient";
            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
            }
            public override void OnPageFinished(WebView view, string url)
            {
                // Writes in-memory cookies to persistent storage once each page has loaded.
                CookieSyncManager.Instance.Sync();
                base.OnPageFinished(view, url);
            }
            public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
            {
                // Logs the error code and description under TAG before the base handling runs.
                Log.Error(TAG, "Error " + errorCode + ": " + description);
                base.OnReceivedError(view, errorCode, description, failingUrl);
            }
        }

	}
}
