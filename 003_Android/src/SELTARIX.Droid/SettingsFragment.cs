/*
 * Shows the account settings screen. When the user is logged in, it fills the email field and
 * three email opt-in switches from the stored customer, and it wires up the info dialogs and
 * logout. Flipping an opt-in switch rebuilds a whole customer profile through CustomerSimple,
 * submits it with DataManager.updateProfile and reports the outcome in an alert. The push switch
 * instead registers or unregisters the device asynchronously, and the two HandleResponseMessage
 * overloads show a toast with the result and reset the switch on failure. The switches are the
 * shared state: CustomerSimple reads the three opt-in switches when it builds the profile.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Content;
using Android.Widget;
using SELTARIX.Core.ViewModels;
using Android.Graphics;
using SELTARIX.Core;
using Rallara.Android.Graphics;
using Rallara.StoreLocator.DataExport.v20;
using Rallara.StoreLocator.DataExport.v14;
using SELTARIX.Core.Services;
using Android.Support.V7.App;
using Android.Graphics.Drawables;
using UrlImageViewHelper;
using Android.App;
namespace SELTARIX.Droid
{
	[IndexedViews ("Settings")]
	public class SettingsFragment : Android.Support.V4.App.Fragment, CompoundButton.IOnCheckedChangeListener
	{
		/// <summary>
		/// All view fields below are assigned by Utility.AutoWireViews in OnCreateView, and nothing
		/// else in this class sets them.
		/// </summary>
		Switch _pushNotificationsSwitch;

		Switch _newsletterSwitch;
		Switch _VIPSwitch;
		Switch _heartbeatSwitch;

		ImageButton _newsletterButton;
		ImageButton _VIPButton;
		ImageButton _heartbeatButton;

		EditText _emailAddressEditText;

		public static int REQ_CODE_LOGIN = 99;
		LinearLayout _logoutButton;

		public override View OnCreateView (LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			var view = (ViewGroup)layoutInflater.Inflate (Resource.Layout.SettingsFragment, viewGroup, false);  
			Utility.AutoWireViews (this, view);

			string title = GetString (Resource.String.title_section_settings);
			((AppCompatActivity)this.Activity).SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this.Activity, title);
			
			Fonts.ApplyCustomFonts (view);

			// Logs out through the host activity, then replaces this screen with the home screen.
			// The cast requires the host to be MainActivity.
			_logoutButton.Click += (object sender, EventArgs e) => {
				var activity = (MainActivity)this.Activity;
				activity.Logout();
				activity.ShowFragment(new HomeFragment(), true);
			};

		    // Builds its own dialog from the InfoAlerts layout instead of calling
		    // Utility.ShowInfoDialog like the other two buttons. The close button in that layout
		    // cancels the dialog.
		    _newsletterButton.Click += (sender, args) => {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this.Activity);
                View dialogView = ((Android.Support.V7.App.AppCompatActivity)this.Activity).LayoutInflater.Inflate(Resource.Layout.InfoAlerts, null);
                builder.SetView(dialogView);
                Android.App.AlertDialog dialog = builder.Create();

			    dialogView.FindViewById<ImageButton>(Resource.Id.closeButton).Click += 
			        (sender2, e2) => dialog.Cancel();
			    
			    dialog.Show();

			};
		    
		    _VIPButton.Click += delegate {
					Utility.ShowInfoDialog(Resource.Layout.InfoVIP, this.Activity);
			};
			_heartbeatButton.Click += delegate {
					Utility.ShowInfoDialog(Resource.Layout.InfoHeartbeat, this.Activity);
			};

			// Only a logged-in user gets stored values; otherwise the field and switches keep
			// their layout defaults. Opt-in types other than the three switches are skipped, and a
			// type listed twice keeps its last value.
			if(MainActivity.SharedInstance.loggedIn){
				_emailAddressEditText.Text = CustomerData.customerInf.AccountEmail.EmailAddress;
				foreach (var item in CustomerData.customerInf.AccountEmail.Optins)
				{
					switch (item.OptinType) {
					case OptinTypeEmail.NewsLetter:
						_newsletterSwitch.Checked = item.Value;
						break;
					case OptinTypeEmail.HeartBeat:
						_heartbeatSwitch.Checked = item.Value;
						break;
					case OptinTypeEmail.VIP:
						_VIPSwitch.Checked = item.Value;
						break;
					default:
						break;
					}
				}

        	}

			
			// Listeners are attached only after the stored values are loaded, so the Checked
			// assignments above do not trigger a profile update.
			_newsletterSwitch.SetOnCheckedChangeListener (this);
			_VIPSwitch.SetOnCheckedChangeListener (this);
			_heartbeatSwitch.SetOnCheckedChangeListener (this);
			_pushNotificationsSwitch.CheckedChange += delegate(object sender, CompoundButton.CheckedChangeEventArgs e) {

				PushNotificationRegistrationService registrationService = new PushNotificationRegistrationService();
				// Pressed separates a user's touch from code that changes Checked. The failure
				// handlers clear Pressed before resetting Checked, so the reset fires this handler
				// again but neither branch runs. Example: registration fails, Pressed becomes
				// false, then Checked becomes false; the handler sees IsChecked false and Pressed
				// false and does nothing.
				if (e.IsChecked && _pushNotificationsSwitch.Pressed) {
					registrationService.RegisterAsync(Utility.GetUniqueDeviceIDperUser(this.Activity), "APNS", "2.0", HandleResponseMessage);
				}
				else {
					if (_pushNotificationsSwitch.Pressed) {
						registrationService.UnRegisterAsync(Utility.GetUniqueDeviceIDperUser(this.Activity), "APNS", "2.0", HandleResponseMessage);
					}
				}

			};

		    return view;
		}

		/// <summary>
		/// Callback for RegisterAsync, chosen by overload on the response type. A ResponseCode of 0
		/// counts as success; any other code unchecks the switch without starting another request.
		/// </summary>
		private void HandleResponseMessage (RegistrationResponseMessage message) {
			string result = "";
			if (message.ResponseCode == 0) {
				result = GetString (Resource.String.toggle_success);
			}
			else {
				result = GetString (Resource.String.toggle_error);
				this._pushNotificationsSwitch.Pressed = false;
				this._pushNotificationsSwitch.Checked = false;
			}
			Toast.MakeText (Activity, result, ToastLength.Long).Show ();
		}

		/// <summary>
		/// Unregister counterpart: on failure it puts back the checked state the user tried to
		/// leave.
		/// </summary>
		private void HandleResponseMessage (UnRegistrationResponseMessage message) {
			string result = "";
			if (message.ResponseCode == 0) {
				result = GetString (Resource.String.untoggle_success);
			}
			else {
				result = GetString (Resource.String.untoggle_error); 
				this._pushNotificationsSwitch.Pressed = false;
				this._pushNotificationsSwitch.Checked = true;
			}
			Toast.MakeText (Activity, result, ToastLength.Long).Show ();
		}


		/// <summary>
		/// One handler serves all three opt-in switches. It ignores which switch changed because
		/// CustomerSimple reads all three current states. With no stored customer the &amp;&amp;
		/// short-circuits, so no update is sent and the failure alert shows.
		/// </summary>
		public void OnCheckedChanged (CompoundButton switchButtonView, bool isChecked)
		{
			DataManager dataManager = new DataManager();
			var success = CustomerData.customerInf != null && dataManager.updateProfile(CustomerSimple(CustomerData.customerInf), (CustomerData.customerInf != null && !string.IsNullOrEmpty(CustomerData.customerInf.VIPCardNumber)), Utility.GetUniqueDeviceIDperUser(this.Activity));
		    if (success)
		    {
		        Utility.ShowAlert(Activity, "Gewijzigd", "De instelling is succesvol gewijzigd.");
		    }
		    else
		    {
                Utility.ShowAlert(Activity, "Niet gewijzigd", "Er is iets verkeerd gegaan bij het wijzigen van de instelling.");
		    }
			
		}

        /// <summary>
        /// Builds a fresh Customer from the stored one. ProfileAddress and AccountEmail are
        /// dereferenced unchecked, so both must be set. A missing delivery or invoice address
        /// becomes a copy of the profile address with country NL. The customer Email and SMS
        /// opt-ins and the fourth email opt-in are always true, and a null VIP card number becomes
        /// an empty string.
        /// </summary>
        public Customer CustomerSimple(Customer regCust)
		{
			var vipCard = regCust.VIPCardNumber ?? "";
			DateTime? birthday = null;
			if (regCust.DateOfBirth.HasValue) {
				birthday = regCust.DateOfBirth.Value;
			}

			return new Customer 
			{ 
				FirstName = regCust.FirstName,
				Infix = regCust.Infix,
				LastName = regCust.LastName, 
				Gender = regCust.Gender, 
				ProfileAddress = new Address
				{
					Street = regCust.ProfileAddress.Street,
					HouseNumber = regCust.ProfileAddress.HouseNumber, 
					HouseNumberExt = regCust.ProfileAddress.HouseNumberExt,
					PostalCode = regCust.ProfileAddress.PostalCode,
					City = regCust.ProfileAddress.City,
					CountryCode = "NL",
					Optins = new OptinAddress[0]
				},
				//Check for a null value for each address
				DeliveryAddress = (regCust.DeliveryAddress != null) ?
					new Address {
						Street = regCust.DeliveryAddress.Street,
						HouseNumber = regCust.DeliveryAddress.HouseNumber,
						HouseNumberExt = regCust.DeliveryAddress.HouseNumberExt,
						PostalCode = regCust.DeliveryAddress.PostalCode,
						City = regCust.DeliveryAddress.City,
						CountryCode = regCust.DeliveryAddress.CountryCode,
						Optins = new OptinAddress[0]
					} :
					new Address
					{
						Street = regCust.ProfileAddress.Street,
						HouseNumber = regCust.ProfileAddress.HouseNumber, 
						HouseNumberExt = regCust.ProfileAddress.HouseNumberExt,
						PostalCode = regCust.ProfileAddress.PostalCode,
						City = regCust.ProfileAddress.City,
						CountryCode = "NL",
						Optins = new OptinAddress[0]
					},
				InvoiceAddress =(regCust.InvoiceAddress != null) ? 
					new Address
					{
						Street = regCust.InvoiceAddress.Street,
						HouseNumber = regCust.InvoiceAddress.HouseNumber, 
						HouseNumberExt = regCust.InvoiceAddress.HouseNumberExt,
						PostalCode = regCust.InvoiceAddress.PostalCode,
						City = regCust.InvoiceAddress.City,
						CountryCode = regCust.InvoiceAddress.CountryCode,
						Optins = new OptinAddress[0]
					} :
						new Address
						{
							Street = regCust.ProfileAddress.Street,
							HouseNumber = regCust.ProfileAddress.HouseNumber, 
							HouseNumberExt = regCust.ProfileAddress.HouseNumberExt,
							PostalCode = regCust.ProfileAddress.PostalCode,
							City = regCust.ProfileAddress.City,
							CountryCode = "NL",
							Optins = new OptinAddress[0]
						}, 
				Optins = new []
				{ 
					new OptinCustomer { OptinType = OptinTypeCustomer.Email, Value = true },
					new OptinCustomer { OptinType = OptinTypeCustomer.SMS, Value = true },
				}, 
				AccountEmail = new Email 
				{ 
					EmailAddress = regCust.AccountEmail.EmailAddress,
					Optins = new []
					{ 
						new OptinEmail { OptinType = OptinTypeEmail.NewsLetter, Value = _newsletterSwitch.Checked },
						new OptinEmail { OptinType = OptinTypeEmail.HeartBeat, Value = _heartbeatSwitch.Checked },
						new OptinEmail { OptinType = OptinTypeEmail.VIP, Value = _VIPSwitch.Checked },
						new OptinEmail { OptinType = OptinTypeEmail.HoildayCards, Value = true } 
					}
				},
				AirMilesNumber = regCust.AirMilesNumber,
				AirMilesSaldo = null, 
				PhoneNumber =  regCust.PhoneNumber,
				Preferences = new Preference [0],
				VIPCardNumber = vipCard,
				DateOfBirth = birthday

			};
		}
	}
}
