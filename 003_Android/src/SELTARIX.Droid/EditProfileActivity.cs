/*
 * Shows the shared customer record (CustomerData.customerInf) in an editable form and sends the
 * edited values to the server from the action bar's save item. OnCreate copies the record into the
 * views and wires the handlers. The VIP scanner result and the date picker write straight back
 * into that shared record. On save, CustomerSimple builds a new Customer from the current form
 * text plus the record's VIP number, birth date, email address and email opt-ins, and
 * DataManager.updateProfile sends it. Only Gender is written back to the shared record during
 * save.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using SELTARIX.Core;
using SELTARIX.Core.ViewModels;
using Android.Content;
using Rallara.Android.Graphics;
using Rallara.StoreLocator.DataExport;

using SupportFragment = Android.Support.V4.App.Fragment;
using SupportFragmentManager = Android.Support.V4.App.FragmentManager;
using Android.Content.PM;
using Android.Support.V7.App;

using Rallara.StoreLocator.DataExport.v20;

namespace SELTARIX.Droid
{
	[Activity (Label = "@string/editprofile_label", ScreenOrientation = ScreenOrientation.Portrait)]
	[IndexedViews("EditProfile")]
	public class EditProfileActivity : ActionBarActivity
	{
		/// <summary>
		/// Dialog id handled in OnCreateDialog, and the request code for the VIP scanner that
		/// OnActivityResult checks.
		/// </summary>
		const int DATE_PICKER_DIALOG = 0;
		const int ADD_VIP_CARD = 1;

		/// <summary>
		/// None of these view fields is assigned anywhere in this class except through
		/// Utility.AutoWireViews in OnCreate, so they can only be used after that call.
		/// </summary>
		ViewGroup _rootView;
		TextView _dateOfBirthText;
		EditText _airMilesNumberEditText;
		EditText _VIPNumberEditText,

		_firstNameEditText,
		_infixEditText,
		_lastNameEditText,
		_phoneNumberEditText,

		_residenceStreetEditText,
		_residenceCityEditText,
		_residencePostalCodeEditText,
		_residenceHouseNumberEditText,
		_residenceHouseNumberExtEditText,

		_invoiceAddressStreetEditText,
		_invoiceAddressCityEditText,
		_invoiceAddressPostalCodeEditText,
		_invoiceAddressHouseNumberEditText,
		_invoiceAddressHouseNumberExtEditText,

		_deliveryAddressStreetEditText,
		_deliveryAddressCityEditText,
		_deliveryAddressPostalCodeEditText,
		_deliveryAddressHouseNumberEditText,
		_deliveryAddressHouseNumberExtEditText;

		CheckBox 
		_titleMrCheckBox,
		_titleMrsCheckBox;

		ImageButton _addVIPCardButton;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.EditProfileScreen);
			// Must follow SetContentView so the views exist, and must come before
			// ApplyCustomFonts, which needs _rootView to be set.
			Utility.AutoWireViews (this);
			Fonts.ApplyCustomFonts (_rootView);

			Utility.ConfigureActionBar (this, true);

			string title = GetString (Resource.String.editprofile_label);
			SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, title);
			SupportActionBar.SubtitleFormatted = Utility.SetActionBarTitle (this, "(bewerkmodus)");

			// The same shared object is read again by OnActivityResult, DateSetHandler,
			// OnCreateDialog and the save path, so edits made there are seen here.
			Customer customer = CustomerData.customerInf;

			//filling in values

			//personal info
			_airMilesNumberEditText.Text = customer.AirMilesNumber == 0 || customer.AirMilesNumber == null ? ""
				: customer.AirMilesNumber.ToString ();
			// Zero and null both leave the air miles field empty, e.g. 0 gives "" and 1234 gives
			// "1234", so saving an empty field later sends null instead of 0.
			_VIPNumberEditText.Text = customer.VIPCardNumber;

			// If Gender is neither MALE nor FEMALE, both boxes start unchecked.
			_titleMrCheckBox.Checked = customer.Gender == Gender.MALE;
			_titleMrsCheckBox.Checked = customer.Gender == Gender.FEMALE;

			_firstNameEditText.Text = customer.FirstName;
			_infixEditText.Text = customer.Infix;
			_lastNameEditText.Text = customer.LastName;
			_phoneNumberEditText.Text = customer.PhoneNumber;

			//residence address
			if (customer.ProfileAddress != null) {
				// When an address is null its fields stay empty; CustomerSimple then copies the
				// residence fields into that address on save.
				_residenceStreetEditText.Text = customer.ProfileAddress.Street;
				_residencePostalCodeEditText.Text = customer.ProfileAddress.PostalCode;
				_residenceCityEditText.Text = customer.ProfileAddress.City;
				_residenceHouseNumberEditText.Text = customer.ProfileAddress.HouseNumber.ToString ();
				_residenceHouseNumberExtEditText.Text = customer.ProfileAddress.HouseNumberExt;
			}

			//invoice address
			if (customer.InvoiceAddress != null) {
				_invoiceAddressStreetEditText.Text = customer.InvoiceAddress.Street;
				_invoiceAddressPostalCodeEditText.Text = customer.InvoiceAddress.PostalCode;
				_invoiceAddressCityEditText.Text = customer.InvoiceAddress.City;
				_invoiceAddressHouseNumberEditText.Text = customer.InvoiceAddress.HouseNumber.ToString ();
				_invoiceAddressHouseNumberExtEditText.Text = customer.InvoiceAddress.HouseNumberExt;
			}

			//delivery address
			if (customer.DeliveryAddress != null) {
				_deliveryAddressStreetEditText.Text = customer.DeliveryAddress.Street;
				_deliveryAddressPostalCodeEditText.Text = customer.DeliveryAddress.PostalCode;
				_deliveryAddressCityEditText.Text = customer.DeliveryAddress.City;
				_deliveryAddressHouseNumberEditText.Text = customer.DeliveryAddress.HouseNumber.ToString ();
				_deliveryAddressHouseNumberExtEditText.Text = customer.DeliveryAddress.HouseNumberExt;
			}

			//event handlers

			//opens VIP scanner activity
			_addVIPCardButton.Click += (sender, e) => {
				// The scanned barcode comes back through OnActivityResult under request code
				// ADD_VIP_CARD.
				StartActivityForResult (typeof(ScannerActivity), ADD_VIP_CARD);
			};

			// The two handlers keep exactly one box checked after any tap: checking Mr sets Mrs to
			// false, whose handler sets Mr to !false = true, which is no change, so the chain
			// stops there.
			_titleMrCheckBox.CheckedChange += (sender, e) => {
				_titleMrsCheckBox.Checked = !_titleMrCheckBox.Checked;
			};

			_titleMrsCheckBox.CheckedChange += (sender, e) => {
				_titleMrCheckBox.Checked = !_titleMrsCheckBox.Checked;
			};
		}

		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			// Cancelled scans and other request codes are ignored, so the VIP number stays
			// unchanged.
			if (requestCode == ADD_VIP_CARD && resultCode == Result.Ok) {
				//viewmodel items
				Customer regCust = CustomerData.customerInf;
				// Stored in the shared record because CustomerSimple reads the VIP number from
				// there, not from the text field.
				regCust.VIPCardNumber = data.GetStringExtra (ScannerActivity.BARCODE);

				//edit text control
				_VIPNumberEditText.Text = regCust.VIPCardNumber;
			}
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.EditProfileMenu, menu);
			return base.OnCreateOptionsMenu (menu);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			int itemId = item.ItemId;

			// The action bar's up button closes the screen without saving.
			if (itemId == global::Android.Resource.Id.Home) {
				this.Finish ();
				return true;
			}

			switch (itemId) {
			case Resource.Id.saveButton:
				// The update runs on the UI thread inside this handler; the third argument is the
				// per-user device id that the login screen also sends.
				bool success = new DataManager ().updateProfile (
					CustomerSimple (CustomerData.customerInf), false, Utility.GetUniqueDeviceIDperUser (this));

				if (success) {
					Utility.ShowAlert (this, "Succes", "De wijzigingen zijn succesvol verwerkt.");
				} else {
					Utility.ShowAlert (this, "Fout", "Er is iets mis gegaan tijdens het wijzigen van jouw gegevens.");
				}

				return true;
			}

			return base.OnOptionsItemSelected (item); 
		}

		public override void OnBackPressed ()
		{
			this.Finish ();
		}

		protected override Dialog OnCreateDialog (int id)
		{
			DateTime? date;

			switch (id) {
			case DATE_PICKER_DIALOG:
					
				date = CustomerData.customerInf.DateOfBirth;

				// DatePickerDialog counts months from 0 while DateTime counts them from 1, so 15
				// March (Month 3) is passed as month 2.
				return new DatePickerDialog (
					this,
					DateSetHandler,
					date.Value.Year,
					date.Value.Month - 1,
					date.Value.Day);
			}				
			// Any id other than DATE_PICKER_DIALOG produces no dialog.
			return null;
		}

		void DateSetHandler (object sender, DatePickerDialog.DateSetEventArgs e)
		{
			//viewmodel items
			Customer regCust = CustomerData.customerInf;
			// Written to the shared record so that CustomerSimple picks it up as the date of birth
			// on save.
			regCust.DateOfBirth = e.Date;

			//edit text control
			_dateOfBirthText.Text = e.Date.GetFormattedDate ();
		}

		/// <summary>
		/// Most values come from the form fields. The VIP number, date of birth, email address and
		/// country codes come from regCust, and the email opt-ins come from the shared record. The
		/// method also sets regCust.Gender as a side effect.
		/// </summary>
		public Customer CustomerSimple (Customer regCust)
		{
			long? airMiles = null;

			// An empty field gives null, and any other text is converted to a 64-bit number.
			if (!string.IsNullOrEmpty (_airMilesNumberEditText.Text))
				airMiles = Convert.ToInt64 (_airMilesNumberEditText.Text);

			string vipNumber = regCust.VIPCardNumber ?? "";

			DateTime? dob = regCust.DateOfBirth;

			// An unchecked Mr box always means FEMALE, including when neither box is checked.
			if (_titleMrCheckBox.Checked) {
				regCust.Gender = Gender.MALE;
			} else {
				regCust.Gender = Gender.FEMALE;
			}

			bool emailOptinTypePhone = false,
			emailOptinTypeSMS = false,
			emailOptinTypeMarketingEmail = false;

			// Carries over the user's existing MarketingEmail, SMS and Phone choices; a type that
			// is not in the list stays false.
			foreach (OptinEmail optin in CustomerData.customerInf.AccountEmail.Optins) {

				switch (optin.OptinType) {
				case OptinTypeEmail.MarketingEmail:
					
						emailOptinTypeMarketingEmail = optin.Value;
						break;
				case OptinTypeEmail.SMS:
					
						emailOptinTypeSMS = optin.Value;
						break;
				case OptinTypeEmail.Phone:
					
						emailOptinTypePhone = optin.Value;
						break;
				}
			}

			string residenceHouseNumberExt;

			// Read once and reused for the residence address and for both fallback addresses
			// below.
			residenceHouseNumberExt = _residenceHouseNumberExtEditText.Text;

			return new Customer {

				FirstName = _firstNameEditText.Text,
				Infix = _infixEditText.Text,
				LastName = _lastNameEditText.Text,
				Gender = regCust.Gender,
				AirMilesNumber = airMiles,

				//only one residence address in this UI, so we save this address twice
				ProfileAddress = new Address {
						
					Street = _residenceStreetEditText.Text,
					HouseNumber = ParseHouseNumber (_residenceHouseNumberEditText),
					HouseNumberExt = residenceHouseNumberExt,
					PostalCode = _residencePostalCodeEditText.Text,
					City = _residenceCityEditText.Text,
					CountryCode = "NL",
					Optins = new OptinAddress[] {}
				},

				DeliveryAddress = regCust.DeliveryAddress != null ? new Address {
							
					Street = _deliveryAddressStreetEditText.Text,
					HouseNumber = ParseHouseNumber (_deliveryAddressHouseNumberEditText),
					HouseNumberExt = _deliveryAddressHouseNumberExtEditText.Text,	
					PostalCode = _deliveryAddressPostalCodeEditText.Text,
					City = _deliveryAddressCityEditText.Text,
					CountryCode = regCust.DeliveryAddress.CountryCode,
					Optins = new OptinAddress[] {}
				} : new Address {
						
					Street = _residenceStreetEditText.Text,
					HouseNumber = ParseHouseNumber (_residenceHouseNumberEditText),
					HouseNumberExt = residenceHouseNumberExt,	
					PostalCode = _residencePostalCodeEditText.Text,
					City = _residenceCityEditText.Text,
					CountryCode = "NL",
					Optins = new OptinAddress[] {}
				},

				InvoiceAddress = regCust.InvoiceAddress != null ? new Address {
							
					Street = _invoiceAddressStreetEditText.Text,
					HouseNumber = ParseHouseNumber (_invoiceAddressHouseNumberEditText),
					HouseNumberExt = _invoiceAddressHouseNumberExtEditText.Text,	
					PostalCode = _invoiceAddressPostalCodeEditText.Text,
					City = _invoiceAddressCityEditText.Text,
					CountryCode = regCust.InvoiceAddress.CountryCode,
					Optins = new OptinAddress[] {}
				} : new Address {
						
					Street = _residenceStreetEditText.Text,
					HouseNumber = ParseHouseNumber (_residenceHouseNumberEditText),
					HouseNumberExt = residenceHouseNumberExt,	
					PostalCode = _residencePostalCodeEditText.Text,
					City = _residenceCityEditText.Text,
					CountryCode = "NL",
					Optins = new OptinAddress[] {}
				},

				Optins = new OptinCustomer[] {
						
					new OptinCustomer {
						// Both customer opt-ins are always sent as true, whatever they were
						// before.
						OptinType = OptinTypeCustomer.Email,
						Value = true
					},

					new OptinCustomer {
						OptinType = OptinTypeCustomer.Mail,
						Value = true
					}
				},

				AccountEmail = new Rallara.StoreLocator.DataExport.v20.Email {
						
					EmailAddress = regCust.AccountEmail.EmailAddress,
					Optins = new OptinEmail[] {
							
						new OptinEmail {
							// The three copied opt-ins are sent back unchanged, and the Email
							// opt-in is always sent as true.
							OptinType = OptinTypeEmail.MarketingEmail,
							Value = emailOptinTypeMarketingEmail
						},

						new OptinEmail {
							OptinType = OptinTypeEmail.SMS,
							Value = emailOptinTypeSMS
						},

						new OptinEmail {
							OptinType = OptinTypeEmail.Phone,
							Value = emailOptinTypePhone
						},

						new OptinEmail {
							OptinType = OptinTypeEmail.Email,
							Value = true
						}
					}
				},

				PhoneNumber = _phoneNumberEditText.Text,

				Preferences = new Preference[] {},
				VIPCardNumber = vipNumber,

				DateOfBirth = dob

			};
		}

		/// <summary>
		/// A failed parse leaves the out value at 0, so "", "12a" and "abc" all give 0, while "12"
		/// gives 12.
		/// </summary>
		static int ParseHouseNumber (EditText editText)
		{
			int houseNumber;
			int.TryParse (editText.Text, out houseNumber);
			return houseNumber;
		}
	}
}
