/*
 * Asks for an email address and confirms a password reset after a short wait. The send button is
 * enabled only while the field contains text. A click disables the button, shows progress, and
 * starts a task that sleeps three seconds off the UI thread. The task then returns to the UI
 * thread to show a toast with the entered address and close the screen.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using SELTARIX.Core;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.Support.V7.App;
using Android.Text;
using Rallara.Android.Graphics;
using Rallara.StoreLocator.DataExport.v20;

namespace SELTARIX.Droid
{
	[IndexedViews("ForgotPassword")]
	[Activity (Label = "@string/forgotpassword_label", ScreenOrientation = ScreenOrientation.Portrait)]
	public class ForgotPasswordActivity : ActionBarActivity
	{
		ViewGroup _rootView;
		EditText _emailAddressEditText;
		Button _button;
		ProgressBar _progressBar;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.ForgotPasswordScreen);
			// Must run before _rootView and the other fields are used below.
			Utility.AutoWireViews (this);
			Fonts.ApplyCustomFonts (_rootView);

			_emailAddressEditText.RequestFocus ();

			Utility.ConfigureActionBar (this, true);

			string title = GetString (Resource.String.forgotpassword_label);
			SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, title);

			// these event will toggle the enabled state of the Forgot Password Button
			_emailAddressEditText.TextChanged += HandleTextChanged;

			_button.Click += ButtonClicked;
		}

		void HandleTextChanged (object sender, TextChangedEventArgs e)
		{
			// Any character counts, including spaces.
			_button.Enabled = _emailAddressEditText.Text.Length > 0;
		}

		void ButtonClicked (object sender, EventArgs e)
		{
			_emailAddressEditText.ClearFocus ();

			_progressBar.Visibility = ViewStates.Visible;
			// Disabled so that repeated taps cannot start more tasks; the screen closes
			// afterwards, so it is never re-enabled.
			_button.Enabled = false;
			_button.Text = GetString (Resource.String.forgotpassword_button_sending);

			var sendTask = new Task (() =>
				{
					// simulate call to server
					System.Threading.Thread.Sleep (3000);
					// Toast and Finish touch the UI, so they must run on the UI thread rather than
					// on the task's thread.
					RunOnUiThread (() =>
						{
							Toast.MakeText (this, string.Format (GetString (Resource.String.forgotpassword_sent_formatstring), _emailAddressEditText.Text), 
								ToastLength.Long).Show ();
							this.Finish ();
						});
				});
			sendTask.Start ();
		}
	}
}
