/*
 * Signs a user in with email and password. After a basic check, a background task first registers
 * the device and then calls loginUser. On the UI thread, a zero response code stores the session
 * token and a UTC timestamp in private shared preferences, notifies MainActivity.SharedInstance,
 * returns Ok and closes the screen. Any other response shows a wrong-password message with the
 * fields in orange, and a failed device registration shows an alert. The register button opens
 * RegisterActivity for a result, and an Ok from it closes this screen too.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Rallara.Android.Graphics;
using Rallara.StoreLocator.DataExport.v20;
using SELTARIX.Core;
using Rallara.StoreLocator.DataExport;

namespace SELTARIX.Droid
{
	[IndexedViews("Login")]
	[Activity(Label = "@string/login_label", WindowSoftInputMode = SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
	public class LoginActivity : ActionBarActivity
	{
		/// <summary>
		/// Intent extra keys that OnBackPressed reads.
		/// </summary>
		public const string CALLEDFROMSETTINGS = "CALLEDFROMSETTINGS";
		public const string CALLEDFROMBECOMEVIP = "CALLEDFROMBECOMEVIP";
		ViewGroup _rootView;
		EditText _emailAddressEditText;
		EditText _passwordEditText;
		Button _loginButton;
		Button _forgotPasswordButton;
		Button _registerButton;
		ProgressBar _loginProgress;
		TextView _loginErrorMessageText;

		protected override void OnCreate (Bundle bundle)
		{
			//Login Screen code

			base.OnCreate (bundle);

			SetContentView (Resource.Layout.LoginScreen);
			Utility.AutoWireViews (this);
			Fonts.ApplyCustomFonts (_rootView);

			Utility.ConfigureActionBar (this, true);

			string title = GetString (Resource.String.login_label);
			SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, title);

			// these event will toggle the enabled state of the Login Button
			_emailAddressEditText.TextChanged += HandleTextChanged;
			_passwordEditText.TextChanged += HandleTextChanged;

			_loginButton.Click += ButtonClicked;
			// Opens the forgot-password page in WebViewActivity instead of ForgotPasswordActivity.
			_forgotPasswordButton.Click += (sender, e) => 
			{
				//show the forgot password dialog box in WebView Activity
				string urlString = string.Format ("https://m{0}.vd.example/account/send_password.jsf?email=", "");
				StartActivity (WebViewActivity.CreateIntent (this, GetString (Resource.String.forgotpassword_label), urlString));
			};

			_registerButton.Click += (sender, e) =>
			{
				// send user to the Register screen and wait for a response
				StartActivityForResult (new Intent (this, typeof (RegisterActivity)), REQ_CODE_REGISTER);

				// dismiss the keyboard (if it is showing)
				var inputManager = (InputMethodManager) GetSystemService (Context.InputMethodService);
				// Uses the password field's window token to hide the keyboard before the register
				// screen appears.
				inputManager.HideSoftInputFromWindow (_passwordEditText.WindowToken, HideSoftInputFlags.None);
			};
		}

		/// <summary>
		/// Matched in OnActivityResult to tell a register result apart from other results.
		/// </summary>
		const int REQ_CODE_REGISTER = 10;

		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			// A successful registration also closes login, so the user goes straight back to the
			// screen that opened it.
			if (requestCode == REQ_CODE_REGISTER && resultCode == Result.Ok)
				this.Finish ();
		}

		public override void OnBackPressed ()
		{
			// The back press is ignored only when both extras are true; in every other case the
			// screen returns Canceled and closes.
			if (!Intent.GetBooleanExtra (CALLEDFROMSETTINGS, false) || 
				!Intent.GetBooleanExtra (CALLEDFROMBECOMEVIP, false)) {
			
				SetResult (Result.Canceled);
				base.OnBackPressed ();
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			int itemId = item.ItemId;

			if (itemId == global::Android.Resource.Id.Home) {
				this.Finish ();
				return true;
			}

			return base.OnOptionsItemSelected (item); 
		}

		void HandleTextChanged (object sender, TextChangedEventArgs e)
		{
			// Both fields must be non-empty. The colour reset undoes the orange error colour as
			// soon as the user edits either field.
			_loginButton.Enabled = _emailAddressEditText.Text.Length > 0 && _passwordEditText.Text.Length > 0;
			_emailAddressEditText.SetTextColor (Resources.GetColor (Resource.Color.FontBlack));
			_passwordEditText.SetTextColor (Resources.GetColor (Resource.Color.FontBlack));
		}

		void ButtonClicked (object sender, EventArgs e)
		{
			// Writing the trimmed text back also fires HandleTextChanged, and an email made only
			// of spaces becomes empty here and hits the check below.
			_emailAddressEditText.Text = _emailAddressEditText.Text.Trim ();

			if (_emailAddressEditText.Text == "" || _passwordEditText.Text == "")
			{
				_loginErrorMessageText.Text = GetString (Resource.String.login_message_fillfields);
				_loginErrorMessageText.Visibility = ViewStates.Visible;
				return;
			}

			_loginProgress.Visibility = ViewStates.Visible;
			_loginButton.Enabled = false;
			_loginButton.Text = GetString (Resource.String.login_button_loading);

			// Read on the UI thread before the task starts, so the background code never touches
			// the views.
			string email = _emailAddressEditText.Text;
			string password = _passwordEditText.Text;

			// User clicked Login Button - attempt to contact server and login.
			var loginTask = new System.Threading.Tasks.Task (() => {

				//first register device
				DataManager dataManager = new SELTARIX.Core.DataManager ();
				// Login is attempted only after this succeeds; both calls use the same per-user
				// device id.
				bool isRegistered = dataManager.registerDevice (Utility.GetUniqueDeviceIDperUser (this));

				//login user
				if (isRegistered) {

					LoginUserResponse loginResponse = new DataManager ().loginUser (
						email,
						password, 
						Utility.GetUniqueDeviceIDperUser (this));

					// return to Main Thread to perform UI tasks
					RunOnUiThread (() => 
						{
							// Zero is the only success code; any other value is shown as a
							// wrong-password error.
							if (loginResponse.ResponseCode == 0) {

								//set session token
								ISharedPreferences prefs = GetSharedPreferences (PackageName, FileCreationMode.Private);
								ISharedPreferencesEditor editor = prefs.Edit ();
								editor.PutString ("SESSTOKEN", loginResponse.HybrisSessionToken);
								editor.Commit ();

								editor = prefs.Edit ();
								// The login time is stored as UTC text next to the token, in a
								// separate edit and commit.
								editor.PutString ("SESSTOKENTIME", DateTime.Now.ToUniversalTime ().ToString ());
								editor.Commit ();

								MainActivity.SharedInstance.Login ();

								if (Intent != null) {
									SetResult (Result.Ok);
								}

								Finish ();

							} else {
								// Restores the button and hides progress so that the user can try
								// again.
								_loginProgress.Visibility = ViewStates.Gone;
								_loginButton.Enabled = true;
								_loginButton.Text = GetString (Resource.String.login_button_inloggen);

								_loginErrorMessageText.Text = GetString (Resource.String.login_message_wrongpassword);
								_loginErrorMessageText.Visibility = ViewStates.Visible;

								_emailAddressEditText.SetTextColor (Resources.GetColor (Resource.Color.FontOrange));
								_passwordEditText.SetTextColor (Resources.GetColor (Resource.Color.FontOrange));
							}
						});	
				} else {
					RunOnUiThread (() => 
						{
							_loginProgress.Visibility = ViewStates.Gone;
							_loginButton.Enabled = true;
							_loginButton.Text = GetString (Resource.String.login_button_inloggen);

							Utility.ShowAlert (this, "Fout", "Er is iets mis gegaan tijdens het inloggen op jouw account.");
						});
				}
			});

			loginTask.Start ();
		}
	}
}
